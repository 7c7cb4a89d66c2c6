/*
 * Moves a bullet straight along world +Z at a speed that ramps from startSpeed to moveSpeed. It
 * damages the first Player it touches and, on a hit or when lifeTime runs out, goes back to
 * GameElementController's pool, or is destroyed when there is none. LaneLocomotion here only holds
 * the speed, and UpdateTransform integrates the position. Init places the bullet and starts its
 * looping audio, which Kill stops.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

public class BulletEx : MonoBehaviour, IDynamicGroupElement
{
    public DamageArgs damage;

    public float moveSpeed;

    public float startSpeed;

    public float lifeTime;

    public LaneLocomotion locomotion;

    public GameObject bombFx;

    public AnimationCurve curve;

    public ParticleSystem fx;

    public ParticleSystem groundFx;

    public string audioName;

    internal LaneLocomotion ownerLocomotion;

    internal bool isBigBullet;

    internal Vector3 bigBulletOffset;

    private Quaternion startRotation;

    private Vector3 offset;

    private float timer;

    private float lerpTimer;

    private bool followOwner;

    public float speedLerpTime = 1f;

    /// <summary>
    /// Setting true stops the trail fx and copies the owner's speed once, and Update leaves Speed
    /// alone while following. Setting false restores startSpeed and the fx but does not clear
    /// lerpTimer, so the ramp resumes from its elapsed time.
    /// </summary>
    public bool FollowOwner
    {
        get
        {
            return followOwner;
        }
        set
        {
            followOwner = value;
            if (followOwner)
            {
                ParticleSystemPlayHelper.PlayFx(fx, false);
                locomotion.Speed = ownerLocomotion.Speed;
            }
            else
            {
                locomotion.Speed = startSpeed;
                ParticleSystemPlayHelper.PlayFx(fx, true);
            }
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (!followOwner)
        {
            lerpTimer += Time.deltaTime;
            // Ramp progress is clamped to 0..1. With startSpeed 2, moveSpeed 10 and speedLerpTime
            // 1, the speed is 6 at 0.5 s and stays at 10 from 1 s on.
            float num = lerpTimer / speedLerpTime;
            num = Mathf.Clamp01(num);
            locomotion.Speed = Mathf.Lerp(startSpeed, moveSpeed, num);
        }
        UpdateTransform();
        if (timer > lifeTime)
        {
            Kill();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        IDamageable component = other.GetComponent<IDamageable>();
        if (component != null)
        {
            component.Damage(damage);
        }
        if ((bool)bombFx)
        {
            ParticlePool.Instance.CreateFx(bombFx, base.transform.position, Quaternion.identity);
        }
        Kill();
    }

    public void EnableGroundFx(bool enable)
    {
        ParticleSystemPlayHelper.PlayFx(groundFx, enable);
    }

    public void Init(CurvySpline spline, Vector3 position, Quaternion _startRotation)
    {
        base.transform.position = (isBigBullet ? (position + bigBulletOffset) : position);
        startRotation = _startRotation;
        base.transform.rotation = startRotation;
        // Only the spawn height is kept here; UpdateTransform zeroes y each frame and adds this
        // back, so the bullet holds that height.
        offset = Vector3.zero;
        offset.y = position.y;
        if ((bool)GameAudioManager.GetInstance() && !string.IsNullOrEmpty(audioName))
        {
            GameAudioManager.GetInstance().PlayMultipleAudio(audioName, this);
        }
    }

    private void UpdateTransform()
    {
        if (!(locomotion == null))
        {
            Vector3 position = base.transform.position + locomotion.Speed * Vector3.forward * Time.deltaTime;
            position.y = 0f;
            if (isBigBullet)
            {
                // A big bullet has x zeroed here, so after bigBulletOffset is added its x equals
                // that offset's x.
                position.x = 0f;
            }
            base.transform.position = (isBigBullet ? (position + offset + bigBulletOffset) : (position + offset));
        }
    }

    public void Kill()
    {
        if ((bool)GameAudioManager.GetInstance() && !string.IsNullOrEmpty(audioName))
        {
            GameAudioManager.GetInstance().StopMultipleAudio(audioName, this);
        }
        if ((bool)GameElementController.Instance)
        {
            GameElementController.Instance.pool.SetFreeObject(base.gameObject);
        }
        else
        {
            Object.Destroy(base.gameObject);
        }
        // The timers are reset so an instance taken from the pool starts its ramp and lifetime
        // from zero.
        timer = 0f;
        lerpTimer = 0f;
    }
}
