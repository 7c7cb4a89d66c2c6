/*
 * Base behaviour for pickups that the player collects by touching them. A trigger hit from a
 * collider tagged "Player" marks the item collected, runs the subclass's CollectionAction, then
 * reports the item's sectionScore to the spawn point that created it. Items are pooled. Kill
 * returns them either to GameElementController's pool or to CollectableItemSpawner, and Init,
 * ActiveInstance and DeActiveInstance reset the shared flags between uses. A coroutine started in
 * OnEnable periodically starts the glow effect once the player comes within range.
 */
using Gravity.IxvoVia;
using System.Collections;
using UnityEngine;

public abstract class CollectableItem : MonoBehaviour, IRecyclableInstance, IDynamicGroupElement
{
    #region Public Properties

    public bool enableRotate;

    public CollectableGPEType gpeType;

    public float rotateSpeed = 360;

    public GameObject glowFxPrefab;

    public Transform glowFxParent;

    public float fxVisibleDistance = 10f;

    public bool enableDebug;

    [Header("Section Score")]
    public int sectionScore;

    public float maxHeight = 5f;

    public float checkInterval = 1f;

    #endregion //Public Properties

    #region Non PublicProperties

    /// <summary>
    /// Set by the spawner. When it is null, collecting the item reports to no section.
    /// </summary>
    internal CollectableItemSpwanPoint spwanPointParent;

    /// <summary>
    /// Written by the spawner before Init, which uses it as the Y rotation when enableRotate is
    /// set.
    /// </summary>
    internal float loopOffset;

    internal bool markedAsMagnetEffected;

    /// <summary>
    /// True while DoSplineMove is flying the item off. The glow distance check skips items in this
    /// state.
    /// </summary>
    internal bool splineMove;

    /// <summary>
    /// Chooses which pool Kill returns the object to.
    /// </summary>
    internal bool recycleByGameElementController;

    internal bool isDoubleScale;

    #endregion

    #region Protected Values

    /// <summary>
    /// Guards against collecting twice, and stops the spin in Update once it is set.
    /// </summary>
    protected bool collected;

    protected Vector3 startPosition;

    /// <summary>
    /// Set by DeActiveInstance. ActiveInstance does nothing until it is true.
    /// </summary>
    protected bool markedRecycled;

    protected Collider[] colliders;

    #endregion Protected Values

    #region Non Public Values

    internal GameObject glowFx;

    private bool gfxEnabled;

    #endregion //Non public values

    #region Members

    /// <summary>
    /// Init runs here before Start has cached colliders, so its collider loop is skipped on the
    /// very first call.
    /// </summary>
    void Awake()
    {
        Init();
    }

    private void Start()
    {
        // Cached once so DeActiveInstance can put a recycled item back where it was first placed.
        startPosition = transform.localPosition;
        colliders = GetComponentsInChildren<Collider>();
    }

    void Update()
    {
        if (collected || !enableRotate)
        {
            return;
        }

        // Rotates rotateSpeed degrees per second around local Y. With the default 360 that is one
        // turn per second.
        transform.localRotation *= Quaternion.Euler(0f, rotateSpeed * Time.deltaTime, 0f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (collected)
        {
            return;
        }
        if (other.CompareTag("Player"))
        {
            // Set before anything else so that a second trigger during the same contact cannot
            // collect the item again.
            collected = true;
            transform.localRotation = Quaternion.identity;
            PlayerController.Instance.PlayCollectFx();
            CollectionAction();
            // Runs after CollectionAction, so the spawn point's count drops even when the action
            // has already called Kill.
            CollectDone();
        }
    }

    private void CollectDone()
    {
        // Items spawned without a spawn point skip section scoring.
        if (spwanPointParent == null) { return; }
        spwanPointParent.SpwanItemCountDecrease(sectionScore);
    }

    protected abstract void CollectionAction();

    /// <summary>
    /// Subclasses return true to fly to TargetPosition in DoSplineMove instead of disappearing at
    /// once.
    /// </summary>
    protected virtual bool IsCollectPop { get { return false; } }

    protected virtual Vector3 TargetPosition
    {
        get { return Vector3.zero; }
    }

    #endregion //Members

    public virtual void CollectedByEnemy(NavagationEnemy enemy)
    { }

    #region IRecyclable

    /// <summary>
    /// Returns the object to one of two pools, then stops any playing glow particle and clears the
    /// spline and double-scale flags so the next use starts plain.
    /// </summary>
    public void Kill()
    {
        if (recycleByGameElementController && GameElementController.Instance)
        {
            GameElementController.Instance.pool.SetFreeObject(gameObject);
        }
        else
        {
            CollectableItemSpawner.Instance.RecycleCoin(gameObject);
        }

        if (glowFx && GameElementController.Instance)
        {
            GameElementController.Instance.StopParticle(glowFx);
            glowFx = null;
        }
        splineMove = false;
        isDoubleScale = false;
    }

    /// <summary>
    /// Sets splineMove, freezes any ItemDropping rigidbody, and then takes one of two paths. If
    /// popping is on and GameElementSplineMove allows flying, it hands the transform over with Kill
    /// as the completion callback; otherwise it kills the item immediately. Colliders are turned
    /// off during the flight so the item cannot be touched again, and Init turns them back on.
    /// </summary>
    protected virtual void DoSplineMove()
    {
        this.splineMove = true;

        ItemDropping dropping = GetComponent<ItemDropping>();
        if (dropping)
        {
            dropping.SetRigidbodyKinematic(true);
        }

        var splineMove = GameElementSplineMove.Instance;
        if (IsCollectPop && splineMove && splineMove.CanFlying())
        {

            foreach (var c in colliders) { c.enabled = false; }
            splineMove.OnCollectItem(transform, Kill, TargetPosition);

        }
        else
        {
            Kill();
        }
    }

    /// <summary>
    /// Resets the item for reuse: clears the collection flags, re-enables the colliders cached in
    /// Start, restores unit scale and restarts any ItemDropping.
    /// </summary>
    public virtual void Init()
    {
        markedAsMagnetEffected = false;
        collected = false;
        if (colliders != null)
        {
            foreach (var c in colliders) { c.enabled = true; }
        }

        gfxEnabled = true;
        transform.localScale = Vector3.one;

        var dropping = GetComponent<ItemDropping>();
        if (dropping)
        {
            dropping.enabled = true;
            dropping.Init();
        }

        if (enableRotate)
        {
            transform.localRotation = Quaternion.Euler(0f, loopOffset, 0f);
        }
    }

    /// <summary>
    /// Only undoes a previous DeActiveInstance. A freshly spawned item is left untouched.
    /// </summary>
    public virtual void ActiveInstance()
    {
        if (!markedRecycled) { return; }
        gameObject.SetActive(true);
        collected = false;
        splineMove = false;
        transform.localScale = Vector3.one;
        gfxEnabled = true;
    }

    /// <summary>
    /// Hides the item, restores its first local position and unit scale, and marks it so
    /// ActiveInstance can bring it back.
    /// </summary>
    public virtual void DeActiveInstance()
    {
        markedRecycled = true;
        gameObject.SetActive(false);
        transform.localPosition = startPosition;
        transform.localScale = Vector3.one;
        markedAsMagnetEffected = false;
        gfxEnabled = true;

        if (glowFx && GameElementController.Instance)
        {
            GameElementController.Instance.StopParticle(glowFx);
            glowFx = null;
        }
    }
    #endregion IRecyclable

    #region Fx Distance Calc

    private void OnEnable()
    {
        if (glowFxPrefab == null)
        {
            return;
        }
        // Unity stops coroutines when the object is deactivated, so each enable starts a fresh
        // loop. Nothing starts when no glow prefab is set.
        StartCoroutine(ScheduledUpdate());
    }

    /// <summary>
    /// Runs the distance check every checkInterval seconds instead of every frame.
    /// </summary>
    private IEnumerator ScheduledUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(checkInterval);
            CheckFxDistance();
        }
    }

    private void CheckFxDistance()
    {
        if (!gameObject.activeInHierarchy) { return; }
        if (PlayerController.Instance != null && !splineMove)
        {
            // Squared distance avoids a square root, and the limit is squared to match. With
            // fxVisibleDistance 10, a player 12 units away gives 144 > 100 and takes the hide
            // branch.
            float distance = (PlayerController.Instance.transform.position - transform.position).sqrMagnitude;
            if (distance > fxVisibleDistance * fxVisibleDistance)
            {
                EnableGFX(glowFx, false);
            }
            else
            {
                EnableGFX(glowFx, true);
            }
        }
    }

    /// <summary>
    /// Starts a glow particle under glowFxParent only when showing is requested, no glow is already
    /// playing and the controller exists. A hide request changes nothing here.
    /// </summary>
    private void EnableGFX(GameObject gfx, bool enabled)
    {
        if (enabled && !glowFx && GameElementController.Instance)
        {
            glowFx = GameElementController.Instance.PlayParticle(glowFxPrefab, glowFxParent);
        }
    }

    #endregion Fx Distance Calc

    public GameObject GameObject
    {
        get { return gameObject; }
    }

}
