/*
 * Auto-fires pooled bullets and target-lock missiles at slicable targets reported by a sensor.
 * Sensor enter and exit events keep validTargetList current. Each Update prunes that list, picks
 * the closest reachable target, reports attack state to the owner through IsAttackValid and ticks
 * two timers. Bullets are taken from per-prefab queues in freeBulletContainer or instantiated, and
 * return through RecycleBullet. GetValidTargets serves the same target list to TargetLockSkill
 * patterns.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AttackController : MonoBehaviour, IBulletContainer {

    public SensorController targetSensor;

    public GameObject bulletPrefab;

    public Transform[] shootPoints;

    public PlayerController owner;

    public float attackFrequency;

    public Transform freeNode;

    public float velocity = 10;

    public DamageArgs damage, mechaDamage;

    public float attackAnimationDuration;

    /// <summary>
    /// Targets must be farther ahead than this on z to be chosen for missiles and lock-on skills.
    /// It does not filter normal bullets.
    /// </summary>
    public float minDistance = 20;

    public GameObject targetLockPrefab;

    public float targetLockFrequency = 3;

    public float targetLockVelocity = 30;

    /// <summary>
    /// Switches Attack to three-bullet volleys and changes the target filtering in
    /// GetClosestTarget.
    /// </summary>
    public bool enableMultipleBukllet;
    /// <summary>
    /// With useOffsetZ set, volley aim points sit this far ahead of the owner on z instead of at
    /// the target's z.
    /// </summary>
    public float vituralTargetOffsetZ;

    public bool useOffsetZ;

    private Timer missileTimer;

    private Timer timer;

    /// <summary>
    /// Idle instances, keyed by the prefab they came from. A recycled object must be returned with
    /// that same prefab to be reused for it.
    /// </summary>
    private Dictionary<GameObject, Queue<GameObject>> freeBulletContainer;

    [System.Serializable]
    public class BulletIndicator {
        public GameObject obj;
        public ISlicableTarget slicableTarget;
    }

    private List<BulletIndicator> validTargetList;

    /// <summary>
    /// Scratch list shared by TargetExit, CheckHasValidTarget and TargetLockAttack. Each of them
    /// clears it when done, so entries do not carry over between them.
    /// </summary>
    private List<BulletIndicator> pendingList;

    private bool isAttackValid;

    /// <summary>
    /// Alternates between shootPoints[0] and shootPoints[1] on each shot or missile, so at least
    /// two shoot points are needed.
    /// </summary>
    private bool isLeftShootPoint;

    internal bool isMechaState;

    public bool IsAttackValid {
        get {
            return isAttackValid;
        }
        set {
            // The owner is notified only when the value changes, not every frame.
            if (isAttackValid == value) {
                return;
            }

            isAttackValid = value;
            owner.Attack(isAttackValid);
        }
    }

    void Start() {
        timer = new Timer(attackFrequency, false);
        missileTimer = new Timer(targetLockFrequency, false);

        freeBulletContainer = new Dictionary<GameObject, Queue<GameObject>>();
        validTargetList = new List<BulletIndicator>();
        pendingList = new List<BulletIndicator>();

        // Apart from the pruning in CheckHasValidTarget, these subscriptions are the only way
        // targets enter or leave validTargetList.
        targetSensor.TriggerEnter += TargetEnter;
        targetSensor.TriggerExit += TargetExit;
    }

    private void TargetExit(Collider other) {
        for (var i = 0; i < validTargetList.Count; i++) {
            var tIndicator = validTargetList[i];
            // Matches on the Rigidbody's object, as TargetEnter does. It removes every indicator
            // for that object, since TargetEnter adds one per entering collider without checking
            // for duplicates.
            if (tIndicator.obj == (other.attachedRigidbody ? other.attachedRigidbody.gameObject : other.gameObject)) {
                pendingList.Add(tIndicator);
            }
        }

        // Removal happens after the scan so the list is not changed while it is being iterated.
        for (var i = 0; i < pendingList.Count; i++) {
            validTargetList.Remove(pendingList[i]);
        }
        pendingList.Clear();
    }

    private void TargetEnter(Collider collider) {
        var tObj = collider.attachedRigidbody ? collider.attachedRigidbody.gameObject : collider.gameObject;
        var tSlicableTarget = tObj.GetComponent<ISlicableTarget>();
        if (tSlicableTarget == null) {
            return;
        }

        var tIndicator = new BulletIndicator();
        tIndicator.slicableTarget = tSlicableTarget;
        tIndicator.obj = tObj;
        validTargetList.Add(tIndicator);
    }

    void Update() {
        // Each early exit clears IsAttackValid, so the owner is told to stop attacking as soon as
        // no target qualifies.
        if (!owner.IsValidAttackState) {
            IsAttackValid = false;
            return;
        }

        if (!CheckHasValidTarget()) {
            IsAttackValid = false;
            return;
        }

        var tTarget = GetClosestTarget();
        if (tTarget == null) {
            IsAttackValid = false;
            return;
        }

        IsAttackValid = true;
        timer.Update();
        missileTimer.Update();

        // The missile timer is checked only when a bullet fires. A missile therefore launches
        // together with the first bullet after the lock-on timer has ended.
        if (timer.IsEnd) {
            timer.Reset();
            Attack(tTarget);
            if (missileTimer.IsEnd) {
                missileTimer.Reset();
                TargetLockAttack(tTarget);
            }
        }
    }

    private bool CheckHasValidTarget() {
        for (var i = 0; i < validTargetList.Count; i++) {
            // Drops null entries, destroyed objects (which Unity compares as equal to null) and
            // inactive objects.
            if (validTargetList[i] == null) {
                pendingList.Add(validTargetList[i]);
            }
            else if (validTargetList[i].obj == null) {
                pendingList.Add(validTargetList[i]);
            }
            else if (!validTargetList[i].obj.activeInHierarchy) {
                pendingList.Add(validTargetList[i]);
            }
        }

        for (var i = 0; i < pendingList.Count; i++) {
            validTargetList.Remove(pendingList[i]);
        }
        pendingList.Clear();

        //寻找的目标等于boss时，开启保护状态保护状态提前结束时无法寻找到attack目标
        if (validTargetList.Count == 1 && validTargetList[0].slicableTarget is IBossBattleElement) {
            if (BossBattleController.Instance.targetInvalid) {
                return false;
            }
        }
        return validTargetList.Count > 0;
    }

    private BulletIndicator GetClosestTarget() {
        BulletIndicator tTarget = null;

        // Picks the smallest signed z offset from the owner. For example, offsets 12 and 30 select
        // 12, and a negative offset (behind the owner) wins over any target ahead.
        var tMinDistance = float.MaxValue;
        for (var i = 0; i < validTargetList.Count; i++) {
            var tIndicator = validTargetList[i];
            if (tIndicator.slicableTarget == null) {
                continue;
            }

            if (!tIndicator.slicableTarget.IsValidTarget) {
                continue;
            }

            // In single-bullet mode, a NavagationEnemy must approximately match the owner's x
            // within 0.5, and every other type must be on the owner's spline or the next one. In
            // multi-bullet mode, only an x gap of at most 2.5 counts.
            if (tIndicator.slicableTarget is NavagationEnemy && !enableMultipleBukllet) {
                if (MathUtility.Approximately(tIndicator.slicableTarget.CurrentPosition.x, owner.transform.position.x, 0.5f)) {
                }
                else {
                    continue;
                }
            }
            else {
                if (!enableMultipleBukllet && tIndicator.slicableTarget.Locomotion.CurrentSpline != owner.locomotion.CurrentSpline
                    && tIndicator.slicableTarget.Locomotion.CurrentSpline != CurvySplineHelper.GetNextSpline(owner.locomotion.CurrentSpline)) {
                    continue;
                }

                if (enableMultipleBukllet) {
                    var tTargetPositionX = tIndicator.slicableTarget.CurrentPosition.x;
                    var tAbsDistenceX = Mathf.Abs(tTargetPositionX - owner.transform.position.x);
                    if (tAbsDistenceX > 2.5f) {
                        continue;
                    }
                }
            }

            var tDistance = tIndicator.slicableTarget.CurrentPosition.z - owner.transform.position.z;
            if (tDistance < tMinDistance) {
                tMinDistance = tDistance;
                tTarget = tIndicator;
            }
        }

        return tTarget;
    }

    private void GetSingleTargetList(List<BulletIndicator> targetList) {
        // Since tMinZDistance keeps its initial value, every non-flying valid target more than
        // minDistance ahead is appended.
        var tMinZDistance = float.MaxValue;
        for (var i = 0; i < validTargetList.Count; i++) {
            var tIndicator = validTargetList[i];
            if (tIndicator.slicableTarget == null) {
                continue;
            }

            if (tIndicator.slicableTarget is FlyingEnemy) {
                continue;
            }

            if (!tIndicator.slicableTarget.IsValidTarget) {
                continue;
            }

            var tDistance = tIndicator.slicableTarget.CurrentPosition.z - owner.transform.position.z;
            if (tDistance < tMinZDistance && tDistance > minDistance) {
                targetList.Add(tIndicator);
            }
        }
    }

    private void GetClosestTargets(List<BulletIndicator> targetList) {
        // Sorts targets into three lanes by x: about -2.5, 0 and 2.5, with tolerance 0.001. It
        // keeps the nearest target beyond minDistance in each lane and ignores targets off those
        // lanes.
        BulletIndicator tLeftTarget = null, tMiddleTarget = null, tRightTarget = null;

        var tLeftMinZDistance = float.MaxValue;
        var tMiddleMinZDistance = float.MaxValue;
        var tRightMinZDistance = float.MaxValue;

        for (var i = 0; i < validTargetList.Count; i++) {
            var tIndicator = validTargetList[i];
            if (tIndicator.slicableTarget == null) {
                continue;
            }

            if (tIndicator.slicableTarget is FlyingEnemy) {
                continue;
            }

            if (!tIndicator.slicableTarget.IsValidTarget) {
                continue;
            }

            var tDistance = tIndicator.slicableTarget.CurrentPosition.z - owner.transform.position.z;

            if (MathUtility.Approximately(tIndicator.slicableTarget.CurrentPosition.x, 0.0f, 0.001f)) {
                if (tDistance < tMiddleMinZDistance && tDistance > minDistance) {
                    tMiddleMinZDistance = tDistance;
                    tMiddleTarget = tIndicator;
                }
            }
            else if (MathUtility.Approximately(tIndicator.slicableTarget.CurrentPosition.x, -2.5f, 0.001f)) {
                if (tDistance < tLeftMinZDistance && tDistance > minDistance) {
                    tLeftMinZDistance = tDistance;
                    tLeftTarget = tIndicator;
                }
            }
            else if (MathUtility.Approximately(tIndicator.slicableTarget.CurrentPosition.x, 2.5f, 0.001f)) {
                if (tDistance < tRightMinZDistance && tDistance > minDistance) {
                    tRightMinZDistance = tDistance;
                    tRightTarget = tIndicator;
                }
            }
        }
        // When any lane has a target, all three slots are appended in left, middle, right order,
        // with null for empty lanes. Callers must skip the nulls.
        if (tLeftTarget == null && tRightTarget == null && tMiddleTarget == null) {
            return;
        }

        targetList.Add(tLeftTarget);
        targetList.Add(tMiddleTarget);
        targetList.Add(tRightTarget);
    }

    [ContextMenu("Attack")]
    private void Attack(BulletIndicator target) {
        Transform tShootPoint = null;
        if (GameAudioManager.GetInstance()) {
            GameAudioManager.GetInstance().PlayMultipleAudio(AudioName.Attack, this);
        }
        //利用多子弹的位置选定，发射同一个目标
        if (enableMultipleBukllet) {
            // One shoot point fires the whole volley, then the side flips for the next shot.
            if (isLeftShootPoint) {
                tShootPoint = shootPoints[0];
            }
            else {
                tShootPoint = shootPoints[1];
            }
            AttackMultipleBullet(target,tShootPoint, isLeftShootPoint);
            isLeftShootPoint = !isLeftShootPoint;
            return;
        }

        GameObject tInstance = null;
        // Reuses a queued instance of this prefab when one is available, otherwise creates a new
        // one.
        if (freeBulletContainer.ContainsKey(bulletPrefab) && freeBulletContainer[bulletPrefab].Count > 0) {
            tInstance = freeBulletContainer[bulletPrefab].Dequeue();
        }
        else {
            tInstance = Instantiate(bulletPrefab);
        }

        if (isLeftShootPoint) {
            tShootPoint = shootPoints[0];
        }
        else {
            tShootPoint = shootPoints[1];
        }
        isLeftShootPoint = !isLeftShootPoint;
        tInstance.SetActive(true);
        // Detaches the instance from freeNode, where RecycleBullet parks idle instances, before
        // placing it at the shoot point.
        tInstance.transform.SetParent(null);
        tInstance.transform.position = tShootPoint.position;
        var tBullet = tInstance.GetComponent<Bullet>();
        tBullet.InitBullet(bulletPrefab, velocity, this, target);
        // Damage comes from mechaDamage while isMechaState is set, and from damage otherwise, with
        // Clone called once per bullet.
        if (isMechaState) {
            tBullet.damageArgs = mechaDamage.Clone();
        }
        else {
            tBullet.damageArgs = damage.Clone();
        }

        tBullet.PlayFx(isLeftShootPoint);
    }

    private void AttackMultipleBullet(BulletIndicator target,Transform shootPoint, bool isLeftShootPoint) {
        // Aim z is either a fixed offset ahead of the owner or the target's current z. x is fixed
        // relative to the owner and y follows the target. InitBullet receives no target; each
        // bullet gets a virtual point instead.
        var tOffsetZ = useOffsetZ ? owner.transform.position.z + vituralTargetOffsetZ : target.slicableTarget.CurrentPosition.z;
        for (var i = 0; i < 3; i++) {
            GameObject tInstance = null;
            if (freeBulletContainer.ContainsKey(bulletPrefab) && freeBulletContainer[bulletPrefab].Count > 0) {
                tInstance = freeBulletContainer[bulletPrefab].Dequeue();
            }
            else {
                tInstance = Instantiate(bulletPrefab);
            }
            tInstance.SetActive(true);
            tInstance.transform.SetParent(null);
            tInstance.transform.position = shootPoint.position;
            var tBullet = tInstance.GetComponent<Bullet>();
            tBullet.InitBullet(bulletPrefab, velocity, this, null);
            if (isMechaState) {
                tBullet.damageArgs = mechaDamage.Clone();
            }
            else {
                tBullet.damageArgs = damage.Clone();
            }
            tBullet.PlayFx(isLeftShootPoint);

            if (i == 0) {
                // Example: an owner at x 1 gives aim points at x -1.5, 3.5 and 1 for bullets 0, 1
                // and 2.
                Vector3 leftPos = new Vector3(this.owner.transform.position.x - 2.5f, target.slicableTarget.CurrentPosition.y, tOffsetZ);
                tBullet.SetVirtualTarget(leftPos);
            }
            else if(i == 1){
                Vector3 rightPos = new Vector3(this.owner.transform.position.x + 2.5f, target.slicableTarget.CurrentPosition.y, tOffsetZ);
                tBullet.SetVirtualTarget(rightPos);
            }
            else {
                Vector3 middlePos = new Vector3(this.owner.transform.position.x, target.slicableTarget.CurrentPosition.y, tOffsetZ);
                tBullet.SetVirtualTarget(middlePos);
            }
        }
    }

    private void TargetLockAttack(BulletIndicator target) {
        if (targetLockPrefab == null) {
            return;
        }
        // Cleared first because pendingList is shared scratch space.
        pendingList.Clear();

        GetClosestTargets(pendingList);
        // The road value advances only for missiles actually launched. So if the left lane is
        // empty, the middle target gets Road.Left.
        TargetLockSkill.Road tTargetRoad = TargetLockSkill.Road.Left;
        foreach (var tIndicator in pendingList) {
            if (tIndicator == null) {
                continue;
            }

            GameObject tInstance = null;
            if (freeBulletContainer.ContainsKey(targetLockPrefab) && freeBulletContainer[targetLockPrefab].Count > 0) {
                tInstance = freeBulletContainer[targetLockPrefab].Dequeue();
            }
            else {
                tInstance = Instantiate(targetLockPrefab);
            }

            Transform tShootPoint = null;

            if (isLeftShootPoint) {
                tShootPoint = shootPoints[0];
            }
            else {
                tShootPoint = shootPoints[1];
            }
            isLeftShootPoint = !isLeftShootPoint;

            tInstance.SetActive(true);
            tInstance.transform.SetParent(null);
            tInstance.transform.position = tShootPoint.position;
            var tMissile = tInstance.GetComponent<TargetLockMissile>();
            tMissile.Init(targetLockPrefab, targetLockVelocity, this, tIndicator, tTargetRoad);
            if (isMechaState) {
                tMissile.damageArgs = mechaDamage.Clone();
            }
            else {
                tMissile.damageArgs = damage.Clone();
            }
            tTargetRoad += 1;
        }
        pendingList.Clear();
    }


    public void RegisterBossEnemy(GameObject enemy) {

    }

    public void ForceRefreshAttack() {
        // While boost moving, this only clears IsAttackValid and leaves the timer alone.
        if (owner.IsBoostMoving) {
            IsAttackValid = false;
            return;
        }

        timer.Update(attackFrequency);
    }

    public void RecycleBullet(GameObject instance, GameObject prefab) {
        instance.SetActive(false);
        // Parented under freeNode without keeping its world position, then zeroed locally, so idle
        // instances sit at freeNode.
        instance.transform.SetParent(freeNode, false);
        instance.transform.localPosition = Vector3.zero;

        // The queue for a prefab is created on its first recycle.
        if (freeBulletContainer.ContainsKey(prefab)) {
            freeBulletContainer[prefab].Enqueue(instance);
        }
        else {
            var tQueue = new Queue<GameObject>();
            tQueue.Enqueue(instance);
            freeBulletContainer.Add(prefab, tQueue);
        }
    }

    public void GetValidTargets(List<BulletIndicator> targetList, TargetLockSkill.AttackPattern attackPattern) {
        if (targetList == null) {
            Debug.LogError("Container equals null");
            return;
        }

        switch (attackPattern) {
            case TargetLockSkill.AttackPattern.DownSingleTarget:
            case TargetLockSkill.AttackPattern.Locked:
            case TargetLockSkill.AttackPattern.ForwardSingleTarget:
                // Candidates are appended to whatever targetList already holds. One entry is then
                // drawn at random (the int form of Random.Range excludes the upper bound), and the
                // list is reduced to that entry. With no candidates and an empty input list, the
                // list stays empty.
                GetSingleTargetList(targetList);
                if (targetList.Count == 0) {
                    return;
                }
                var randIndex = Random.Range(0, targetList.Count);
                var tTargetIndicator = targetList[randIndex];
                targetList.Clear();
                targetList.Add(tTargetIndicator);
                break;
            case TargetLockSkill.AttackPattern.MultipleTarget:
            case TargetLockSkill.AttackPattern.MultipleTargetTop:
            case TargetLockSkill.AttackPattern.MultipleTargetLocked:
                // Yields either nothing or three slots that may include nulls.
                GetClosestTargets(targetList);
                break;
            default:
                break;
        }
    }
}
