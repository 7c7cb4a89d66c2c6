/*
 * Runs one obstacle on the track whose behaviour depends on its CrateType. Breakable crates lose
 * hit points and shatter. Bomb crates explode after a short delay when damaged or touched by the
 * player. Summon crates raise TrapAvoided when a detect box fires. Start wires the trigger and
 * damage events and prepares a reused bomb DamageArgs, then Damage, OnTriggerEnter and the attack
 * box's DamageEvent serve as entry points, and Update drives the delayed blast through
 * UpdateBombAction into BombAction. Statistic pays out score, gold, energy and drops, Kill or
 * DelayDead hand the object back to the GameElementController pool, and ActiveInstance restores it
 * for reuse.
 */
using System.Collections;
using UnityEngine;
using Gravity.IxvoVia;
using FluffyUnderware.Curvy;
using System;

public class Crate : MonoBehaviour, ISlicableTarget, IMultipleElement, IRecyclableInstance, IJumpOverElement, IEnemy, IDamageable, ISplineMoveItem, IDynamicGroupElement
{
    public enum CrateType
    {
        Normal,
        SummonCrate,
        BreakableCrate,
        BombCrate,
    }

    /// <summary>
    /// Selects the branch taken in Damage, OnTriggerEnter, DamagedTarget, AvoidDetected and
    /// Statistic; Start and ActiveInstance also read it to switch the attack box on or off.
    /// </summary>
    public CrateType crateType;

    /// <summary>
    /// BombAction's OverlapSphere reaches only colliders on these layers within damageRadius, and
    /// the same radius is drawn as a red wire sphere when the object is selected.
    /// </summary>
    public LayerMask bombTargetMask;
    public float damageRadius;
    public CollisionBox[] avoidDetectBox;
    public AttackBox attackBox;
    public GameObject bombFxPrefab;
    public GameObject wreckPrefab;
    public GameObject brokenFx;
    public Material material;
    public GameObject glowFx;
    /// <summary>
    /// Compared against the viewport z from WorldToViewportPoint, which is the distance in world
    /// units in front of the camera, so the glow shows only within this depth.
    /// </summary>
    public float fxVisibleDistance = 30;
    public CurvySpline spline;
    public LaneLocomotion laneLocomotion;
    public float score = 1;
    public float energy;
    public int elementCount = 1;
    /// <summary>
    /// Seconds between arming the bomb and BombAction. The timer must exceed it, so with 0.1 the
    /// blast lands on the first frame that pushes the total past 0.1 s.
    /// </summary>
    public float delayBombTime = 0.1f;
    /// <summary>
    /// Wait used by DelayDead so the Hurt animation can play before recycling; it only applies when
    /// hurtFlicker is set.
    /// </summary>
    public float delayDeadTime;
    /// <summary>
    /// Coin count handed to GameElementSplineMove on a DropCoinAttack hit, unless the DamageArgs
    /// asks to override it.
    /// </summary>
    public int dropCoinNumber = 3;

    public Animator hurtFlicker;
    public event Action<GameObject> TrapAvoided;

    public EnemyInfoItem enemyInfo;

    /// <summary>
    /// Set only when the player touches a bomb crate. It blocks a second trigger and makes Damage
    /// on that bomb return false, and ActiveInstance clears it.
    /// </summary>
    private bool hasBombed;
    /// <summary>
    /// Set at the end of Start, so trigger and damage handling is ignored until the events are
    /// wired and bombArgs exists.
    /// </summary>
    private bool init;

    /// <summary>
    /// Set by Damage, Kill and DelayDead and cleared by ActiveInstance; while it is set, Damage is
    /// refused and IsValidTarget is false.
    /// </summary>
    private bool isDead;
    public int ElementCount
    {
        get
        {
            return elementCount;
        }
    }

    public GameObject GameObject
    {
        get
        {
            return gameObject;
        }
    }

    public bool CanJumpOver
    {
        get
        {
            return true;
        }
    }
    public Vector3 CurrentPosition
    {
        get
        {
            // Aim point half a unit above the pivot.
            return transform.position + new Vector3(0, 0.5f, 0);
        }
    }
    public bool IsValidTarget
    {
        get
        {
            // Uses Unity's object truth test, so an unassigned or destroyed spline or locomotion
            // makes the crate an invalid target.
            return spline && laneLocomotion && !isDead;
        }
    }
    public LaneLocomotion Locomotion
    {
        get
        {
            return laneLocomotion;
        }
    }
    public float HP
    {
        get
        {
            // The backing hp starts at 0 and changes only through this property. Unless HP is set
            // before the first hit, any positive damage takes a breakable crate to 0 or below at
            // once.
            return hp;
        }
        set
        {
            hp = value;
        }
    }
    public float Score
    {
        get
        {
            return score;
        }
        set
        {

        }
    }
    public float FeverEnergy
    {
        get
        {
            return energy;
        }
        set
        {

        }
    }

    public float Exp
    {
        get
        {
            return 0;
        }
        set
        {

        }
    }

    public bool IsDead
    {
        get
        {
            return isDead;
        }
    }
    public AttackBox CurrentAttackBox
    {
        get
        {
            return attackBox;
        }
    }
    public bool IsPreparingAttack
    {
        get
        {
            return false;
        }
    }
    public CurvySpline Spline
    {
        get
        {
            return spline;
        }
        set
        {
            spline = value;

            // Re-anchors the locomotion on the new spline from the crate's current position;
            // assigning null leaves the locomotion as it was.
            if (laneLocomotion && spline)
            {
                laneLocomotion.Init(spline, transform.position);
            }
        }
    }
    /// <summary>
    /// State for the delayed explosion, advanced each frame by UpdateBombAction.
    /// </summary>
    bool startBombAction;
    float bombTimer;
    /// <summary>
    /// Built once in Start and shared by every blast; BombAction rewrites damagePoint for each
    /// target.
    /// </summary>
    DamageArgs bombArgs;

    protected virtual void Start()
    {
        // Start runs once per object, so these subscriptions survive pooling through
        // DeActiveInstance and ActiveInstance without being added twice.
        for (int i = 0; i < avoidDetectBox.Length; i++)
        {
            avoidDetectBox[i].TriggerEnter += AvoidDetected;
        }

        attackBox.DamageEvent += DamagedTarget;

        // A bomb crate deals damage only through BombAction, so its contact attack box stays off.
        if (crateType == CrateType.BombCrate)
        {
            attackBox.SetEnable(false);
        }
        init = true;
        bombArgs = new DamageArgs();
        bombArgs.sender = gameObject;
        bombArgs.additionalEffect = AdditionalEffect.None;
        bombArgs.damagePoint = attackBox.damage.damagePoint;
        bombArgs.attackType = GenericAttackType.GPEBombAttack;
        // Includes inactive children so renderers hidden by an explosion can still be found and
        // shown again by ActiveInstance.
        renders = GetComponentsInChildren<Renderer>(true);
    }

    protected virtual void Update()
    {
        UpdateBombAction();
        if (glowFx == null)
            return;
        if (Camera.main.WorldToViewportPoint(transform.position).z > fxVisibleDistance)
        {
            glowFx.SetActive(false);
        }
        else
        {
            glowFx.SetActive(true);
        }
    }

    private void UpdateDataToTask(GenericAttackType attackType)
    {
        // Only breakable crates count toward tasks. Damage calls this on every accepted hit,
        // including hits that leave HP above zero, so a crate hit three times adds to BrokenCrate
        // three times.
        if (crateType != CrateType.BreakableCrate)
        {
            return;
        }

        var instance = TaskViewModel.Instance;
        if (instance)
        {
            // Boost and special-skill hits add to their own KPI as well as to BrokenCrate below;
            // other attack types add only to BrokenCrate.
            switch (attackType)
            {
                case GenericAttackType.PlayerBoost:
                    instance.AddData(ElementCount, KPIType.BoostBrokenCrate);
                    break;
                case GenericAttackType.PlayerSpecialSkill:
                    instance.AddData(ElementCount, KPIType.AutoBrokenCrate);
                    break;
                case GenericAttackType.PlayerSkill:
                    break;
                default:
                    break;
            }
            instance.AddData(ElementCount, KPIType.BrokenCrate);
        }
    }

    /// <summary>
    /// Called when the crate's attack box damages something. A breakable crate shatters itself with
    /// wreck and shard effects and is recycled, while other types ignore the event.
    /// </summary>
    private void DamagedTarget(GameObject target)
    {
        switch (crateType)
        {
            case CrateType.BreakableCrate:
                if (wreckPrefab)
                {
                    GameObject wreck = Instantiate(wreckPrefab);
                    // Adds the crate position to the prefab's own position, so a wreck authored at
                    // (0,1,0) for a crate at (5,0,20) lands at (5,1,20).
                    wreck.transform.position += transform.position;
                    wreck.transform.localRotation = this.transform.localRotation;
                }
                if (brokenFx)
                {
                    // The shards are oriented along the player's forward direction.
                    Quaternion fxRotation = Quaternion.LookRotation(PlayerController.Instance.transform.forward, Vector3.up);
                    GameObject fxGameObject = ParticlePool.Instance.CreateFx(brokenFx, transform.position, fxRotation);
                    WreckFxMaterialController controller = fxGameObject ? fxGameObject.GetComponent<WreckFxMaterialController>() : null;
                    if (controller && material)
                    {
                        controller.SetMaterial(material);
                    }
                }
                if (GameAudioManager.GetInstance()) ;
                Kill();
                break;
        }
    }

    /// <summary>
    /// Player contact with an unexploded bomb crate plays the blast effect, hides the model and
    /// arms the delay. Unlike Damage it does not call Statistic, so no score or energy is paid.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!init)
            return;
        if (crateType != CrateType.BombCrate)
            return;
        if (!other.CompareTag("Player"))
            return;
        if (hasBombed)
            return;
        if (bombFxPrefab)
        {
            Quaternion fxRotation = Quaternion.LookRotation(PlayerController.Instance.transform.forward, Vector3.up);
            ParticlePool.Instance.CreateFx(bombFxPrefab, transform.position, fxRotation);
        }

        startBombAction = true;
        bombTimer = 0;
        hasBombed = true;
        if (renders != null)
        {
            // Only the renderers' objects are hidden, so the crate itself stays active and Update
            // keeps running the bomb timer.
            foreach (var value in renders)
            {
                value.gameObject.SetActive(false);
            }
        }
    }

    private void AvoidDetected(Collider other)
    {
        // Only summon crates raise TrapAvoided, passing the object whose collider entered a detect
        // box.
        if (crateType == CrateType.SummonCrate)
        {
            if (TrapAvoided == null)
                return;
            TrapAvoided(other.gameObject);
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (crateType != CrateType.BombCrate)
            return;
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, damageRadius);

    }

    /// <summary>
    /// Accumulates frame time from zero; once it passes delayBombTime it disarms and fires
    /// BombAction exactly once.
    /// </summary>
    void UpdateBombAction()
    {
        if (!startBombAction)
            return;
        bombTimer += Time.deltaTime;
        if (bombTimer > delayBombTime)
        {
            startBombAction = false;
            bombTimer = 0;
            BombAction();
        }
    }

    /// <summary>
    /// Payout for a destroyed crate. Breakable crates also roll their DropController loot, and
    /// energy always goes to the player's skill manager.
    /// </summary>
    void Statistic()
    {
        //bonus here.
        switch (crateType)
        {
            case CrateType.BreakableCrate:
                DropController dropController = GetComponent<DropController>();
                if (dropController)
                {
                    dropController.Drop();
                }
                break;
        }
        GameData gameData = GameData.Instance;
        if (gameData)
        {
            GameDataSourceModel data = gameData.dataSource;
            // The total is the calculated crate score plus the DamageObstacleExtraScore parameter.
            // If it comes to 2.6, Score gains 2.6 while the popup shows the rounded 3.
            float scoreNumber = GameData.CalculateFloatScore(score) + data.GetFloatParameter(ModifyDataType.DamageObstacleExtraScore);
            gameData.Score += scoreNumber;

            gameData.GoldNumber += data.GetFloatParameter(ModifyDataType.DamageObstacleExtraCoin);
            ScoreAddController.Instance.AddScoreItem(Mathf.RoundToInt(scoreNumber));
        }
        PlayerController.Instance.skillManager.AddEnergy(energy);
        GameElementSplineMove.Instance.OnCollectEnergy(transform.position);
    }

    /// <summary>
    /// Deferred form of the shatter at the end of Damage, run after delayDeadTime so the Hurt
    /// animation can show. Kill stops all coroutines, so a Kill during the wait cancels this.
    /// </summary>
    IEnumerator DelayDead()
    {
        yield return new WaitForSeconds(delayDeadTime);
        if (wreckPrefab)
        {
            GameObject wreckObj = Instantiate(wreckPrefab) as GameObject;
            wreckObj.transform.position += transform.position;
            wreckObj.transform.localRotation = this.transform.localRotation;
        }
        if (brokenFx)
        {
            GameObject fx = ParticlePool.Instance.CreateFx(brokenFx, this.transform.position, Quaternion.identity);
            WreckFxMaterialController fxMaterialController = fx ? fx.GetComponent<WreckFxMaterialController>() : null;
            if (fxMaterialController && material)
            {
                fxMaterialController.SetMaterial(material);
            }
        }
        isDead = true;
        if (GameElementController.Instance)
        {
            GameElementController.Instance.pool.SetFreeObject(gameObject);
        }
        else
        {
            DeActiveInstance();
        }
        if (GameAudioManager.GetInstance())
        {
            switch (crateType)
            {
                case CrateType.BreakableCrate:
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BrakePot);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Mirrors hp into the enemy info widget as a rounded number and a bar fill of hp/hpTotal
    /// clamped to 0..1. The widget hides once HP is 0 or less.
    /// </summary>
    void UpdateInfoDisplay(bool enableFill)
    {
        if (enemyInfo == null)
            return;
        if (HP > 0)
        {
            enemyInfo.HP = Mathf.RoundToInt(hp);
            enemyInfo.FillAmount = Mathf.Clamp01(hp / hpTotal);
            enemyInfo.gameObject.SetActive(enableFill);
        }
        else
        {
            enemyInfo.gameObject.SetActive(false);
        }
    }
#region Effect
    /// <summary>
    /// Can also be run from the inspector context menu. It shakes the camera, damages every
    /// IDamageable found in the radius, plays the explosion sound and recycles the crate.
    /// </summary>
    [ContextMenu("Test")]
    public void BombAction()
    {
        CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect");
        Collider[] targets = Physics.OverlapSphere(transform.position, damageRadius, bombTargetMask);
        foreach (Collider target in targets)
        {
            // Checks the rigidbody's object first so colliders of a compound body resolve to its
            // owner; a target with several colliders in range is still hit once per collider.
            IDamageable damageTarget = target.attachedRigidbody ? target.attachedRigidbody.GetComponent<IDamageable>() : target.GetComponent<IDamageable>();
            // Skips the crate itself so the blast does not re-enter its own Damage.
            if (damageTarget == null || damageTarget == (IDamageable)this)
                continue;
            // Enemies tagged Enemy or FlyingEnemy take 10000, and everything else takes the attack
            // box damage. The value is reset for each target because bombArgs is shared.
            if (target.CompareTag("Enemy") || target.CompareTag("FlyingEnemy"))
            {
                bombArgs.damagePoint = 10000;
            }
            else
            {
                bombArgs.damagePoint = attackBox.damage.damagePoint;
            }
            damageTarget.Damage(bombArgs);
        }
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Explosion);
        }
        Kill();
    }
#endregion
    
    /// <summary>
    /// Called when a pooled crate is reused. It clears the dead and bombed flags and re-enables the
    /// breakable attack box that death turned off. It also shows renderers hidden by an explosion
    /// and re-initialises lane movement.
    /// </summary>
    public virtual void ActiveInstance()
    {
        gameObject.SetActive(true);
        hasBombed = false;
        isDead = false;
        if (crateType == CrateType.BreakableCrate)
        {
            attackBox.SetEnable(true);
        }
        if (renders != null)
        {
            foreach (var item in renders)
            {
                item.gameObject.SetActive(true);
            }
        }
        if (this.laneLocomotion && this.spline)
        {
            this.laneLocomotion.Init(this.spline, this.transform.position);
        }
    }
    float hpTotal;
    float hpFillAmount;
    float hp;
    Renderer[] renders;
    /// <summary>
    /// Single entry for incoming damage. Hits on a dead or uninitialised crate, or sent by the
    /// crate itself, are rejected with false; true means the hit was taken.
    /// </summary>
    public bool Damage(DamageArgs args)
    {
        if (isDead)
        {
            return false;
        }
        if (!init)
        {
            return false;
        }
        if (args.sender == gameObject)
        {
            return false;
        }
        // Non-breakable crates are marked dead on their first accepted hit, so any later Damage
        // returns false at the top. Normal and summon crates then reach the false return below
        // without being recycled.
        isDead = crateType != CrateType.BreakableCrate;

        UpdateDataToTask(args.attackType);

        if (crateType == CrateType.BombCrate)
        {
            // A bomb already set off by player contact ignores the hit.
            if (hasBombed)
                return false;

            if (bombFxPrefab)
            {
                ParticlePool.Instance.CreateFx(bombFxPrefab, transform.position, Quaternion.identity);
            }

            Statistic();

            // Arms the same delayed blast as player contact, after paying out through Statistic.
            startBombAction = true;
            bombTimer = 0;
            if (renders != null)
            {
                foreach (var item in renders)
                {
                    item.gameObject.SetActive(false);
                }
            }

            // A DropCoinAttack also spawns coins, using the attack's own count when it asks to
            // override dropCoinNumber.
            if (args.additionalEffect == AdditionalEffect.DropCoinAttack && GameElementSplineMove.Instance)
            {
                if (args.overrideDropNumber)
                {
                    GameElementSplineMove.Instance.StartInstantiateModel(args.overridedNumber);
                }
                else
                {
                    GameElementSplineMove.Instance.StartInstantiateModel(dropCoinNumber);
                }
            }
            return true;
        }

        if (crateType != CrateType.BreakableCrate)
        {
            return false;
        }

        // A crate with HP 30 taking 10 is left at 20, plays Hurt on animator layer 1 and returns
        // true.
        this.HP -= args.damagePoint;

        if (HP > 0)
        {
            if (hurtFlicker)
                hurtFlicker.Play("Hurt", 1);
            return true;
        }

        // On death the attack box is switched off so the dying crate no longer damages the player.
        isDead = true;
        attackBox.SetEnable(false);

        if (args.additionalEffect == AdditionalEffect.DropCoinAttack && GameElementSplineMove.Instance)
        {
            if (args.overrideDropNumber)
            {
                GameElementSplineMove.Instance.StartInstantiateModel(args.overridedNumber);
            }
            else
            {
                GameElementSplineMove.Instance.StartInstantiateModel(dropCoinNumber);
            }
        }

        Statistic();

        // With an animator, the shatter waits in DelayDead; without one, the wreck and shards
        // appear and Kill runs at once.
        if (hurtFlicker)
        {
            hurtFlicker.Play("Hurt", 1);
            StartCoroutine(DelayDead());
        }
        else
        {
            if (wreckPrefab)
            {
                GameObject wreckObj = Instantiate(wreckPrefab) as GameObject;
                wreckObj.transform.position += transform.position;
                wreckObj.transform.localRotation = this.transform.localRotation;
            }
            if (brokenFx)
            {
                GameObject fx = ParticlePool.Instance.CreateFx(brokenFx, this.transform.position, Quaternion.identity);
                WreckFxMaterialController fxMaterialController = fx ? fx.GetComponent<WreckFxMaterialController>() : null;
                if (fxMaterialController && material)
                {
                    fxMaterialController.SetMaterial(material);
                }
            }
            Kill();
        }
        return true;
    }

    public void UpdateSliceDeadTask()
    {
    }

    public void Init(InitConfig config)
    {
    }

    public void DeActiveInstance()
    {
        gameObject.SetActive(false);
    }

    public void UpdateSlideTask()
    {
    }

    /// <summary>
    /// Common recycle path. It hands the object to the pool when a GameElementController exists and
    /// otherwise deactivates it, and StopAllCoroutines cancels any pending DelayDead.
    /// </summary>
    public void Kill()
    {
        isDead = true;
        if (GameElementController.Instance)
        {
            GameElementController.Instance.pool.SetFreeObject(gameObject);
        }
        else
        {
            DeActiveInstance();
        }
        StopAllCoroutines();
    }
}
