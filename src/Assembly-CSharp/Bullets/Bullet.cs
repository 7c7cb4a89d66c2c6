/*
 * Flies a projectile forward with acceleration, optionally homing on the target held in a
 * BulletIndicator, and rolls it about its own axis. On a trigger with a target tag it damages that
 * target, or everything within explosionRadius, with optional impact fx and camera shake; ground
 * contact can also end it. Kill and the delayed DelayKill both hand the object back to its
 * IBulletContainer along with its prefab, or destroy it when there is no owner. An InitBullet
 * overload resets the hit, kill and ground flags before each flight.
 */
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour, IDynamicGroupElement
{
    public bool killByGround;

    public float delayKillTime;

    public float maxShootDistance = 50f;

    public float velocity;

    public float acceleration;

    public float groundYAxisMin = -0.5f;

    public float explosionRadius;

    [Tag]
    public string[] targetTags;

    public LayerMask targetMask;

    public bool enableExplosion;

    public DamageArgs damageArgs;

    public ParticleSystem[] fxs;

    public float rotateSpeed;

    public bool ignoreMove;

    public GameObject bombFx;

    public bool enableCameraShake;

    /// <summary>
    /// Set on every Ground contact while killByGround is on, even if the bullet keeps flying.
    /// Update then pins the bullet at groundYAxisMin once it sinks to that height.
    /// </summary>
    internal bool touchGround;

    public bool fxOnlyApplyGrounded;

    public string fxLayerMask;

    private AttackController.BulletIndicator indicator;

    private IBulletContainer owner;

    /// <summary>
    /// Remaining range. It starts at maxShootDistance and drops by the distance moved each frame;
    /// the bullet is killed once it goes below zero.
    /// </summary>
    private float distance;

    private bool enableDown;

    private bool vituralTarget;

    private GameObject prefab;

    private bool damagedTarget;

    private bool markKilled;

    private bool isLeftBullet;

    private void Update()
    {
        if (ignoreMove)
        {
            return;
        }
        // A landed bullet stays clamped at groundYAxisMin and skips movement, homing, roll and the
        // range countdown.
        if (touchGround && base.transform.position.y <= groundYAxisMin)
        {
            Vector3 position = base.transform.position;
            position.y = groundYAxisMin;
            base.transform.position = position;
            return;
        }
        float num = velocity * Time.deltaTime;
        Vector3 b = num * base.transform.forward;
        base.transform.position += b;
        velocity += acceleration * Time.deltaTime;
        distance -= num;
        // Homing sets forward straight at the target's current position each frame. Without
        // enableDown the direction's y is clamped to non-negative, so the bullet never turns
        // downward. A direction behind the bullet (negative dot with forward) is ignored, so it
        // does not turn back after passing the target.
        if (!vituralTarget && indicator != null && indicator.slicableTarget != null && indicator.slicableTarget.IsValidTarget)
        {
            Vector3 vector = (indicator.slicableTarget.CurrentPosition - base.transform.position).normalized;
            if (!enableDown)
            {
                vector = new Vector3(vector.x, Mathf.Clamp(vector.y, 0f, float.MaxValue), vector.z);
            }
            if (!(Vector3.Dot(base.transform.forward, vector) < 0f))
            {
                base.transform.forward = vector;
            }
        }
        // The roll direction comes from PlayFx: positive about local z for a left bullet, negative
        // otherwise. With rotateSpeed 360 that is one turn per second.
        if (isLeftBullet)
        {
            base.transform.rotation *= Quaternion.Euler(0f, 0f, rotateSpeed * Time.deltaTime);
        }
        else
        {
            base.transform.rotation *= Quaternion.Euler(0f, 0f, (0f - rotateSpeed) * Time.deltaTime);
        }
        if (distance < 0f)
        {
            Kill();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (markKilled)
        {
            return;
        }
        GameObject gameObject = null;
        // Fx, shake and touchGround apply on every Ground contact, but the bullet only ends here
        // if CheckCanTouchGround allows it.
        if (killByGround && other.CompareTag("Ground"))
        {
            if ((bool)bombFx)
            {
                gameObject = ParticlePool.Instance.CreateFxDynamic(bombFx, base.transform.position, Quaternion.identity);
                if ((bool)gameObject)
                {
                    Renderer[] componentsInChildren = gameObject.GetComponentsInChildren<Renderer>();
                    Renderer[] array = componentsInChildren;
                    foreach (Renderer renderer in array)
                    {
                        renderer.gameObject.layer = LayerMask.NameToLayer(fxLayerMask);
                    }
                }
            }
            if (enableCameraShake)
            {
                CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect");
            }
            touchGround = true;
            if (!CheckCanTouchGround())
            {
                return;
            }
            if (delayKillTime > 0f)
            {
                // The collider and animator are turned off so the bullet stops interacting and
                // animating while DelayKill waits.
                base.GetComponentInChildren<Collider>().enabled = false;
                Animator componentInChildren = base.GetComponentInChildren<Animator>();
                if ((bool)componentInChildren)
                {
                    componentInChildren.enabled = false;
                }
                StartCoroutine(DelayKill());
            }
            else
            {
                Kill();
            }
            return;
        }
        if (!Tag.CheckTag(other, targetTags))
        {
            return;
        }
        // The crate is looked up on the attached rigidbody when there is one. Hitting a bomb crate
        // suppresses this bullet's own impact fx and shake.
        Crate crate = ((!other.attachedRigidbody) ? other.GetComponent<Crate>() : other.attachedRigidbody.GetComponent<Crate>());
        bool flag = crate != null && crate.crateType == Crate.CrateType.BombCrate;
        damagedTarget = true;
        // With fxOnlyApplyGrounded set, impact fx and shake come only from the ground branch.
        if (!fxOnlyApplyGrounded && (bool)bombFx && !flag)
        {
            ParticlePool.Instance.CreateFxDynamic(bombFx, base.transform.position, Quaternion.identity);
        }
        if (!fxOnlyApplyGrounded && enableCameraShake && !flag)
        {
            CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect");
        }
        if (enableExplosion)
        {
            // The explosion damages every IDamageable found on targetMask within explosionRadius,
            // not only the collider that was hit.
            Collider[] array2 = Physics.OverlapSphere(base.transform.position, explosionRadius, targetMask);
            Collider[] array3 = array2;
            foreach (Collider collider in array3)
            {
                IDamageable damageable = ((!collider.attachedRigidbody) ? collider.GetComponent<IDamageable>() : collider.attachedRigidbody.GetComponent<IDamageable>());
                if (damageable == null)
                {
                    continue;
                }
                damageable.Damage(damageArgs);
            }
        }
        else
        {
            IDamageable damageable2 = ((!other.attachedRigidbody) ? other.GetComponent<IDamageable>() : other.attachedRigidbody.GetComponent<IDamageable>());
            if (damageable2 != null)
            {
                damageable2.Damage(damageArgs);
            }
        }
        // A bullet that has already touched ground and has a delay lingers through DelayKill;
        // otherwise it ends at once. For ignoreMove bullets the animator stays on.
        if (touchGround && delayKillTime > 0f)
        {
            base.GetComponentInChildren<Collider>().enabled = false;
            Animator componentInChildren2 = base.GetComponentInChildren<Animator>();
            if ((bool)componentInChildren2 && !ignoreMove)
            {
                componentInChildren2.enabled = false;
            }
            StartCoroutine(DelayKill());
        }
        else
        {
            Kill();
        }
    }

    private IEnumerator DelayKill()
    {
        markKilled = true;
        yield return new WaitForSeconds(delayKillTime);
        if (owner != null)
        {
            indicator = null;
            owner.RecycleBullet(base.gameObject, prefab);
        }
        else
        {
            Object.Destroy(base.gameObject);
        }
    }

    private bool CheckCanTouchGround()
    {
        // True means ground contact may end the bullet: it has already hit something, or it has no
        // live, valid target to home on. False keeps it flying toward a valid target.
        if (damagedTarget)
        {
            return true;
        }
        if (indicator == null)
        {
            return true;
        }
        if (indicator.slicableTarget == null)
        {
            return true;
        }
        if (!indicator.slicableTarget.IsValidTarget)
        {
            return true;
        }
        return false;
    }

    public void InitBullet(GameObject bulletPrefab, float v, IBulletContainer controller, AttackController.BulletIndicator target)
    {
        ParticleSystem componentInChildren = GetComponentInChildren<ParticleSystem>(true);
        ParticleSystemPlayHelper.PlayFx(componentInChildren, true);
        // Flags and components are reset because a recycled instance may arrive with them set or
        // disabled from its previous flight.
        markKilled = false;
        damagedTarget = false;
        touchGround = false;
        GetComponentInChildren<Collider>().enabled = true;
        Animator componentInChildren2 = GetComponentInChildren<Animator>();
        if ((bool)componentInChildren2)
        {
            componentInChildren2.enabled = true;
        }
        prefab = bulletPrefab;
        distance = maxShootDistance;
        velocity = v;
        owner = controller;
        indicator = target;
        if (indicator != null)
        {
            // The aim drops x and clamps y to non-negative, so a target at offset (3, -1, 4) gives
            // forward (0, 0, 1). A non-null indicator needs a slicableTarget here, and enableDown
            // and vituralTarget keep their earlier values.
            Vector3 normalized = (indicator.slicableTarget.CurrentPosition - base.transform.position).normalized;
            normalized = new Vector3(0f, Mathf.Clamp(normalized.y, 0f, float.MaxValue), normalized.z);
            base.transform.forward = normalized;
        }
        else
        {
            base.transform.forward = Vector3.forward;
        }
    }

    /// <summary>
    /// Does the same reset as the overload above and also sets enableDown and clears vituralTarget.
    /// With no target the bullet flies along defaultForward. The initial aim keeps x and clamps y
    /// only when down is false.
    /// </summary>
    public void InitBullet(GameObject bulletPrefab, float v, IBulletContainer controller, AttackController.BulletIndicator target, Vector3 defaultForward, bool down = false)
    {
        ParticleSystem componentInChildren = GetComponentInChildren<ParticleSystem>(true);
        ParticleSystemPlayHelper.PlayFx(componentInChildren, true);
        markKilled = false;
        damagedTarget = false;
        touchGround = false;
        GetComponentInChildren<Collider>().enabled = true;
        Animator componentInChildren2 = GetComponentInChildren<Animator>();
        if ((bool)componentInChildren2)
        {
            componentInChildren2.enabled = true;
        }
        prefab = bulletPrefab;
        distance = maxShootDistance;
        velocity = v;
        owner = controller;
        indicator = target;
        enableDown = down;
        if (indicator != null && indicator.slicableTarget != null)
        {
            Vector3 normalized = (indicator.slicableTarget.CurrentPosition - base.transform.position).normalized;
            if (!enableDown)
            {
                normalized = new Vector3(normalized.x, Mathf.Clamp(normalized.y, 0f, float.MaxValue), normalized.z);
            }
            base.transform.forward = normalized;
        }
        else
        {
            base.transform.forward = defaultForward;
        }
        vituralTarget = false;
    }

    public void SetVirtualTarget(Vector3 position)
    {
        vituralTarget = true;
        Vector3 normalized = (position - base.transform.position).normalized;
        // A target at the bullet's own position normalizes to zero, so forward falls back to world
        // forward.
        if (normalized == Vector3.zero)
        {
            base.transform.forward = Vector3.forward;
        }
        else if (enableDown)
        {
            base.transform.forward = normalized;
        }
        else
        {
            base.transform.forward = new Vector3(normalized.x, Mathf.Clamp(normalized.y, 0f, float.MaxValue), normalized.z);
        }
    }

    /// <summary>
    /// Picks the left (fxs[0]) or right (fxs[1]) trail and records the side for the roll in Update.
    /// It does nothing when fxs is empty.
    /// </summary>
    public void PlayFx(bool left)
    {
        if (fxs.Length > 0)
        {
            isLeftBullet = left;
            if (left)
            {
                ParticleSystemPlayHelper.PlayFx(fxs[0], true);
                ParticleSystemPlayHelper.PlayFx(fxs[1], false);
            }
            else
            {
                ParticleSystemPlayHelper.PlayFx(fxs[0], false);
                ParticleSystemPlayHelper.PlayFx(fxs[1], true);
            }
        }
    }

    public void Kill()
    {
        // Marks the bullet and stops any pending DelayKill so the object is not recycled twice.
        // indicator is cleared so a reused object holds no old target.
        markKilled = true;
        StopAllCoroutines();
        if (owner != null)
        {
            indicator = null;
            owner.RecycleBullet(base.gameObject, prefab);
        }
        else
        {
            Object.Destroy(base.gameObject);
        }
    }
}
