/*
 * Deals damage through a trigger collider. When a collider tagged with one of targetTags enters,
 * it sends a copy of damage to that target, marking it as a perfect attack when
 * PerfectAttackController allows. It fires DamageEvent on a hit and reports enemy kills back to
 * the controller. A single countdown timer is decremented every frame and reset on each accepted
 * hit, and it blocks further hits on any target for damageValidSpan seconds.
 */
using UnityEngine;
using System;

/// <summary>
/// 连续攻击碰撞箱
/// </summary>
public class ContinousAttackBox : MonoBehaviour
{
    /// <summary>
    /// 目标标签数组
    /// </summary>
    [Tag]
    public string[] targetTags;
    /// <summary>
    /// 伤害数值
    /// </summary>
    public DamageArgs damage;
    /// <summary>
    /// 显示碰撞箱
    /// </summary>
    public bool showGizmos;
    /// <summary>
    /// 伤害生效间隔
    /// </summary>
    public float damageValidSpan;
    /// <summary>
    /// 触发调试语句
    /// </summary>
    public bool enableDebug;

    /// <summary>
    /// 伤害事件
    /// </summary>
    public Action<GameObject> DamageEvent;

    /// <summary>
    /// 完美攻击判定
    /// </summary>
    internal PerfectAttackController perfectAttackCheck;

    /// <summary>
    /// 碰撞体
    /// </summary>
    new Collider collider;

    /// <summary>
    /// 伤害计时
    /// </summary>
    float timer;

    void Awake()
    {
        collider = GetComponent<Collider>();
    }

    void Update()
    {
        timer -= Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (enableDebug)
        {
            Debug.Log("AttackBox collide with " + other.name, other.gameObject);
        }

        // The timer is shared by all targets: with damageValidSpan 0.5, any other target entering
        // within 0.5 s after a hit is ignored. It starts at 0, so the first contact counts. Only
        // entry is checked, so a target that stays inside is not hit again.
        if (timer > 0)
        {
            return;
        }
        if (!Tag.CheckTag(other, targetTags))
        {
            return;
        }

        // 记录本次伤害生效时间
        timer = damageValidSpan;

        // 完美闪避检测
        DamageArgs currentAttack = damage.Clone();
        // The clone keeps the PerfectAttack flag off the shared damage template. Unity's bool test
        // treats a missing or destroyed controller as false.
        bool perfectAttackFlag = perfectAttackCheck && perfectAttackCheck.PerfectAttackCheck();
        if (perfectAttackFlag)
        {
            currentAttack.additionalEffect = AdditionalEffect.PerfectAttack;
        }
        // DamageBox伤害

        bool hit = true;
        // Looking on the attached Rigidbody first lets colliders on child objects route damage to
        // the body's IDamageable.
        IDamageable damageable = other.attachedRigidbody ? other.attachedRigidbody.GetComponent<IDamageable>() : other.GetComponent<IDamageable>();
        if (damageable == null)
        {
            // On this path hit stays true whether or not any receiver handles the message.
            other.SendMessage("Damage", currentAttack, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            hit = damageable.Damage(currentAttack);
        }

        // 委托事件
        if (hit && DamageEvent != null)
        {
            DamageEvent(other.gameObject);
        }

        if (hit && perfectAttackCheck)
        {
            // 完美闪避结果判定
            if (damageable is IEnemy)
            {
                // IsDead is read after Damage, so a blow that kills the enemy reports killed as
                // true.
                bool killed = (damageable as IEnemy).IsDead;
                perfectAttackCheck.ApplyPerfectAttack(perfectAttackFlag, killed);
            }
        }
    }

    void OnDrawGizmos()
    {
        if (!showGizmos)
        {
            return;
        }

        var col = GetComponent<BoxCollider>();
        if (col != null)
        {
            Gizmos.color = Color.red;
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireCube(col.center, col.size);
        }
    }

    public void SetEnable(bool enable)
    {
        if (enable)
        {
            gameObject.SetActive(true);
            Rigidbody rgd = GetComponent<Rigidbody>();
            // Wakes the Rigidbody on this object so physics simulates it right after reactivation.
            rgd.WakeUp();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
