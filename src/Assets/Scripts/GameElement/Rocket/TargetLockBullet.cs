/*
 * Lobbed projectile aimed at a target moving along world z. InitBullet picks a flight time from
 * the launch height and upward speed, then a forward speed so the bullet and a target moving at
 * targetSpeed meet when it lands. Update integrates that arc in world axes and turns the bullet to
 * face its velocity, while LateUpdate keeps a ground marker under it. A trigger with the Ground
 * tag or a tagged target ends it and returns it to the element pool.
 */
using UnityEngine;
using DG.Tweening;

public class TargetLockBullet : MonoBehaviour, IDynamicGroupElement
{
    public Vector2 distanceError = new Vector2(-2, 2);
    public Vector2 speedRange = new Vector2(5, 10);

    public LayerMask groundMask;
    public Vector3 offset;

    public GameObject hintItem;
    public float gravitySpeed = 10;
    public float initVerticalVelocity = 20;

    public float maxDistance = 10;
    float verticalVelocity = 20;
    RaycastHit hitInfo = new RaycastHit();

    public float explosionRadius;

    [Tag]
    public string[] targetTags;

    public LayerMask targetMask;

    public bool enableExplosion;
    public GameObject explosionPrefab;

    public DamageArgs damageArgs;

    float duration;
    float velocity;

    float timer;

    bool isDead = false;

    Quaternion startRotation;

    void Update()
    {
        // Motion is in world axes, not the bullet's forward, and uses the vertical speed from
        // before this frame's gravity step.
        var translate = new Vector3(0, verticalVelocity, velocity) * Time.deltaTime;

        verticalVelocity -= gravitySpeed * Time.deltaTime;
        transform.position += translate;

        var angle = new Vector3(0f, verticalVelocity, velocity).normalized;
        // Faces along the current velocity, using Vector3.right as up since the velocity stays in
        // the y-z plane, then applies the launch rotation.
        transform.rotation = startRotation * Quaternion.LookRotation(angle, Vector3.right);
    }

    void LateUpdate()
    {
        UpdateHint();
    }

    void OnTriggerEnter(Collider other)
    {
        // Ground hits play the explosion effect but deal no damage; isDead stops a second trigger
        // from acting after Kill.
        if (other.CompareTag("Ground") && !isDead)
        {
            PlayExplosionFx();
            Kill();
            return;
        }

        if (!Tag.CheckTag(other, targetTags) || isDead)
            return;


        if (enableExplosion)
        {
            var colliders = Physics.OverlapSphere(transform.position, explosionRadius, targetMask);

            for (int i = 0; i < colliders.Length; i++)
            {
                var collider = colliders[i];

                IDamageable target = collider.attachedRigidbody ? collider.attachedRigidbody.GetComponent<IDamageable>()
                 : collider.GetComponent<IDamageable>();

                if (target == null)
                    continue;

                target.Damage(damageArgs);
            }
        }
        else
        {
            IDamageable target = other.attachedRigidbody ? other.attachedRigidbody.GetComponent<IDamageable>() :
           other.GetComponent<IDamageable>();

            if (target != null)
                target.Damage(damageArgs);
        }

        Kill();
    }

    void UpdateHint()
    {
        // Without a ground hit within maxDistance, the marker stays where it was.
        var hitted = Physics.Raycast(transform.position, Vector3.down, out hitInfo, maxDistance, groundMask);
        if (hitted)
        {
            var hitPos = transform.position + Vector3.down * hitInfo.distance;
            hitPos += offset;
            hintItem.transform.position = hitPos;
            hintItem.transform.rotation = Quaternion.identity;
        }
    }


    public void InitBullet(Transform target, Transform shootPoint, float targetSpeed)
    {
        timer = 0;
        isDead = false;

        verticalVelocity = initVerticalVelocity;
        transform.position = shootPoint.position;
        transform.forward = shootPoint.forward;

        startRotation = transform.rotation;

        velocity = Random.Range(speedRange.x, speedRange.y);

        float distance = shootPoint.position.z - target.position.z + Random.Range(distanceError.x, distanceError.y);
        float y = shootPoint.position.y;

        // v is the time to reach the apex; duration = v + sqrt(v² + 2y/g) is when the arc returns
        // to world height 0. E.g. vertical speed 20, gravity 10 and launch y 0 give v 2 and
        // duration 4.
        float v = verticalVelocity / gravitySpeed;



        float t2 = (-2 * v + Mathf.Sqrt(4 * v * v + 8 * y / gravitySpeed)) / 2;

        duration = 2 * v + t2;

        // With no upward speed at height 0 the duration is 0, so 1 is used to keep the division
        // below finite.
        if (MathUtility.Approximately(duration, 0, 0.001f))
        {
            duration = 1;
        }

        // E.g. shoot z 30, target z 10, no error, duration 4 and targetSpeed 8 give velocity 8 -
        // 20/4 = 3, and after 4 s both are at z 42.
        velocity = targetSpeed - distance / duration;


        var angle = new Vector3(0f, verticalVelocity, velocity).normalized;
        transform.rotation = startRotation * Quaternion.LookRotation(angle, Vector3.right);
    }

    public void Kill()
    {
        isDead = true;
        GameElementController.Instance.pool.SetFreeObject(gameObject);
    }

    public void PlayExplosionFx()
    {
        ParticlePool.Instance.CreateFx(explosionPrefab, transform.position, Quaternion.identity);
    }
}
