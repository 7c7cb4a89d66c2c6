/*
 * Deals damage when a trigger collider carrying one of targetTags enters this box, optionally only
 * once per enable. The damage goes to an IDamageable found on the hit Rigidbody or collider, or is
 * sent as a Damage message otherwise. A perfect-attack check can mark the hit and then report its
 * outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackBox : MonoBehaviour {

    [Tag]
    public string[] targetTags;

    public DamageArgs damage;

    public bool effectOnce;

    public bool showGizmos;
    public bool enableDebug;
    internal bool enableTargetCheck;

    private Collider collider;

    private bool hasAttacked;

    private List<IDamageable> enemyCheckList;

    internal PerfectAttackController perfectAttackCheck;

    public Action<GameObject> DamageEvent;

    public List<IDamageable> EnemyCheckList {
        get {
            if (enemyCheckList == null) {
                enemyCheckList = new List<IDamageable>();
            }

            return enemyCheckList;
        }
    }

    private void Awake() {
        collider = GetComponent<Collider>();
    }

    /// <summary>
    /// Re-arms effectOnce each time the object is activated, including through SetEnable(true).
    /// </summary>
    void OnEnable() {
        hasAttacked = false;
    }

    private void OnTriggerEnter(Collider other) {
        if (effectOnce && hasAttacked) {
            return;
        }

        if (enableDebug) {
            Debug.Log("AttackBox collide with " + other.name, other.gameObject);
        }

        if (!Tag.CheckTag(other, targetTags)) {
            return;
        }

        IDamageable tIDamageable;
        // Looking on the attached Rigidbody first lets a hit on any child collider reach the
        // component on the Rigidbody's object.
        if (other.attachedRigidbody) {
            tIDamageable = other.attachedRigidbody.GetComponent<IDamageable>();
        }
        else {
            tIDamageable = other.GetComponent<IDamageable>();
        }
        // Targets already in EnemyCheckList are skipped without setting hasAttacked. The backing
        // field is read so that the list is not created here.
        if (enableTargetCheck && enemyCheckList != null && enemyCheckList.Contains(tIDamageable)) {
            return;
        }

        var tDamage = damage.Clone();
        var tIsPerfect = perfectAttackCheck && perfectAttackCheck.PerfectAttackCheck();
        if (tIsPerfect) {
            tDamage.additionalEffect = AdditionalEffect.PerfectAttack;
        }
        var tApplied = true;
        // Without an IDamageable the message needs no receiver, and tApplied stays true.
        if (tIDamageable == null) {
            other.SendMessage("Damage", tDamage, SendMessageOptions.DontRequireReceiver);
        }
        else {
            tApplied = tIDamageable.Damage(tDamage);
        }

        if (DamageEvent != null) {
            DamageEvent(other.gameObject);
        }
        // Perfect-attack results are reported only for IEnemy targets, along with whether that
        // enemy is now dead.
        if (tApplied && perfectAttackCheck) {
            var tIsTargetDead = tIDamageable == null;
            bool tIsEnemyDead;
            if (tIDamageable is IEnemy) {
                tIsEnemyDead = (tIDamageable as IEnemy).IsDead;
                perfectAttackCheck.ApplyPerfectAttack(tIsPerfect, tIsEnemyDead);
            }
            else {
                tIsEnemyDead = false;
            }
        }

        hasAttacked = true;
    }

    private void OnDrawGizmos() {
        if (!showGizmos)
            return;

        var tBoxCollider = GetComponent<BoxCollider>();
        if (tBoxCollider != null) {
            Gizmos.color = Color.red;
            // Drawing in local space makes center and size line up with the collider's own
            // transform.
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireCube(tBoxCollider.center, tBoxCollider.size);
        }
    }

    public void SetEnable(bool enable) {
        if (enable) {
            gameObject.SetActive(true);
            var tAttackBoxRigidbody = GetComponent<Rigidbody>();
            tAttackBoxRigidbody.WakeUp();
        }
        else {
            gameObject.SetActive(false);
        }
    }

}
