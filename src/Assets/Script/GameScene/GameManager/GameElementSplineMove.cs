/*
 * Flies game elements from world positions to UI targets along spline paths, using a
 * SplineMoveItem component on each moving object with an x-axis curve picked at random. For coins,
 * a wreck object is taken from the shared object pool and placed. When its WreckController signals
 * WreckOver, a count of gold models is queued. Update then spawns those models one per
 * instantiateModelSpan; each flies to the gold target and, on arrival, goes back to the pool and
 * adds one gold. Energy and pet-skill effects borrow trail objects from a queue filled in Start
 * and hand them back through RecycleTrail when their move ends. A tutorial hint can also be shown,
 * which zeroes the tutorial time scale and locks pausing until it is hidden again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameElementSplineMove : MonoBehaviour {
    [Serializable]
    public class TutorialItemConfig {
        public TutorialManager.TutorialTrigger type;
        public GameObject prefab;
    }

    /// <summary>
    /// Limit on item moves checked by OnCollectItem. Once currentSplineMoveItemCount reaches 5,
    /// further calls skip the flight and run their recycle action at once, unless ignoreMaxCount is
    /// set.
    /// </summary>
    const int maxSplineMoveCount = 5;
    public float lerpTime;
    public Vector3 startScale = Vector3.one;
    /// <summary>
    /// Scale given to an item as its collect move starts. The scale it had before is not restored
    /// here.
    /// </summary>
    public Vector3 targetScale = new Vector3(0.2f, 0.2f, 0.2f);
    /// <summary>
    /// One curve is picked at random for each move, so the array must hold at least one curve. With
    /// an empty array, Random.Range(0, 0) returns 0 and indexing it throws.
    /// </summary>
    public AnimationCurve[] xAxisCurve;
    public GameObject goldModel;
    public GameObject perfectCoinWreck;
    public GameObject bigCoinWreck;
    /// <summary>
    /// Gold models queued when a normal coin wreck finishes. The big-wreck count below is also the
    /// initial and growth size used when the gold model is registered in the pool.
    /// </summary>
    public int explodeCoinNumber = 5;
    public int bigExplodeCoinNumber = 10;
    /// <summary>
    /// Seconds between two gold spawns in Update.
    /// </summary>
    public float instantiateModelSpan = 0.1f;
    public Vector3 screenPositionOffset = new Vector3(0, -4.24f, 4.59f);

    public GameObject trailFxPrefab;
    public Camera trailCamera;
    public Camera mainCamera;
    public Transform fxParent;
    /// <summary>
    /// Cap on trails handed out at once. It is also the number of trails prewarmed in Start.
    /// </summary>
    public int maxTrailFxNumber = 10;

    public GameObject tutorialHint;
    public UnityEngine.UI.Text tutorialDesc;
    /// <summary>
    /// Trigger-to-prefab table for tutorial hints. When it is null, EnableTutorialItemHint does
    /// nothing.
    /// </summary>
    internal TutorialItemConfig[] config;
    public Transform itemParentNode;

    /// <summary>
    /// Taken from GameGUIInstance in Start. CanFlying requires both this and targetGold.
    /// </summary>
    internal Transform targetScore = null;
    internal Transform targetGold = null;
    /// <summary>
    /// Raised once for each move OnCollectItem starts and compared against maxSplineMoveCount.
    /// </summary>
    internal int currentSplineMoveItemCount = 0;
    /// <summary>
    /// Overwritten by each StartInstantiateModel call, so it applies to every pending spawn, not
    /// just the batch that set it.
    /// </summary>
    internal bool ignoreTimeScale = false;

    /// <summary>
    /// Trails given out by GetTrailFx and not yet passed back to RecycleTrail.
    /// </summary>
    private int currentActivedTrailFx = 0;

    /// <summary>
    /// Gold models still waiting to be spawned by Update.
    /// </summary>
    int currentPendingNumber = 0;
    float timer = 0;
    /// <summary>
    /// Gold models in flight. They are removed on arrival and swept by ForceDestroyAliveGold.
    /// </summary>
    List<GameObject> aliveGoldModelList;
    /// <summary>
    /// Inactive trail objects ready for reuse.
    /// </summary>
    Queue<GameObject> aliveTrailList;

    static GameElementSplineMove instance = null;
    /// <summary>
    /// Tutorial prefab instance currently shown, so the next show or hide can destroy it.
    /// </summary>
    GameObject itemInstanceCache = null;
    /// <summary>
    /// 单例模式
    /// </summary>
    public static GameElementSplineMove Instance
    {
        // Falls back to a scene search when the static reference is empty, for example before
        // Awake has run or after OnDisable cleared it.
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<GameElementSplineMove>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    // Use this for initialization
    void Start()
    {
        if (GameGUIInstance.Instance)
        {
            targetScore = GameGUIInstance.Instance.scoreTarget;
            targetGold = GameGUIInstance.Instance.goldTarget;
        }

        if (!mainCamera)
        {
            GameObject mainCameraObj = GameObject.FindGameObjectWithTag("MainCamera");
            if (mainCameraObj != null)
            {
                mainCamera = mainCameraObj.GetComponent<Camera>();
            }
        }

        aliveGoldModelList = new List<GameObject>();
        aliveTrailList = new Queue<GameObject>();

        // The loop condition also tests the prefab, so without a trail prefab nothing is
        // prewarmed. With one, maxTrailFxNumber inactive copies are parented here. The local name
        // shadows the static field.
        for (int i = 0; trailFxPrefab && i < maxTrailFxNumber; ++i)
        {
            GameObject instance = GameObject.Instantiate(trailFxPrefab);
            instance.transform.parent = transform;

            instance.SetActive(false);
            aliveTrailList.Enqueue(instance);
        }
    }

    /// <summary>
    /// Spawns at most one gold model per frame. Example: span 0.1 with 5 pending gives about five
    /// spawns over roughly half a second. The timer resets to 0 rather than carrying the overshoot
    /// forward.
    /// </summary>
    void Update()
    {
        if (currentPendingNumber > 0)
        {
            timer += (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            if (timer > instantiateModelSpan)
            {
                CreateGoldModel();
                currentPendingNumber--;
                timer = 0;
            }
        }
    }

    /// <summary>
    /// Goes through the singleton rather than this object, so wreck callbacks reach whichever
    /// instance is current.
    /// </summary>
    void ApplyelementFly(int number, bool ignoreTimeScale = false)
    {
        if (Instance)
        {
            Instance.StartInstantiateModel(number, ignoreTimeScale);
        }
    }

    /// <summary>
    /// Registers the gold prefab lazily, takes a free model, places it at the player's controller
    /// center and flies it to the gold target. It returns null when the pool has no free object.
    /// Without GameGUIInstance the target stays at the world origin. If OnCollectItem is at its
    /// cap, the arrival callback runs immediately, so the gold is still credited without any
    /// flight.
    /// </summary>
    GameObject CreateGoldModel()
    {
        ObjectPool pool = GameElementController.Instance.pool;
        Vector3 position = PlayerController.Instance.transform.position + PlayerController.Instance.characterController.center;

        if (!pool.CheckPrefabInPool(goldModel))
        {
            pool.RegisterPrefab(goldModel, bigExplodeCoinNumber, false, bigExplodeCoinNumber);
        }

        GameObject model = pool.GetFreeObject(goldModel);

        if (model == null)
        {
            return null;
        }

        model.SetActive(true);
        model.transform.SetParent(null);
        aliveGoldModelList.Add(model);
        model.transform.position = position;
        model.transform.rotation = Quaternion.identity;
        Vector3 targetPosition = Vector3.zero;
        if (GameGUIInstance.Instance)
        {
            targetPosition = GameGUIInstance.Instance.goldTarget.position;
        }

        OnCollectItem(model.transform, () =>
        {
            aliveGoldModelList.Remove(model);
            ObjectPool poolInstance = GameElementController.Instance.pool;
            poolInstance.SetFreeObject(model);

            if (GameData.Instance)
            {
                GameData.Instance.GoldNumber += GameData.CalculateFloatGold(1);
            }
        }, targetPosition);
        return model;
    }

    /// <summary>
    /// 判断是否满足播放条件
    /// </summary>
    /// <returns></returns>
    public bool CanFlying()
    {
        // Unity's object truth test: both UI targets must exist and not be destroyed.
        return targetGold && targetScore;
    }

    /// <summary>
    /// Sends a trail from a world position to the GUI effect root and plays the pet skill effect
    /// when it lands. Viewport x or y outside 0 to 1 skips it; for example, x = 1.2 returns with no
    /// effect.
    /// </summary>
    public void OnPetCreateEffect(Vector3 sourcePosition)
    {
        //屏幕外则不显示
        Vector3 positionInViewport = mainCamera.WorldToViewportPoint(sourcePosition);
        if (positionInViewport.x < 0 || positionInViewport.x > 1 ||
            positionInViewport.y < 0 || positionInViewport.y > 1)
        {
            return;
        }

        Vector3 targetPosition = GameGUIInstance.Instance.effectRoot.position;
        // Null once maxTrailFxNumber trails are out, in which case no effect is shown.
        GameObject trailFxInstance = GetTrailFx();
        if (trailFxInstance == null)
        {
            return;
        }

        // The trail object is reused, so its old trail points are cleared to avoid a streak from
        // its last position.
        TrailRenderer trail = trailFxInstance.GetComponentInChildren<TrailRenderer>();
        if (trail)
        {
            trail.Clear();
        }

        trailFxInstance.SetActive(true);
        // A reused object already carries the component, possibly disabled, so it is re-enabled
        // rather than added twice.
        SplineMoveItem splineMove = trailFxInstance.gameObject.GetComponent<SplineMoveItem>();
        if (!splineMove)
        {
            splineMove = trailFxInstance.gameObject.AddComponent<SplineMoveItem>();
        }
        else
        {
            splineMove.enabled = true;
        }

        splineMove.mainCamera = mainCamera;
        splineMove.xAxisCurve = xAxisCurve[UnityEngine.Random.Range(0, xAxisCurve.Length)];
        splineMove.moveInFxCamera = false;
        splineMove.owner = this;
        splineMove.SetupPosition(sourcePosition, targetPosition);
        splineMove.StartMove();
        splineMove.MoveOver = () => {
            RecycleTrail(trailFxInstance);
            GameGUIInstance.Instance.PlayPetSkillEffectFx();
        };
    }

    /// <summary>
    /// Same flow as the pet effect, but it targets the energy slot and reports OnCollectEnergyDone
    /// on arrival.
    /// </summary>
    public void OnCollectEnergy(Vector3 sourcePosition)
    {
        //屏幕外则不显示
        Vector3 positionInViewport = mainCamera.WorldToViewportPoint(sourcePosition);
        if (positionInViewport.x < 0 || positionInViewport.x > 1 ||
            positionInViewport.y < 0 || positionInViewport.y > 1)
        {
            return;
        }

        Vector3 targetPosition = GameGUIInstance.Instance.energyTarget.position;
        GameObject trailFxInstance = GetTrailFx();
        if (trailFxInstance == null)
        {
            return;
        }

        TrailRenderer trail = trailFxInstance.GetComponentInChildren<TrailRenderer>();
        if (trail)
        {
            trail.Clear();
        }

        trailFxInstance.SetActive(true);
        SplineMoveItem splineMove = trailFxInstance.gameObject.GetComponent<SplineMoveItem>();
        if (!splineMove)
        {
            splineMove = trailFxInstance.gameObject.AddComponent<SplineMoveItem>();
        }
        else
        {
            splineMove.enabled = true;
        }

        splineMove.mainCamera = mainCamera;
        splineMove.xAxisCurve = xAxisCurve[UnityEngine.Random.Range(0, xAxisCurve.Length)];
        splineMove.moveInFxCamera = false;
        splineMove.owner = this;
        splineMove.SetupPosition(sourcePosition, targetPosition);
        splineMove.StartMove();
        splineMove.MoveOver = () =>
        {
            RecycleTrail(trailFxInstance);
            GameGUIInstance.Instance.OnCollectEnergyDone();
        };
    }

    /// <summary>
    /// Recycle serves both as the arrival callback and as the immediate fallback when the cap is
    /// hit. Any glow effect on a CollectableItem is stopped before the flight. The item is shrunk
    /// to targetScale and flies from its current position.
    /// </summary>
    public void OnCollectItem(Transform moveItem, Action Recycle, Vector3 targetPosition, bool ignoreMaxCount = false)
    {
        if (currentSplineMoveItemCount >= maxSplineMoveCount && !ignoreMaxCount)
        {
            Recycle();
            return;
        }

        SplineMoveItem splineMove = moveItem.gameObject.GetComponent<SplineMoveItem>();
        if (!splineMove)
        {
            splineMove = moveItem.gameObject.AddComponent<SplineMoveItem>();
        }
        else
        {
            splineMove.enabled = true;
        }
        splineMove.mainCamera = mainCamera;
        splineMove.xAxisCurve = xAxisCurve[UnityEngine.Random.Range(0, xAxisCurve.Length)];
        splineMove.moveInFxCamera = false;

        CollectableItem collectable = moveItem.gameObject.GetComponent<CollectableItem>();
        if (collectable)
        {
            GameObject glowFx = collectable.glowFx;
            if (glowFx && GameElementController.Instance)
            {
                GameElementController.Instance.StopParticle(glowFx);
                glowFx = null;
            }
        }
        currentSplineMoveItemCount++;
        moveItem.localScale = targetScale;
        splineMove.owner = this;
        splineMove.SetupPosition(moveItem.position, targetPosition);
        splineMove.StartMove();
        splineMove.MoveOver = Recycle;
    }

    /// <summary>
    /// Adds to any batch still pending. For example, two wrecks of 5 queue 10 spawns.
    /// </summary>
    public void StartInstantiateModel(int number, bool _ignoreTimeScale = false)
    {
        currentPendingNumber += number;
        ignoreTimeScale = _ignoreTimeScale;
    }

    /// <summary>
    /// Instantiates a new copy of the prefab for the flight, which moves in the effects camera's
    /// space. On arrival the copy is destroyed and MoveOver runs. If moveOverFx is set, that effect
    /// is then placed where the target appears on the UI camera's screen.
    /// </summary>
    public void CreateSplineMoveItemInGUISpace(GameObject prefab, Vector3 position, Vector3 targetPosition, Action MoveOver, GameObject moveOverFx)
    {
        GameObject instance = GameObject.Instantiate(prefab);

        SplineMoveItem splineMove = instance.GetComponent<SplineMoveItem>();
        if (!splineMove)
        {
            splineMove = instance.AddComponent<SplineMoveItem>();
        }
        splineMove.xAxisCurve = xAxisCurve[UnityEngine.Random.Range(0, xAxisCurve.Length)];
        splineMove.moveInFxCamera = true;
        splineMove.owner = this;
        splineMove.SetupPosition(position, targetPosition);
        splineMove.StartMove();
        splineMove.MoveOver = () =>
        {
            Destroy(instance);
            if (MoveOver != null)
            {
                MoveOver();
            }

            if (moveOverFx == null)
            {
                return;
            }
            Camera uiCamera = GameGUIInstance.Instance.uiCamera;
            // The UI camera's screen point is converted back through the trail camera. The effect
            // is put 10 units beyond that camera's z so it renders in that camera's view.
            Vector2 position2d = uiCamera.WorldToScreenPoint(targetPosition);
            GameObject fxInstanceObj = GameObject.Instantiate(moveOverFx);
            Vector3 worldPosition = trailCamera.ScreenToWorldPoint(position2d);
            worldPosition.z = trailCamera.transform.position.z + 10;
            fxInstanceObj.transform.position = worldPosition;
            fxInstanceObj.transform.localRotation = Quaternion.identity;
            fxInstanceObj.transform.localScale = Vector3.one;
        };
    }

    /// <summary>
    /// Places a pooled big wreck at this component's position plus wreckOffset and lets it track
    /// the target. When it finishes, bigExplodeCoinNumber gold models are queued. If the wreck has
    /// no WreckController, no coins are queued.
    /// </summary>
    public void ApplyBigCoinExplode(Vector3 wreckOffset, Transform target, bool ignoreTimeScale = false)
    {
        ObjectPool pool = GameElementController.Instance.pool;
        if (!pool.CheckPrefabInPool(bigCoinWreck))
        {
            pool.RegisterPrefab(bigCoinWreck, 1, true);
        }
        GameObject wreck = pool.GetFreeObject(bigCoinWreck);
        if (wreck == null)
        {
            return;
        }

        wreck.SetActive(true);
        wreck.transform.SetParent(null);
        wreck.transform.position = transform.position + wreckOffset;
        wreck.transform.localRotation = Quaternion.identity;
        wreck.transform.localScale = Vector3.one;

        WreckController wreckController = wreck.GetComponent<WreckController>();
        if (wreckController)
        {
            wreckController.WreckOver = () =>
            {
                ApplyelementFly(bigExplodeCoinNumber, ignoreTimeScale);
            };
            wreckController.offsetToTarget = wreckOffset;
            wreckController.targetTrack = target;
            wreckController.ignoreTimeScale = ignoreTimeScale;
            wreckController.Init();
        }
    }

    /// <summary>
    /// Same as the big wreck, but it uses the normal wreck, queues explodeCoinNumber coins and
    /// passes moveToTrackTarget through.
    /// </summary>
    public void ApplyCoinExplode(Vector3 wreckOffset, Transform target, bool ignoreTimeScale = false, bool moveToTrackTarget = false)
    {
        ObjectPool pool = GameElementController.Instance.pool;
        if (!pool.CheckPrefabInPool(perfectCoinWreck))
        {
            pool.RegisterPrefab(perfectCoinWreck, 1, true);
        }

        GameObject wreck = pool.GetFreeObject(perfectCoinWreck);
        if (wreck == null)
        {
            return;
        }

        wreck.SetActive(true);
        wreck.transform.SetParent(null);
        wreck.transform.position = transform.position + wreckOffset;
        wreck.transform.localRotation = Quaternion.identity;
        wreck.transform.localScale = Vector3.one;

        WreckController wreckController = wreck.GetComponent<WreckController>();
        if (wreckController)
        {
            wreckController.WreckOver = () =>
            {
                ApplyelementFly(explodeCoinNumber, ignoreTimeScale);
            };

            wreckController.offsetToTarget = wreckOffset;
            wreckController.targetTrack = target;
            wreckController.ignoreTimeScale = ignoreTimeScale;
            wreckController.moveToTrackTarget = moveToTrackTarget;
            wreckController.Init();
        }
    }

    /// <summary>
    /// Queues a caller-chosen number of coins. It has no time-scale parameter, so it uses this
    /// object's ignoreTimeScale field, both when setting up the wreck and again when the callback
    /// fires.
    /// </summary>
    public void ApplyCoinExplode(Vector3 wreckOffset, Transform target, int number)
    {
        ObjectPool pool = GameElementController.Instance.pool;
        if (!pool.CheckPrefabInPool(perfectCoinWreck))
        {
            pool.RegisterPrefab(perfectCoinWreck, 1, true);
        }

        GameObject wreck = pool.GetFreeObject(perfectCoinWreck);
        if (wreck == null)
        {
            return;
        }

        wreck.SetActive(true);
        wreck.transform.SetParent(null);
        wreck.transform.position = transform.position + wreckOffset;
        wreck.transform.localRotation = Quaternion.identity;
        wreck.transform.localScale = Vector3.one;

        WreckController wreckController = wreck.GetComponent<WreckController>();
        if (wreckController)
        {
            wreckController.WreckOver = () =>
            {
                ApplyelementFly(number, ignoreTimeScale);
            };

            wreckController.offsetToTarget = wreckOffset;
            wreckController.targetTrack = target;
            wreckController.ignoreTimeScale = ignoreTimeScale;
            wreckController.moveToTrackTarget = false;
            wreckController.Init();
        }
    }

    /// <summary>
    /// Counts the trail as active before handing it out. An empty queue under the cap creates a
    /// new, unparented copy; it is later parented to this object by RecycleTrail and joins the
    /// queue.
    /// </summary>
    public GameObject GetTrailFx()
    {
        if (currentActivedTrailFx >= maxTrailFxNumber)
        {
            return null;
        }

        currentActivedTrailFx++;

        if (aliveTrailList.Count > 0)
        {
            return aliveTrailList.Dequeue();
        }
        else
        {
            return GameObject.Instantiate(trailFxPrefab);
        }
    }

    /// <summary>
    /// Must be called exactly once for each GetTrailFx result to keep currentActivedTrailFx
    /// matching the trails actually out.
    /// </summary>
    public void RecycleTrail(GameObject obj)
    {
        obj.transform.parent = transform;
        obj.SetActive(false);
        aliveTrailList.Enqueue(obj);

        currentActivedTrailFx--;
    }

    /// <summary>
    /// Undoes EnableTutorialItemHint: it restores the tutorial time scale to 1, hides the hint,
    /// destroys the shown item and unlocks the pause controls.
    /// </summary>
    public void DisableTutorialItemHint()
    {
        TimeController.GetInstance().SetTimeScale(TutorialManager.TimeScaleTag, 1.0f);
        tutorialHint.SetActive(false);
        if (itemInstanceCache)
        {
            Destroy(itemInstanceCache);
            itemInstanceCache = null;
        }

        if (GameGUIInstance.Instance)
        {
            GamePropManager.Instance.gameResumeViewModel.lockPause = false;
            GameGUIInstance.Instance.pauseButton.SetActive(true);
            GameGUIInstance.Instance.SetEnableEnemyCounterTargets(true);
        }
    }

    /// <summary>
    /// Uses the first config entry whose type matches. Even when none matches, time is paused, the
    /// text is shown and pausing is locked; only the item preview is skipped.
    /// </summary>
    public void EnableTutorialItemHint(TutorialManager.TutorialTrigger type, string desc)
    {
        if (config == null)
        {
            return;
        }

        GameObject prefab = null;
        foreach (var item in config)
        {
            if (item.type == type)
            {
                prefab = item.prefab;
                break;
            }
        }

        TimeController.GetInstance().SetTimeScale(TutorialManager.TimeScaleTag, 0f);
        tutorialDesc.text = desc;
        tutorialHint.SetActive(true);
        if (itemInstanceCache)
        {
            Destroy(itemInstanceCache);
            itemInstanceCache = null;
        }

        if (GameGUIInstance.Instance)
        {
            GamePropManager.Instance.gameResumeViewModel.lockPause = true;
            GameGUIInstance.Instance.pauseButton.SetActive(false);
            GameGUIInstance.Instance.SetEnableEnemyCounterTargets(false);
        }

        if (prefab == null)
        {
            return;
        }

        itemInstanceCache = UnityEngine.Object.Instantiate(prefab);
        itemInstanceCache.transform.SetParent(itemParentNode);
        itemInstanceCache.transform.localPosition = Vector3.zero;
        itemInstanceCache.transform.localRotation = Quaternion.identity;
        itemInstanceCache.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Returns every active in-flight gold model to the pool and credits one gold each, as normal
    /// arrival would. Null or inactive entries are skipped, and the list is not cleared here.
    /// </summary>
    public void ForceDestroyAliveGold()
    {
        ObjectPool pool = GameElementController.Instance.pool;
        foreach (var goldModel in aliveGoldModelList)
        {
            if (goldModel == null ||
                !goldModel.activeInHierarchy)
            {
                continue;
            }

            pool.SetFreeObject(goldModel);

            if (GameData.Instance)
            {
                GameData.Instance.GoldNumber += GameData.CalculateFloatGold(1);
            }
        }
    }
}
