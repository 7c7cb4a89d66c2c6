/*
 * Drives a beam attack fired from pet models. While active, Update sweeps the beam roots between
 * two rotations and sphere-casts along the first root's forward axis. It then stretches every line
 * renderer to the hit distance or the full range, and damages everything within attackRadius of
 * the hit point. OnTakeCharacterSkill starts the sweep, picks the default or alternate renderer
 * set through SwitchRenders, and spawns or re-shows the pets. OnCharacterSkillEnd sets State back
 * to None, which makes Update hide the roots. The pets also act as a shield: OnDamage sends them
 * drifting off, and UpdatePetMove moves them and finally hides them.
 */
using DG.Tweening;
using Gravity.IxvoVia;
using System.Collections.Generic;
using UnityEngine;

public class BeamSkill : BaseCharacterSkill
{
    public enum BeamSkillState
    {
        None,       //未开启阶段，防止连续点击
        FadeState,  //渐变状态
        NormalState //稳定状态 
    }
    /// <summary>
    /// Every assignment zeroes fadeTimer, even when the value does not change, so setting FadeState
    /// again restarts the sweep from its start.
    /// </summary>
    public BeamSkillState State
    {
        get
        {
            return state;
        }

        set
        {
            state = value;
            //防止状态进入，未执行
            fadeTimer = 0f;
        }
    }
    public override string SkillName
    {
        get
        {
            return skillName;
        }
    }
    private void Awake()
    {
        base.OnAwake();
        attackArgs.sender = PlayerController.Instance.gameObject;
     
        // Update reads currentRoot[0] every frame, even in the None state, so it must point at a
        // real set before the first cast.
        currentRoot = renderRoot;
    }
    /// <summary>
    /// Line renderers are grouped in threes and each group shares one hit effect: renderer i moves
    /// currentHitFx[i / 3] when i is a multiple of 3.
    /// </summary>
    private const int LineRenderCount = 3; //线束为3的倍数
    public DamageArgs attackArgs;
    public float fadeInTime;
    public float attackRadius = 2;
    public float maxAttackDistance;
    public LayerMask layerMask;

    public Transform shootPoint;

    public ParticleSystem[] hitFx;
    public ParticleSystem[] changedHitFx;
    public GameObject[] renderRoot;
    public GameObject[] changedRoot;

    public ParticleSystem eyeFx;
    public ParticleSystem changedEyeFx;

    /// <summary>
    /// The two rotations the beam roots sweep between during the fade; index 0 and index 1 are the
    /// two ends.
    /// </summary>
    [Rotation]
    public Quaternion[] rotationSlerp;
    public LineRenderer[] rayRenders;
    public LineRenderer[] changedTarget;

    //护盾相关Pet 魔龙之荫
    public GameObject petPrefab;
    public float petEscapeDuration;
    public float petEscapeSpeed;
    public Vector2 escapeDirectionRange;

    private Collider attackCollider;
    private float fadeTimer;
    private float currentDistance;
    private float fadeStartDistance;

    private readonly string skillName = nameof(BeamSkill);

    /// <summary>
    /// Only None hides the beam; any other state keeps casting and dealing damage every frame.
    /// </summary>
    private BeamSkillState state = BeamSkillState.None;
    /// <summary>
    /// Flips at the end of each sweep, so the next sweep runs back from rotationSlerp[1] to
    /// rotationSlerp[0]; it is never reset between casts.
    /// </summary>
    private bool inverse = false;
    /// <summary>
    /// Assigned by SwitchRenders, which OnTakeCharacterSkill calls right after State leaves None,
    /// so Update's active branch finds them set.
    /// </summary>
    private LineRenderer[] currentRenders;
    private GameObject[] currentRoot;
    private ParticleSystem[] currentHitFx;
    private ParticleSystem currentEyeFx;
    private Vector3 offset;

    //护盾魔龙之荫相关
    private List<GameObject> petModels;
    /// <summary>
    /// Set by OnDamage and cleared by UpdatePetMove once petEscapeDuration has passed; petMoveTimer
    /// measures that escape.
    /// </summary>
    private bool enablePetMove = false;
    private Vector3 moveDirection;
    private float petMoveTimer = 0f;

    private void Update()
    {
        UpdatePetMove();

        if (State == BeamSkillState.FadeState)
        {
            fadeTimer += Time.deltaTime;
            // percent runs from 0 to 1 over fadeInTime; with fadeInTime 0.5 and 0.2 s elapsed it
            // is 0.4, so the roots sit 40% of the way between the two rotations.
            float percent = Mathf.Clamp01(fadeTimer / fadeInTime);
            currentDistance = Mathf.Lerp(maxAttackDistance, maxAttackDistance, percent);

            if (inverse)
            {
                Quaternion startRotation = Quaternion.Slerp(rotationSlerp[1], rotationSlerp[0], percent);

                int index = 0;
                foreach (var renderer in currentRoot)
                {
                    renderer.transform.localRotation = startRotation;

                    // Hit effects are indexed by root index here, so currentHitFx needs at least
                    // as many entries as currentRoot.
                    currentHitFx[index].transform.localRotation = startRotation;

                    index++;
                }
            }
            else
            {
                Quaternion startRotation = Quaternion.Slerp(rotationSlerp[0], rotationSlerp[1], percent);

                int index = 0;
                foreach (var renderer in currentRoot)
                {
                    renderer.transform.localRotation = startRotation;

                    currentHitFx[index].transform.localRotation = startRotation;

                    index++;
                }
            }

            // Reassigning State resets fadeTimer through the setter, so the beam keeps sweeping
            // back and forth for as long as the skill stays in FadeState.
            if (fadeTimer > fadeInTime)
            {
                State = BeamSkillState.FadeState;
                inverse = !inverse;
            }
        }

        //进行射线检测
        Vector3 castDirection = currentRoot[0].transform.forward;

        if (State != BeamSkillState.None)
        {
            // Roots are re-enabled on every active frame because the None branch below hides them.
            foreach (var go in currentRoot)
            {
                go.SetActive(true);
            }
            RaycastHit hit;
            // The cast uses a fixed radius of 1 to find where the beam stops, while damage then
            // uses attackRadius around that point.
            if (Physics.SphereCast(shootPoint.position, 1f, castDirection, out hit, currentDistance, layerMask))
            {
                Vector3 fxPosition = Vector3.zero;
                int index = 0;
                foreach (var ray in currentRenders)
                {
                    Vector3 realPosition = Vector3.zero;
                    // The second point is placed at z equal to the hit distance, so every line
                    // ends where the beam was stopped.
                    realPosition.z = hit.distance;
                    ray.SetPosition(1, realPosition);

                    //转换到射线局部坐标系下的点
                    fxPosition = ray.transform.localPosition + realPosition;
                    //转换成世界坐标系
                    fxPosition = ray.transform.TransformPoint(fxPosition);
                    // Example: with six renderers, renderer 0 places hit effect 0 and renderer 3
                    // places hit effect 1 at their line ends.
                    if (index % LineRenderCount == 0)
                    {
                        currentHitFx[index / LineRenderCount].transform.position = fxPosition;
                    }

                    index++;
                }

                var colliders = Physics.OverlapSphere(hit.point, attackRadius);
                foreach (var collider in colliders)
                {
                    IDamageable damageable;
                    // For a collider on a rigidbody the IDamageable is looked up on the body, so
                    // child colliders of one compound object resolve to its root; each overlapping
                    // collider triggers its own Damage call.
                    if (collider.attachedRigidbody)
                    {
                        damageable = collider.attachedRigidbody.GetComponent<IDamageable>();
                    }
                    else
                    {
                        damageable = collider.GetComponent<IDamageable>();
                    }

                    if (damageable != null)
                    {
                        damageable.Damage(attackArgs);

                        var enemy = damageable as IEnemy;
                        // Killing an enemy calls ApplyAbility, which passes the SkillKillCoolDown
                        // parameter to ApplyCoolDownTime; this can happen several times in one
                        // frame.
                        if (enemy != null && enemy.IsDead)
                        {
                            ApplyAbility();
                        }
                    }
                    OnDamagedTarget(damageable);
                }
            }
            else
            {
                // Nothing was hit, so lines and hit effects extend to currentDistance.
                Vector3 fxPosition = Vector3.zero;
                int fxIndex = 0;
                foreach (var ray in currentRenders)
                {
                    Vector3 realPosition = Vector3.zero;
                    realPosition.z = currentDistance;
                    ray.SetPosition(1, realPosition);

                    //转换到射线局部坐标系下的点
                    fxPosition = ray.transform.localPosition + realPosition;
                    //转换成世界坐标系
                    fxPosition = ray.transform.TransformPoint(fxPosition);
                    if (fxIndex % LineRenderCount == 0)
                    {
                        currentHitFx[fxIndex / LineRenderCount].transform.position = fxPosition;
                    }
                    fxIndex++;
                }
            }
        }
        else
        {
            foreach (var go in currentRoot)
            {
                go.SetActive(false);
            }
        }
    }

    protected override void OnTakeCharacterSkill()
    {
        // Setting FadeState first zeroes fadeTimer, so the sweep starts at rotationSlerp[0], or at
        // [1] if inverse was left flipped by the last cast.
        State = BeamSkillState.FadeState;

        // SwitchRenders must run before CreatePetModel, because the first CreatePetModel reparents
        // whatever currentRoot holds at that moment.
        SwitchRenders();

        if (GameAudioManager.GetInstance())
        {

        }

        CreatePetModel();

    }

    protected override void OnCharacterSkillEnd()
    {
        // With State at None, Update disables the roots on its next frame; the hit and eye effects
        // are switched off here directly.
        State = BeamSkillState.None;
        foreach (var item in currentHitFx)
        {
            item.gameObject.SetActive(false);
        }

        if (currentEyeFx)
        {
            currentEyeFx.gameObject.SetActive(false);
        }

        if (GameAudioManager.GetInstance())
        {

        }
    }

    private void ApplyAbility()
    {
        // Without game data there is no cooldown bonus for a kill.
        if (GameData.Instance == null)
        {
            return;
        }

        float duration = GameData.Instance.dataSource.GetFloatParameter(ModifyDataType.SkillKillCoolDown);
        ApplyCoolDownTime(duration);
    }

    private void CreatePetModel()
    {
        // The pets already exist, so they are recentered and shown again without reparenting; only
        // the root set chosen on the first cast is ever attached to emitters.
        if (petModels != null)
        {
            foreach (var item in petModels)
            {
                item.transform.localPosition = Vector3.zero;

                item.SetActive(true);
            }
        }
        else
        {
            petModels = new List<GameObject>();
            int index = 0;
            // One pet is spawned per skill attach point, and the root with the same index moves
            // onto its emitter point, so currentRoot needs at least as many entries as there are
            // attach points.
            foreach (var attachPoint in PlayerController.Instance.customization.skillAttachPoints)
            {
                GameObject petModel = GameObject.Instantiate(petPrefab);
                petModel.transform.SetParent(attachPoint);
                petModel.transform.localPosition = Vector3.zero;
                petModel.transform.localRotation = Quaternion.identity;
                petModel.transform.localScale = Vector3.one;

                var emitter = petModel.GetComponent<BeamSkillEmitter>();

                currentRoot[index].transform.
                    SetParent(emitter.emitterPoint);
                currentRoot[index].transform.localPosition = Vector3.zero;
                currentRoot[index].transform.localRotation = Quaternion.identity;
                currentRoot[index].transform.localScale = Vector3.one;

                // Only the first pet is marked left; UpdatePetMove sends it towards -x and the
                // others towards +x.
                if (index==0)
                {
                    emitter.isLeft = true;
                }

                petModels.Add(petModel);

                index++;
            }
        }
    }

    private void SwitchRenders()
    {
        //是否使用能力
        bool useDefaultRender = true;
        float duration = 0;

        if (GameData.Instance != null)
        {
            // CheckHasAbility fills duration by ref; when the ability is present, the alternate
            // set is used and that duration also drives the magnet effect below.
            useDefaultRender = !GameData.Instance.dataSource.CheckHasAbility(ModifyDataType.SkillMagnetDuration, ref duration);
        }

        if (useDefaultRender)
        {
            currentRenders = rayRenders;
            currentRoot = renderRoot;
            currentHitFx = hitFx;
            currentEyeFx = eyeFx;
        }
        else
        {
            currentRenders = changedTarget;
            currentRoot = changedRoot;
            currentHitFx = changedHitFx;
            currentEyeFx = changedEyeFx;
        }

        foreach (var fx in currentHitFx)
        {
            fx.gameObject.SetActive(true);
            fx.Play();
        }

        currentEyeFx.gameObject.SetActive(true);
        currentEyeFx.Play();

        // Both renderer sets are toggled so that only the chosen one stays visible.
        foreach (var render in rayRenders)
        {
            render.gameObject.SetActive(useDefaultRender);
        }

        foreach (var render in changedTarget)
        {
            render.gameObject.SetActive(!useDefaultRender);
        }

        if (!useDefaultRender)
        {
            // Adds a magnet item effect whose duration is set to the ability duration; for
            // example, a duration of 5 gives a 5-second magnet alongside the alternate beam.
            var effect = ItemEffectManager.Instance.AddEffect(EffectType.MagnetEffect.ToString(), EffectDisplayType.Collected, false);

            var para = effect as IParaModifiable;
            if (para != null)
            {
                para.ModifyDuration(duration);
            }
        }
    }

    private void UpdatePetMove()
    {
        if (!enablePetMove)
        {
            return;
        }
        petMoveTimer += Time.deltaTime;
        foreach (var item in petModels)
        {
            var emitter = item.GetComponent<BeamSkillEmitter>();

            // The direction blends from straight up to sideways; at percent 0.5, Lerp(up, right)
            // is (0.5, 0.5, 0), length about 0.71, so the pets move at about 71% of petEscapeSpeed
            // halfway through the escape.
            float percent = Mathf.Clamp01(petMoveTimer / petEscapeDuration);
            //两种方向插值
            moveDirection = Vector3.Lerp(Vector3.up, emitter.isLeft ? -Vector3.right : Vector3.right , percent);

            var offset = moveDirection * petEscapeSpeed * Time.deltaTime;

            emitter.transform.position += offset;
        }

        // When the escape time is over, the pets and their trails are hidden and the timer is
        // reset, so CreatePetModel can show them again on the next cast.
        if (petMoveTimer > petEscapeDuration)
        {
            petMoveTimer = 0;
            enablePetMove = false;

            foreach (var item in petModels)
            {
                var emitter = item.GetComponent<BeamSkillEmitter>();
                emitter.gameObject.SetActive(false);
                emitter.trailRender.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the pets at once, without the escape movement.
    /// </summary>
    public void CancelShield()
    {
        if (petModels == null)
        {
            return;
        }
        foreach (var item in petModels)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true only when pets exist and all of them are active, and then starts the escape
    /// with trails on. During the escape the pets stay active, so another call returns true and
    /// restarts the escape timer.
    /// </summary>
    public bool OnDamage()
    {
        if (petModels == null)
        {
            return false;
        }

        foreach (var item in petModels)
        {
            if (!item.activeInHierarchy)
            {
                return false;
            }
        }

        foreach (var item in petModels)
        {
            var emitter = item.GetComponent<BeamSkillEmitter>();

            petMoveTimer = 0;

            emitter.trailRender.SetActive(true);

            moveDirection = Vector3.up;

            enablePetMove = true;
        }

        return true;
    }
}
