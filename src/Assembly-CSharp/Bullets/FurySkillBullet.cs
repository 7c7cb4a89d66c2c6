/*
 * Runs a skill projectile along a Curvy spline, with its speed ramped from startSpeed to moveSpeed
 * over speedLerpTime, while keeping its spawn height above the spline. It damages every Enemy,
 * Block or FlyingEnemy it passes through without stopping and reports each hit to the owning
 * FurySkill. It ends only when lifeTime runs out, going back to GameElementController's pool or
 * being destroyed.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

public class FurySkillBullet : MonoBehaviour, IDynamicGroupElement
{
    public DamageArgs damage;

    public float moveSpeed;

    public float startSpeed;

    public float lifeTime;

    public LaneLocomotion locomotion;

    private FurySkill owner;

    private Vector3 offset;

    private float timer;

    private float lerpTimer;

    public float speedLerpTime = 1f;

    private void Update()
    {
        timer += Time.deltaTime;
        lerpTimer += Time.deltaTime;
        float num = lerpTimer / speedLerpTime;
        num = Mathf.Clamp01(num);
        // With startSpeed 0, moveSpeed 8 and speedLerpTime 2, the speed reaches 4 after one second
        // and holds at 8 from two seconds on.
        locomotion.Speed = Mathf.Lerp(startSpeed, moveSpeed, num);
        UpdateTransform();
        if (timer > lifeTime)
        {
            Kill();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Enemy") && !other.CompareTag("Block") && !other.CompareTag("FlyingEnemy"))
        {
            return;
        }
        IDamageable damageable = ((!other.attachedRigidbody) ? other.GetComponent<IDamageable>() : other.attachedRigidbody.GetComponent<IDamageable>());
        if (damageable != null)
        {
            damageable.Damage(damage);
        }
        // DropCoin and OnDamagedTarget run for every tagged collider, including ones with no
        // IDamageable, in which case null is passed.
        if ((bool)owner)
        {
            owner.DropCoin(other.gameObject);
            owner.OnDamagedTarget(damageable);
        }
    }

    public void Init(CurvySpline spline, Vector3 position, FurySkill skillOwner = null)
    {
        owner = skillOwner;
        locomotion.Init(spline, position);
        locomotion.ignoreDirection = true;
        locomotion.UpdateLocomotion();
        base.transform.position = position;
        base.transform.rotation = locomotion.GetCurrentRotationWithoutSmooth();
        offset = Vector3.zero;
        // The offset is the spawn height above the spline point. Spawning at y 2 over a spline
        // point at y 0.5 keeps the bullet 1.5 above the spline.
        offset.y = position.y - locomotion.WorldPosition.y;
    }

    private void UpdateTransform()
    {
        if (!(locomotion == null))
        {
            locomotion.UpdateLocomotion();
            base.transform.position = locomotion.WorldPosition + offset;
            base.transform.rotation = locomotion.LocalRotation;
        }
    }

    public void Kill()
    {
        if ((bool)GameElementController.Instance)
        {
            GameElementController.Instance.pool.SetFreeObject(base.gameObject);
        }
        else
        {
            Object.Destroy(base.gameObject);
        }
        timer = 0f;
    }
}
