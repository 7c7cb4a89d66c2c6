/*
 * Moves a rocket along its forward axis each frame, optionally losing speed to gravitySpeed. It
 * ends after maxLifeTime or, when physics detection is on, when it drops near landPosition or
 * touches layerMask. Ending spawns the explosion effect and, if enabled, damages every IDamageable
 * collider within damageRadius. Kill hands the bullet to a BulletBoom subscriber, or destroys it
 * when none is subscribed.
 */
using UnityEngine;


public class RocketTubeBullet : MonoBehaviour
{
    public float maxLifeTime = 5.0f;

    public float currentSpeed;
    public float gravitySpeed = -11.0f;

    public float groundOffset = 1.0f;

    public LayerMask layerMask;

    public float radius;
    public float damageRadius = 5.0f;

    internal GameObject boomFx;

    internal event System.Action<RocketTubeBullet> BulletBoom;
    internal event System.Action<IDamageable> DamagedEnemy;
    internal bool useGravitySpeed;
    internal bool usePhysicsDetect;
    internal Vector3 landPosition;

    internal bool enableDamgeBox;
    internal DamageArgs args;

    float lifeTimer = 0;

    void Update()
    {
        UpdateLifeTimer();
        UpdateTransform();
    }


    void FixedUpdate()
    {
        if (!usePhysicsDetect)
            return;

        if (transform.position.y < landPosition.y + groundOffset ||
            Physics.CheckSphere(transform.position, radius, layerMask))
        {
            ParticlePool.Instance.CreateFx(boomFx, transform.position, Quaternion.identity);
            Kill();

            // Kill does not stop this method; a Destroy takes effect only at the end of the frame,
            // so the damage pass below still runs.
            if (!enableDamgeBox)
                return;

            var colliders = Physics.OverlapSphere(transform.position, damageRadius, layerMask);

            foreach (var item in colliders)
            {
                // The IDamageable is looked up on the attached Rigidbody when there is one,
                // otherwise on the collider itself.
                IDamageable target = item.attachedRigidbody ? item.attachedRigidbody.GetComponent<IDamageable>()
                : item.GetComponent<IDamageable>();

                if (target != null)
                {
                    target.Damage(args);

                    if (DamagedEnemy != null)
                        DamagedEnemy(target);
                }
            }

        }
    }



    #region methods
    void Kill()
    {
        if (BulletBoom == null)
            Destroy(gameObject);
        else
            BulletBoom(this);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    void UpdateLifeTimer()
    {
        lifeTimer += Time.deltaTime;

        if (lifeTimer > maxLifeTime)
        {
            lifeTimer = 0;
            Kill();
        }
    }

    void UpdateTransform()
    {
        // The step uses the speed from before this frame's gravity change; the default
        // gravitySpeed of -11 lowers the speed by 11 per second.
        Vector3 translate = transform.forward * currentSpeed * Time.deltaTime;

        if (useGravitySpeed)
        {
            currentSpeed += gravitySpeed * Time.deltaTime;
        }

        transform.position += translate;
    }

    /// <summary>
    /// Lets a reused bullet start a fresh lifetime.
    /// </summary>
    public void ResetLifeTimer()
    {
        lifeTimer = 0;
    }
    #endregion
}
