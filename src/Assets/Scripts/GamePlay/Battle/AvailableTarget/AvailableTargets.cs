/*
 * Tracks the slicable targets inside the player's ground and air attack sensors, locks one of them
 * when an attack input arrives, times the player's move toward it and applies the damage. The
 * sensor enter callbacks build Indicator records into two lists, and Update prunes entries whose
 * object is gone, inactive or dead. CheckHasTargetToAttack sorts the matching list by the chosen
 * spline and the spline after it, then locks the target that comes first. InitSliceAttackTimer and
 * CaculateMoveDuration read that lock, and OnDamageTarget uses it up and clears it. Tutorial mode
 * enables a third sensor that locks targets directly and raises events that report tutorial
 * progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;

public class AvailableTargets : MonoBehaviour
{
    public LayerMask attackLayer;
    /// <summary>
    /// Radius of the overlap sphere that OnDamageTarget uses for its extra area hit around the
    /// locked target.
    /// </summary>
    public float attackBoxSize = 2f;
    /// <summary>
    /// Template damage settings; OnDamageTarget clones them on each hit before setting attack type
    /// and effect, so this instance is left as configured.
    /// </summary>
    public DamageArgs args;
    /// <summary>
    /// Ground sensor whose enter and exit callbacks add entries to and remove them from
    /// validTargetsList.
    /// </summary>
    public SensorController attackSensor;
    /// <summary>
    /// Air sensor whose enter and exit callbacks add entries to and remove them from
    /// validFlyingTargetsList.
    /// </summary>
    public SensorController airAttackSensor;
    /// <summary>
    /// Enabled only while TutorialMode is true; its enter callback locks the target immediately.
    /// </summary>
    public SensorController tutorialModeSliceTargetSensor;

    /// <summary>
    /// 無法地面斬剁
    /// </summary>
    public bool disableSlice;
    /// <summary>
    /// 無法空中攻擊
    /// </summary>
    public bool disableAirAttack;
    public bool enableDebug;

    /// <summary>
    /// Spline distance below which InitSliceAttackTimer marks the attack on an enemy as perfect.
    /// </summary>
    public float perfectDistance = 3;

    /// <summary>
    /// OnDamageTarget resets this to false on every hit that reaches the damage step.
    /// </summary>
    internal bool ignoreEnemyDamage;

    #region List

    /// <summary>
    /// Ground targets seen by attackSensor; an entry leaves on sensor exit, when Update finds it
    /// inactive or dead, or after it is hit.
    /// </summary>
    private List<Indicator> validTargetsList;
    /// <summary>
    /// Scratch list for UpdateTargetList so removals happen after iteration; an entry that is both
    /// inactive and dead is added twice, and the second Remove finds nothing.
    /// </summary>
    private List<Indicator> pendingList;

    /// <summary>
    /// Scratch slot for the exit handlers; it stays null when no entry matches, and Remove(null)
    /// then changes nothing.
    /// </summary>
    private Indicator pendingIndicator;

    private List<Indicator> validFlyingTargetsList;

    /// <summary>
    /// Set by FindClosestIndicator, SetCurrentIndicator or the tutorial sensor, and set back to
    /// null at the end of OnDamageTarget.
    /// </summary>
    private Indicator currentLockedIndicator;

    /// <summary>
    /// Set only by OnTutorialTargetInSight; cleared when the tutorial step completes or tutorial
    /// mode is turned off.
    /// </summary>
    private Indicator tutorialTarget;
    private bool tutorialMode;

    /// <summary>
    /// Rebuilt on each CheckHasTargetToAttack call: targets on the chosen spline, and targets on
    /// the spline after it.
    /// </summary>
    private List<Indicator> currentSplineTargets;
    private List<Indicator> nextSplineTargets;

    #endregion

    /// <summary>
    /// Raised only by the tutorial sensor, with the input direction that the player is expected to
    /// use on that target.
    /// </summary>
    internal event Action<Indicator, InputDirectionType> OnIndicatorInSight;
    /// <summary>
    /// Raised when the tutorial target reaches a normal sensor, or when it is the forward target
    /// passed to UpdateRollTarget.
    /// </summary>
    internal event Action OnNormalAttackAvailable;
    /// <summary>
    /// Raised once per tutorial target, in Update, when that target's enemy starts preparing an
    /// attack.
    /// </summary>
    internal event Action OnPerfectAttackAvaliable;
    /// <summary>
    /// Receives the hit GameObject for hit effects, once for the locked target and once for each
    /// object in the area hit.
    /// </summary>
    internal event Action<GameObject> OnDamageEvent;

    public bool TutorialMode
    {
        get { return tutorialMode; }
        set
        {
            // Returning on an unchanged value keeps the enter handler from being subscribed twice
            // or removed when it was never added.
            if (tutorialMode == value) return;
            tutorialMode = value;

            if (tutorialMode)
            {
                tutorialModeSliceTargetSensor.SetEnable(true);
                tutorialModeSliceTargetSensor.TriggerEnter += OnTutorialTargetInSight;
            }
            else
            {
                tutorialModeSliceTargetSensor.SetEnable(false);
                tutorialModeSliceTargetSensor.TriggerEnter -= OnTutorialTargetInSight;
                tutorialTarget = null;
            }
        }
    }

    public Indicator CurrentLockedIndicator
    {
        get { return currentLockedIndicator; }
    }

    /// <summary>
    /// Subscriptions are made once and the lists are created here, so the sensors must be assigned
    /// before Awake; the tutorial sensor stays off until TutorialMode is set.
    /// </summary>
    private void Awake()
    {
        attackSensor.TriggerEnter += OnTargetInSight;
        attackSensor.TriggerExit += OnTargetExit;

        airAttackSensor.TriggerEnter += OnAirTargetInSight;
        airAttackSensor.TriggerExit += OnAirTargetExit;

        validTargetsList = new List<Indicator>();
        validFlyingTargetsList = new List<Indicator>();

        currentSplineTargets = new List<Indicator>();
        nextSplineTargets = new List<Indicator>();

        pendingList = new List<Indicator>();

        tutorialModeSliceTargetSensor.SetEnable(false);
    }

    void Update()
    {
        // Tutorial
        if (tutorialTarget != null && tutorialTarget.enemy != null && tutorialTarget.enemy.IsPreparingAttack)
        {
            // Tutorial 完成條件
            if (OnPerfectAttackAvaliable != null)
                OnPerfectAttackAvaliable();
            // Clearing the target makes the completion event fire only once for this target.
            tutorialTarget = null;
        }

        // Pruning runs every frame, so a target destroyed or killed elsewhere leaves the lists
        // before the next attack check.
        UpdateTargetList(validTargetsList);
        UpdateTargetList(validFlyingTargetsList);
    }

    /// <summary>
    /// Marks entries whose GameObject is destroyed or inactive, or whose enemy is dead, then
    /// removes them in a second pass so the first loop's indices stay valid.
    /// </summary>
    private void UpdateTargetList(List<Indicator> targets)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            Indicator target = targets[i];
            if (target.obj == null || target.obj.activeInHierarchy == false)
            {
                pendingList.Add(target);
            }

            if (target.enemy != null && target.enemy.IsDead)
            {
                pendingList.Add(target);
            }
        }

        for (int i = 0; i < pendingList.Count; i++)
        {
            targets.Remove(pendingList[i]);
        }

        pendingList.Clear();
    }

    public void UpdateRollTarget(ISlicableTarget target)
    {
        // Covers forward tutorial targets; non-forward tutorial targets are reported from the
        // sensor enter handlers instead.
        if (tutorialTarget != null && tutorialTarget.markAsForward && tutorialTarget.slicableTarget == target)
        {
            if (OnNormalAttackAvailable != null)
                OnNormalAttackAvailable();
        }
    }

    public void SetCurrentIndicator(Indicator indicator)
    {
        currentLockedIndicator = indicator;
    }

    /// <summary>
    /// Calculate duration
    /// </summary>
    /// <returns></returns>
    public float CaculateMoveDuration()
    {
        // Without a lock this logs an error and returns 0, so the caller sees a zero-length move.
        if (currentLockedIndicator == null)
        {
            Debug.LogErrorFormat("No valid locked target , Maybe logic error!");
            return 0;
        }

        Vector3 locked = currentLockedIndicator.slicableTarget.CurrentPosition;

        PlayerController controller = PlayerController.Instance;
        Vector3 playerPos = controller.transform.position;
        Vector3 playerFwd = controller.transform.forward;

        // The target offset is projected onto the player's forward axis, so sideways distance is
        // ignored; a target behind the player gives a negative value.
        float deltaDistance = Vector3.Dot(locked - playerPos, playerFwd);
        float moveSpeed = controller.MoveSpeed;

        // Avoid devide zero exception
        if (moveSpeed == 0)
        {
            return 0;
        }

        // Example: target 6 units ahead with MoveSpeed 3 gives 2 seconds.
        float moveDuration = deltaDistance / moveSpeed;
        return moveDuration;
    }


    #region Attack Check

    /// <summary>
    /// Returns false at once when the ground or air gate, or the controller's CanSlice, forbids the
    /// attack; otherwise the result is whether FindClosestIndicator locked a target.
    /// </summary>
    public bool CheckHasTargetToAttack(InputDirectionType direction, bool isGrounded)
    {
        if (isGrounded && disableSlice)
        {
            return false;
        }

        if (!isGrounded && disableAirAttack)
        {
            return false;
        }

        PlayerController playerController = PlayerController.Instance;

        if (!playerController.CanSlice)
        {
            return false;
        }

        if (enableDebug == true && !isGrounded)
        {
            Debug.Log("Check Have air enemy");
        }

        PlayerController player = PlayerController.Instance;
        // Jump uses the current spline and Left and Right use the neighbouring lane splines; Down
        // or any other input gives null, so there is no target.
        CurvySpline curSpline = GetTargetCurvySpline(player.locomotion, direction);

        if (curSpline == null)
        {
            return false;
        }

        // Targets on the spline following the chosen one are also considered, but only when the
        // chosen spline has none.
        CurvySpline nextSpline = CurvySplineHelper.GetNextSpline(curSpline);

        if (isGrounded)
        {
            // The grounded flag alone chooses the list, so air attacks consider only targets from
            // the air sensor.
            ClassifyAttackTargets(validTargetsList, curSpline, nextSpline);
        }
        else
        {
            ClassifyAttackTargets(validFlyingTargetsList, curSpline, nextSpline);
        }

        // If both sorted lists are empty the previous lock is kept unchanged and false is
        // returned.
        return FindClosestIndicator(player.locomotion);
    }

    /// <summary>
    /// Scales a clip of length 1 to last realDuration: 0.5 gives speed 2, 2 gives 0.5, and 0 falls
    /// back to 1 to avoid dividing by zero.
    /// </summary>
    public void InitAirPreAttackAnimationSpeed(float realDuration, out float speed)
    {
        float oriDuration = 1f;
        if (realDuration == 0 || oriDuration == 0)
        {
            speed = 1;
        }
        else
        {
            speed = oriDuration / realDuration;
        }
    }

    /// <summary>
    /// Same scaling for the slice clip: realDuration 0.25 gives speed 4, and 0 gives 1.
    /// </summary>
    public void InitSlicePreAttackAnimationSpeed(float realDuration, out float speed)
    {
        float oriDuration = 1f;
        if (realDuration == 0 || oriDuration == 0)
        {
            speed = 1;
        }
        else
        {
            speed = oriDuration / realDuration;
        }
    }

    /// <summary>
    /// Call after a target has been locked, since the locked indicator's target is read directly
    /// here.
    /// </summary>
    public void InitSliceAttackTimer(out float duration, out float attackAnimationTime, out Indicator attackTarget, InputDirectionType inputType)
    {
        PlayerController playerController = PlayerController.Instance;
        Indicator indicator = currentLockedIndicator;
        // The move time is clamped to 0 to 2 seconds, so a target behind the player gives 0 and a
        // far target takes at most 2.
        float time = CaculateMoveDuration();

        // 強制修正, 當Target太遠時會Move一段必須要有, 不然會卡在那
        time = Mathf.Clamp(time, 0, 2);

        attackTarget = indicator;

        // Distance measured along the splines between the target and the player; only enemies
        // within perfectDistance get the perfect flag.
        float distance = CurvySplineHelper.DistanceBetweenTarget(indicator.slicableTarget.Locomotion, playerController.locomotion);
        // Support for perfect attack
        if (indicator.enemy != null && distance < perfectDistance)
        {
            playerController.perfectAttackController.SetPerfectAttack();
        }

        // 播放動畫時間
        attackAnimationTime = Mathf.Clamp(time - playerController.sliceConfig.sliceAttackDuration, 0.1f, time);
        // The total duration is never shorter than the slice duration: time 0.3 with slice
        // duration 0.5 gives 0.5, and time 1.5 gives 1.5.
        if (time < playerController.sliceConfig.sliceAttackDuration)
        {
            duration = playerController.sliceConfig.sliceAttackDuration;
        }
        else
        {
            duration = time;
        }
    }

    #endregion

    /// <summary>
    /// Requires a locked indicator. It builds the damage from the template, hits the locked target,
    /// then hits nearby damageables, and finally removes the target from its list and clears the
    /// lock.
    /// </summary>
    public void OnDamageTarget(Vector3 lockTargetPosition, InputDirectionType type)
    {
        DamageArgs clone = args.Clone();
        PerfectAttackController perfectAttack = PlayerController.Instance.perfectAttackController;

        // A flying target always takes the air attack type; on the ground Left and Right choose
        // the slice side, and any other input keeps the template's type.
        if (currentLockedIndicator.isFlyingEnemy)
        {
            clone.attackType = GenericAttackType.PlayerAirAttack;
        }
        else
        {
            if (type == InputDirectionType.Left)
            {
                clone.attackType = GenericAttackType.LeftSliceAttack;
            }
            else if (type == InputDirectionType.Right)
            {
                clone.attackType = GenericAttackType.RightSliceAttack;
            }
            else if (type == InputDirectionType.Down)
            {
            }
        }

        // The hit is perfect when the perfect attack controller reports it or the indicator
        // requires it.
        if (perfectAttack.PerfectAttackCheck() || currentLockedIndicator.mustPerfect)
        {
            clone.additionalEffect = AdditionalEffect.PerfectAttack;
        }
        else
        {
            clone.additionalEffect = AdditionalEffect.None;
        }

        // damagePoint is passed by ref, so the critical check can change the clone's damage before
        // it is applied.
        bool isCriticalDamage = GameDataSourceModel.CheckCriticalDamage(ref clone.damagePoint, false);

        bool result = false;

        // A target that has become invalid ends the call here, and the lock and list entry stay in
        // place.
        if (currentLockedIndicator.slicableTarget == null || currentLockedIndicator.slicableTarget.IsValidTarget == false)
        {
            return;
        }

        result = currentLockedIndicator.damageable.Damage(clone);

        if (result)
        {
            // A target that is not an enemy counts as not dead when the perfect attack result is
            // applied.
            bool isTargetDead = currentLockedIndicator.enemy == null ? false : currentLockedIndicator.enemy.IsDead;
            perfectAttack.ApplyPerfectAttack(clone.additionalEffect == AdditionalEffect.PerfectAttack, isTargetDead);

            // AttackHit Effect Binding
            if (OnDamageEvent != null)
                OnDamageEvent(currentLockedIndicator.obj);
        }

        ignoreEnemyDamage = false;

        // The area hit runs only for enemy targets; each hit uses no additional effect, so the
        // perfect effect applies only to the locked target.
        if (currentLockedIndicator.enemy != null)
        {
            // 這邊造成2次傷害
            Collider[] objectsHit = Physics.OverlapSphere(
                currentLockedIndicator.slicableTarget.CurrentPosition, attackBoxSize);
            foreach (var item in objectsHit)
            {
                IDamageable damageable = item.GetComponent<IDamageable>();
                if (damageable != null)
                {
                    clone.additionalEffect = AdditionalEffect.None;
                    damageable.Damage(clone);

                    // AttackHit Effect Binding
                    if (OnDamageEvent != null)
                        OnDamageEvent(item.attachedRigidbody ? item.attachedRigidbody.gameObject : item.gameObject);
                }
            }

            // The death check comes after the area hit, which may also have damaged this enemy.
            if (currentLockedIndicator.enemy.IsDead)
            {
                currentLockedIndicator.slicableTarget.UpdateSliceDeadTask();
            }
        }

        // 最後移除已該Indicator
        if (validTargetsList.Contains(currentLockedIndicator))
        {
            // The entry is removed right away instead of waiting for Update, so the next attack
            // must lock a fresh target.
            validTargetsList.Remove(currentLockedIndicator);
        }
        else if (validFlyingTargetsList.Contains(currentLockedIndicator))
        {
            validFlyingTargetsList.Remove(currentLockedIndicator);
        }

        currentLockedIndicator = null;
    }

    #region Target Sensor

    /// <summary>
    /// Removes the first air entry whose target matches the exiting collider; a collider without a
    /// matching entry changes nothing.
    /// </summary>
    private void OnAirTargetExit(Collider other)
    {
        if (enableDebug)
        {
            Debug.Log("Air Target Exit Zone " + other.name);
        }

        ISlicableTarget slice = other.GetComponent<ISlicableTarget>();

        for (int i = 0; i < validFlyingTargetsList.Count; i++)
        {
            Indicator indicator = validFlyingTargetsList[i];
            if (indicator.slicableTarget == slice)
            {
                pendingIndicator = indicator;
                break;
            }
        }

        validFlyingTargetsList.Remove(pendingIndicator);
        pendingIndicator = null;
    }

    /// <summary>
    /// Same as the air exit handler, but for the ground list; only the first matching entry is
    /// removed.
    /// </summary>
    private void OnTargetExit(Collider other)
    {
        if (enableDebug)
        {
            Debug.Log("Air Target Exit Zone " + other.name);
        }

        ISlicableTarget slice = other.GetComponent<ISlicableTarget>();

        for (int i = 0; i < validTargetsList.Count; i++)
        {
            Indicator indicator = validTargetsList[i];
            if (indicator.slicableTarget == slice)
            {
                pendingIndicator = indicator;
                break;
            }
        }

        validTargetsList.Remove(pendingIndicator);
        pendingIndicator = null;
    }

    /// <summary>
    /// Adds a ground entry for a valid slicable target that is not moving at the moment it enters;
    /// anything else is ignored. Duplicates are not checked.
    /// </summary>
    private void OnTargetInSight(Collider other)
    {
        if (enableDebug)
        {
            Debug.Log("Target In Sight " + other.name);
        }

        // 效能問題, 不要宣告新的物件
        ISlicableTarget slice = other.GetComponent<ISlicableTarget>();

        if (slice == null || slice.IsValidTarget == false)
        {
            return;
        }

        IEnemy enemy = other.GetComponent<IEnemy>();

        IMoveable moveable = null;
        if (slice is IMoveable)
        {
            moveable = slice as IMoveable;
            if (moveable.IsMoving)
            {
                return;
            }
        }

        IDamageable damageable = other.GetComponent<IDamageable>();

        // Ground entries are never flagged as flying or as needing a perfect hit.
        Indicator newIndicator = new Indicator
        {
            obj = other.gameObject,
            slicableTarget = slice,
            damageable = damageable,
            moveable = moveable,
            isFlyingEnemy = false,
            enemy = enemy,
            mustPerfect = false
        };

        // Tutorial Action Bind
        if (tutorialTarget != null
            && tutorialTarget.markAsForward == false
            && tutorialTarget.slicableTarget == newIndicator.slicableTarget)
        {
            // A non-forward tutorial target counts as reachable once the ground sensor sees it.
            if (OnNormalAttackAvailable != null)
                OnNormalAttackAvailable();
        }

        validTargetsList.Add(newIndicator);
    }

    /// <summary>
    /// Like OnTargetInSight, but the entry is flagged as flying, and an AttackEnemy target is also
    /// marked as a jump enemy.
    /// </summary>
    private void OnAirTargetInSight(Collider other)
    {
        if (enableDebug)
        {
            Debug.Log("Air Target In Sight " + other.name);
        }

        // 效能問題, 不要宣告新的物件
        ISlicableTarget slice = other.GetComponent<ISlicableTarget>();

        if (slice == null || slice.IsValidTarget == false)
        {
            return;
        }

        IMoveable moveable = null;
        if (slice is IMoveable)
        {
            moveable = slice as IMoveable;
            if (moveable.IsMoving)
            {
                return;
            }
        }

        IDamageable damageable = other.GetComponent<IDamageable>();

        Indicator newIndicator = new Indicator
        {
            obj = other.gameObject,
            slicableTarget = slice,
            damageable = damageable,
            moveable = moveable,
            isFlyingEnemy = true,
            enemy = other.GetComponent<IEnemy>(),
            markedAsJumpEnemy = slice is AttackEnemy,
            mustPerfect = false
        };

        // Tutorial Action Bind
        if (tutorialTarget != null
            && tutorialTarget.markAsForward == false
            && tutorialTarget.slicableTarget == newIndicator.slicableTarget)
        {
            if (OnNormalAttackAvailable != null)
                OnNormalAttackAvailable();
        }

        // Air entries go only to the flying list, which is checked only when the player is not
        // grounded.
        validFlyingTargetsList.Add(newIndicator);
    }

    /// <summary>
    /// Builds an indicator for a tutorial target, works out which input reaches it, and locks it
    /// right away. Flying is taken from the collider tag here, not from which sensor saw it.
    /// </summary>
    private void OnTutorialTargetInSight(Collider other)
    {
        if (enableDebug)
        {
            Debug.Log("Tutorial Target In Sight " + other.name);
        }

        // 效能問題, 不要宣告新的物件
        ISlicableTarget slice = other.GetComponent<ISlicableTarget>();

        if (slice == null || slice.IsValidTarget == false)
        {
            return;
        }

        IMoveable moveable = null;
        if (slice is IMoveable)
        {
            moveable = slice as IMoveable;
            if (moveable.IsMoving)
            {
                return;
            }
        }

        IDamageable damageable = other.GetComponent<IDamageable>();
        IEnemy enemy = other.GetComponent<IEnemy>();

        Indicator newIndicator = new Indicator
        {
            obj = other.gameObject,
            slicableTarget = slice,
            damageable = damageable,
            moveable = moveable,
            isFlyingEnemy = other.CompareTag("FlyingEnemy"),
            markedAsJumpEnemy = slice is AttackEnemy,
            enemy = enemy,
            mustPerfect = false
        };

        // Tutorial Action
        InputDirectionType type = InputDirectionType.Left;
        // The player's lane and current spline are compared with the target's spline to choose the
        // prompt direction.
        Lane lane = PlayerController.Instance.locomotion.CurrentLane;
        CurvySpline curSpline = PlayerController.Instance.locomotion.CurrentSpline;
        CurvySpline tutorialSpline = newIndicator.slicableTarget.Locomotion.CurrentSpline;

        newIndicator.markAsForward = false;

        // The checks run in order: left lane, then right, then current, each including the spline
        // that follows it. The `lane.leftSpline &&` test skips the next-spline lookup when there
        // is no left spline. If nothing matches, the prompt stays Left.
        if (tutorialSpline == lane.leftSpline || (lane.leftSpline && tutorialSpline == CurvySplineHelper.GetNextSpline(lane.leftSpline)))
        {
            // nothing
        }
        else if (tutorialSpline == lane.rightSpline || (lane.rightSpline && tutorialSpline == CurvySplineHelper.GetNextSpline(lane.rightSpline)))
        {
            type = InputDirectionType.Right;
        }
        else if (tutorialSpline == curSpline || tutorialSpline == CurvySplineHelper.GetNextSpline(curSpline))
        {
            // Only targets ahead on the player's own path are marked forward; UpdateRollTarget
            // reports those instead of the sensors.
            type = InputDirectionType.Down;
            newIndicator.markAsForward = true;
        }

        if (newIndicator.isFlyingEnemy)
        {
            // A flying target overrides any lane result with Jump.
            type = InputDirectionType.Jump;
        }

        tutorialTarget = newIndicator;

        // Locking here lets the tutorial attack go ahead without CheckHasTargetToAttack choosing a
        // target.
        currentLockedIndicator = newIndicator;

        // Trigger the event
        if (OnIndicatorInSight != null)
        {
            OnIndicatorInSight(newIndicator, type);
        }
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Returns null when the player has no lane. Only Jump, Left and Right map to a spline.
    /// </summary>
    private CurvySpline GetTargetCurvySpline(LaneLocomotion locomotion, InputDirectionType direction)
    {
        if (locomotion.CurrentLane == null)
        {
            return null;
        }

        switch (direction)
        {
            case InputDirectionType.Jump:
                return locomotion.CurrentSpline;
            case InputDirectionType.Left:
                return locomotion.CurrentLane.leftSpline;
            case InputDirectionType.Right:
                return locomotion.CurrentLane.rightSpline;
            default:
                return null;
        }
    }

    /// <summary>
    /// Puts valid targets on the current or next spline into the two scratch lists; targets on any
    /// other spline, or failing CheckTargetValid, are dropped.
    /// </summary>
    private void ClassifyAttackTargets(IEnumerable<Indicator> targetList, CurvySpline currentSpline, CurvySpline nextSpline)
    {
        currentSplineTargets.Clear();
        nextSplineTargets.Clear();

        foreach (Indicator indicator in targetList)
        {
            if (indicator.CheckTargetValid() == false)
            {
                continue;
            }

            if (indicator.slicableTarget.Locomotion.CurrentSpline == currentSpline)
            {
                currentSplineTargets.Add(indicator);
            }
            else if (indicator.slicableTarget.Locomotion.CurrentSpline == nextSpline)
            {
                nextSplineTargets.Add(indicator);
            }
        }
    }

    /// <summary>
    /// 根據分類後的List尋找最先到達的Indicator
    /// </summary>
    /// <returns></returns>
    private bool FindClosestIndicator(LaneLocomotion locomotion)
    {
        // A target is picked only if its CurrentTF is below 1.0, and ties keep the earlier entry.
        // For example, TFs 0.7, 0.4 and 1.0 lock the 0.4 target.
        const float MAX_TF = 1.0f;
        float minTF = MAX_TF;
        int index = -1;

        if (currentSplineTargets.Count > 0)
        {
            for (int i = 0; i < currentSplineTargets.Count; i++)
            {
                Indicator indicator = currentSplineTargets[i];
                LaneLocomotion item = indicator.slicableTarget.Locomotion;

                if (item.CurrentTF < minTF)
                {
                    index = i;
                    minTF = item.CurrentTF;
                }
                else
                {
                    continue;
                }
            }

            // If every current-spline target has TF 1.0 or more, the lock becomes null and the
            // next-spline list is not tried.
            currentLockedIndicator = index == -1 ? null : currentSplineTargets[index];
        }
        else if (nextSplineTargets.Count > 0)
        {
            for (int i = 0; i < nextSplineTargets.Count; i++)
            {
                Indicator indicator = nextSplineTargets[i];
                LaneLocomotion item = indicator.slicableTarget.Locomotion;

                if (item.CurrentTF < minTF)
                {
                    index = i;
                    minTF = item.CurrentTF;
                }
                else
                {
                    continue;
                }
            }

            currentLockedIndicator = index == -1 ? null : nextSplineTargets[index];
        }
        else
        {
            return false;
        }

        if (enableDebug && currentLockedIndicator == null)
        {
            Debug.Log("Locked Target Fail");
        }

        // True only when a target was chosen and locked.
        return index != -1;
    }

    #endregion
}
