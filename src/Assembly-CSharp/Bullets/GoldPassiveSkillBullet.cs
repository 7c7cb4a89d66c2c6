/*
 * A pooled projectile that flies forward, can home on a tracked target, and on trigger contact
 * damages either the struck object or everything inside an explosion sphere. InitBullet resets all
 * per-shot state and aims it, after which SetDelayTime, SetVirtualTarget and SetRotation can
 * adjust it. Update first waits out delayTimer, then moves the bullet: it accelerates while in
 * flight, or keeps a fixed speed after ground contact, and it steers only while the target lies
 * ahead. Kill and DelayKill hand the object back through owner.RecycleBullet, or destroy it when
 * there is no owner. Both set markKilled, which makes FadeOut sink the bullet and makes
 * OnTriggerEnter ignore further contacts.
 */
using System.Collections;
using UnityEngine;

public class GoldPassiveSkillBullet : MonoBehaviour, IDynamicGroupElement
{
    public bool killByGround;

    public float delayKillTime;

    public float maxLiftTime;

    /// <summary>
    /// Downward speed used by FadeOut once the bullet is killed and downTime has passed on
    /// downTimer.
    /// </summary>
    public float minVelocity = 5f;

    public float velocity;

    public float acceleration;

    public float downTime;

    /// <summary>
    /// After ground contact the bullet is held at this height, and reaching it within 0.001 plays
    /// the ground effect once.
    /// </summary>
    public float groundYAxisMin = -0.5f;

    public float explosionRadius;

    [Tag]
    public string[] targetTags;

    public LayerMask targetMask;

    public bool enableExplosion;

    public DamageArgs damageArgs;

    public Transform modelPoint;

    public Animator modelAnimator;

    /// <summary>
    /// Added to animationSpeed each second after ground contact; a negative value slows the
    /// Animator down, but the clamp stops it at zero.
    /// </summary>
    public float animationSpeedDown = 1f;

    public GameObject bombFx;

    public bool enableCameraShake;

    public bool mustTouchGround;

    public string fxLayerMask;

    private AttackController.BulletIndicator indicator;

    private IBulletContainer owner;

    private float timer;

    private bool enableDown;

    /// <summary>
    /// Set by SetVirtualTarget to turn off homing on the indicator, so the direction it set is
    /// kept.
    /// </summary>
    private bool vituralTarget;

    private GameObject prefab;

    private bool touchGround;

    private bool damagedTarget;

    private bool markKilled;

    /// <summary>
    /// Its duration is set to delayKillTime in InitBullet, and it is advanced only inside FadeOut.
    /// </summary>
    private Timer downTimer;

    private float animationSpeed;

    private Timer delayTimer;

    private bool touchGroundFxEnabled;

    private void Update()
    {
        // Nothing moves until the delay set by SetDelayTime has elapsed.
        if (!delayTimer.IsEnd)
        {
            delayTimer.Update();
            return;
        }
        if (!touchGroundFxEnabled)
        {
            Vector3 position = base.transform.position;
            if (MathUtility.Approximately(position.y, groundYAxisMin, 0.001f))
            {
                PlayGroundFx();
                touchGroundFxEnabled = true;
            }
        }
        if (touchGround)
        {
            // The += inside Clamp updates the field before clamping. For example, speed 1 with
            // animationSpeedDown 2 and deltaTime 0.5 gives 2.
            animationSpeed = Mathf.Clamp(animationSpeed += animationSpeedDown * Time.deltaTime, 0f, float.MaxValue);
            if ((bool)modelAnimator)
            {
                modelAnimator.SetFloat("Speed", animationSpeed);
            }
        }
        // Once killed, normal movement continues until downTime is exceeded; after that the bullet
        // only sinks.
        if (FadeOut())
        {
            return;
        }
        if (touchGround)
        {
            // On the ground the bullet stops at groundYAxisMin, and the lifetime timer no longer
            // counts down.
            if (base.transform.position.y <= groundYAxisMin)
            {
                Vector3 position2 = base.transform.position;
                position2.y = groundYAxisMin;
                base.transform.position = position2;
                return;
            }
            // Ground movement uses the current velocity with no acceleration.
            Vector3 b = velocity * base.transform.forward * Time.deltaTime;
            base.transform.position += b;
            timer -= Time.deltaTime;
            if (!markKilled && !damagedTarget && !vituralTarget && indicator != null && indicator.slicableTarget != null && indicator.slicableTarget.IsValidTarget)
            {
                Vector3 vector = (indicator.slicableTarget.CurrentPosition - base.transform.position).normalized;
                // A non-negative dot product means the target is within 90 degrees of forward, so
                // the bullet never turns back toward a target it has passed.
                if (Vector3.Dot(vector, base.transform.forward) >= 0f)
                {
                    if (!enableDown)
                    {
                        // Removes any downward part unless enableDown is set. For example, (0.6,
                        // -0.8, 0) becomes (0.6, 0, 0).
                        vector = new Vector3(vector.x, Mathf.Clamp(vector.y, 0f, float.MaxValue), vector.z);
                    }
                    base.transform.forward = vector;
                }
            }
            // maxLiftTime acts as the flight lifetime.
            if (timer < 0f)
            {
                Kill();
            }
        }
        else
        {
            Vector3 b2 = velocity * base.transform.forward * Time.deltaTime;
            base.transform.position += b2;
            // Acceleration applies only in flight. For example, v = 10 and acceleration = 5 give a
            // velocity of 15 after one second.
            velocity += acceleration * Time.deltaTime;
            timer -= Time.deltaTime;
            if (!markKilled && !damagedTarget && !vituralTarget && indicator != null && indicator.slicableTarget != null && indicator.slicableTarget.IsValidTarget)
            {
                Vector3 vector2 = (indicator.slicableTarget.CurrentPosition - base.transform.position).normalized;
                if (Vector3.Dot(vector2, base.transform.forward) >= 0f)
                {
                    if (!enableDown)
                    {
                        vector2 = new Vector3(vector2.x, Mathf.Clamp(vector2.y, 0f, float.MaxValue), vector2.z);
                    }
                    base.transform.forward = vector2;
                }
            }
            if (timer < 0f)
            {
                Kill();
            }
        }
    }

    private bool FadeOut()
    {
        if (!markKilled)
        {
            return false;
        }
        downTimer.Update();
        if (downTimer.Exceed(downTime))
        {
            Vector3 b = minVelocity * Vector3.down * Time.deltaTime;
            base.transform.position += b;
            return true;
        }
        return false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (markKilled)
        {
            return;
        }
        if (killByGround && other.CompareTag("Ground"))
        {
            // touchGround is set even when the bullet cannot end yet, so Update switches to
            // fixed-speed ground movement while still homing.
            touchGround = true;
            if (!CheckCanTouchGround())
            {
                return;
            }
            if (delayKillTime > 0f)
            {
                // The collider is disabled so that no trigger fires during the kill delay.
                base.GetComponentInChildren<Collider>().enabled = false;
                StartCoroutine(DelayKill());
            }
            else
            {
                Kill();
            }
            return;
        }
        // damagedTarget limits damage to the first matching contact.
        if (damagedTarget || !Tag.CheckTag(other, targetTags))
        {
            return;
        }
        damagedTarget = true;
        if (enableExplosion)
        {
            Collider[] array = Physics.OverlapSphere(base.transform.position, explosionRadius, targetMask);
            Collider[] array2 = array;
            foreach (Collider collider in array2)
            {
                // The IDamageable is looked up on the attached rigidbody when there is one,
                // otherwise on the collider's own object.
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
        // With mustTouchGround set, the bullet survives its hit and ends only on the ground or
        // when its timer runs out.
        if (!mustTouchGround)
        {
            // A delayed kill is used only if the bullet already touched the ground.
            if (touchGround && delayKillTime > 0f)
            {
                base.GetComponentInChildren<Collider>().enabled = false;
                StartCoroutine(DelayKill());
            }
            else
            {
                Kill();
            }
        }
    }

    private IEnumerator DelayKill()
    {
        // Setting markKilled right away starts FadeOut's sinking countdown while the wait runs.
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

    private void PlayGroundFx()
    {
        if ((bool)bombFx)
        {
            Vector3 position = base.transform.position;
            // The effect spawns at world height 0, not at groundYAxisMin.
            position.y = 0f;
            GameObject gameObject = ParticlePool.Instance.CreateFxDynamic(bombFx, position, Quaternion.identity);
            ParticleSystemPlayHelper.PlayFx(gameObject, true);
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
    }

    /// <summary>
    /// Returns true when ending on the ground is allowed: the bullet has already hit, or it has no
    /// valid target. It returns false while a live target is still tracked.
    /// </summary>
    private bool CheckCanTouchGround()
    {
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

    public void SetDelayTime(float time)
    {
        delayTimer.Duration = time;
        // Reset after setting the duration so the new delay counts from now.
        delayTimer.Reset();
    }

    /// <summary>
    /// Must run before each reuse from the pool. It clears every flag and re-enables the collider,
    /// which a delayed kill disabled.
    /// </summary>
    public void InitBullet(GameObject bulletPrefab, float v, IBulletContainer controller, AttackController.BulletIndicator target, Vector3 defaultForward, bool down = false)
    {
        touchGroundFxEnabled = false;
        // Clears any delay left from a previous use; call SetDelayTime after this method to set a
        // new delay.
        delayTimer = default(Timer);
        ParticleSystem componentInChildren = GetComponentInChildren<ParticleSystem>(true);
        ParticleSystemPlayHelper.PlayFx(componentInChildren, true);
        animationSpeed = 1f;
        downTimer = new Timer(delayKillTime, false);
        markKilled = false;
        damagedTarget = false;
        touchGround = false;
        GetComponentInChildren<Collider>().enabled = true;
        if ((bool)modelAnimator)
        {
            modelAnimator.SetFloat("Speed", animationSpeed);
        }
        prefab = bulletPrefab;
        timer = maxLiftTime;
        velocity = v;
        owner = controller;
        indicator = target;
        enableDown = down;
        // Aiming at launch does not check IsValidTarget, unlike homing in Update.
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

    /// <summary>
    /// Rotates only the model child in world space; the flight direction is unchanged.
    /// </summary>
    public void SetRotation(TargetLockSkill.Road road)
    {
        if (!(modelPoint == null))
        {
            switch (road)
            {
            case TargetLockSkill.Road.Left:
                modelPoint.rotation = Quaternion.Euler(0f, -60f, 0f);
                break;
            case TargetLockSkill.Road.Center:
                modelPoint.rotation = Quaternion.Euler(0f, -90f, 0f);
                break;
            case TargetLockSkill.Road.Right:
                modelPoint.rotation = Quaternion.Euler(0f, -120f, 0f);
                break;
            }
        }
    }

    public void SetVirtualTarget(Vector3 position)
    {
        vituralTarget = true;
        // Aims straight at the point, including downward, because enableDown is not applied here.
        Vector3 normalized = (position - base.transform.position).normalized;
        base.transform.forward = normalized;
    }

    public void Kill()
    {
        markKilled = true;
        // Cancels a pending DelayKill so the object is not recycled twice.
        StopAllCoroutines();
        if (owner != null)
        {
            // The indicator is cleared so the pooled instance keeps no reference to the old
            // target.
            indicator = null;
            owner.RecycleBullet(base.gameObject, prefab);
        }
        else
        {
            Object.Destroy(base.gameObject);
        }
    }
}
