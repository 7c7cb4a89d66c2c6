/*
 * Carries a projectile along a Curvy spline through LaneLocomotion while its height above the
 * spline eases down. The bullet is destroyed, with an optional impact fx, when its AttackBox
 * reports damage or when lifeTime passes. InitSpline binds the spline and speed and has to run
 * before the first Update.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

public class BackAttackBullet : MonoBehaviour
{
    public LaneLocomotion locomotion;

    public AttackBox attackBox;

    public float velocity;

    public float lifeTime;

    public float startHeight;

    public float minHeight;

    public float downDuration;

    public AnimationCurve downCurve;

    public GameObject fx;

    private float height;

    private float timer;

    public LaneLocomotion Locomotion => locomotion;

    private void Start()
    {
        attackBox.DamageEvent += DamagedTarget;
    }

    private void DamagedTarget(GameObject obj)
    {
        KillBullet();
    }

    private void Update()
    {
        UpdateTimer();
        UpdateTransform();
    }

    private void UpdateTimer()
    {
        timer += Time.deltaTime;
        float value = timer / downDuration;
        value = Mathf.Clamp01(value);
        // downCurve output 1 gives startHeight and 0 gives minHeight. With startHeight 3,
        // minHeight 1 and a curve value of 0.25, the height is 1.5; past downDuration the curve is
        // read at 1.
        height = downCurve.Evaluate(value) * (startHeight - minHeight) + minHeight;
        if (timer > lifeTime)
        {
            KillBullet();
        }
    }

    private void UpdateTransform()
    {
        locomotion.UpdateLocomotion();
        Vector3 worldPosition = locomotion.WorldPosition;
        worldPosition.y += height;
        base.transform.position = worldPosition;
        base.transform.rotation = locomotion.LocalRotation;
    }

    private void KillBullet()
    {
        if ((bool)fx)
        {
            ParticlePool.Instance.CreateFx(fx, base.transform.position, base.transform.rotation);
        }
        Object.Destroy(base.gameObject);
    }

    public void InitSpline(CurvySpline spline, Vector3 position)
    {
        // The spline is queried in its own local space, so the point is converted in, and the
        // nearest curve point is converted back to world space and raised by startHeight.
        Vector3 position2 = spline.transform.InverseTransformPoint(position);
        float nearestPointTF = spline.GetNearestPointTF(position2);
        Vector3 position3 = spline.Interpolate(nearestPointTF);
        Vector3 position4 = spline.transform.TransformPoint(position3);
        position4.y += startHeight;
        base.transform.position = position4;
        locomotion.Speed = velocity;
        locomotion.Init(spline, position);
        locomotion.ignoreDirection = true;
    }
}
