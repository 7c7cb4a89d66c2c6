using FluffyUnderware.Curvy;
using UnityEngine;

/// <summary>
/// The boss's shot: it flies back along a lane toward the player, sinking from the shoot point's height to the
/// ground, and hurts the player through its attack box. A revertable shot is sent back to the boss when the
/// player hits it (RevertPattern.Attack) or after clickCount taps on it (RevertPattern.Click, the big shot);
/// sent back, it flies at the boss and its attack box hurts the boss, the shot itself being the damage's sender.
/// </summary>
public class Projectile : MonoBehaviour, IDamageable
{
    public enum RevertPattern
    {
        Attack,
        Click,
    }

    public LaneLocomotion locomotion;

    public AttackBox attackBox;

    /// <summary>Speed toward the player, relative to the player's run.</summary>
    public float velocity = 20f;

    /// <summary>Speed of the shot sent back at the boss.</summary>
    public float revertVelocity = 40f;

    /// <summary>Height above the lane when the shot reaches the player.</summary>
    public float endHeight = 1f;

    /// <summary>Seconds the shot lives after it has passed the player.</summary>
    public float lifeTime = 2f;

    /// <summary>The tags that the shot hurts once sent back.</summary>
    [Tag]
    public string[] revertTargetTags = new string[] { "Enemy" };

    public GameObject fx;

    public GameObject revertFx;

    internal bool canRevert;

    internal int clickCount;

    internal RevertPattern revertPattern = RevertPattern.Attack;

    internal Transform ownerTransform;

    internal ProjectileHint hint;

    private float startHeight;

    private float flightDuration;

    private float timer;

    private float height;

    private bool reverted;

    private bool killed;

    public LaneLocomotion Locomotion => locomotion;

    public void InitSpline(CurvySpline spline, Vector3 position, float height, float distance)
    {
        startHeight = height;
        this.height = height;
        flightDuration = velocity > 0f ? Mathf.Max(distance, 0f) / velocity : 0f;
        timer = 0f;
        reverted = false;
        killed = false;

        Vector3 localPosition = spline.transform.InverseTransformPoint(position);
        float tf = spline.GetNearestPointTF(localPosition);
        Vector3 lanePosition = spline.transform.TransformPoint(spline.Interpolate(tf));
        lanePosition.y += startHeight;
        transform.position = lanePosition;

        locomotion.Speed = RunSpeed() - velocity;
        locomotion.Init(spline, position);
        locomotion.ignoreDirection = true;
    }

    public void InitAttackBox(float attackPoint)
    {
        attackBox.damage.damagePoint = attackPoint;
        attackBox.damage.sender = gameObject;
        attackBox.DamageEvent -= DamagedTarget;
        attackBox.DamageEvent += DamagedTarget;
    }

    /// <summary>Taps on the shot count down clickCount.</summary>
    public void RegisterPointerClickEvent()
    {
        UIEventListenerForUGUI.Get(gameObject).onClick = OnClickProjectile;
    }

    public bool Damage(DamageArgs args)
    {
        if (killed || reverted || !canRevert || revertPattern != RevertPattern.Attack)
        {
            return false;
        }

        Revert();
        return true;
    }

    private void OnClickProjectile(GameObject go)
    {
        if (killed || reverted || !canRevert || revertPattern != RevertPattern.Click)
        {
            return;
        }

        clickCount--;
        if (clickCount <= 0)
        {
            Revert();
        }
    }

    private void Revert()
    {
        reverted = true;

        if (hint)
        {
            hint.SetEnableHint(false);
        }

        if (revertFx)
        {
            ParticlePool.Instance.CreateFx(revertFx, transform.position, transform.rotation);
        }

        // the attack box now looks for the boss; re-enabling it lets it hit once more
        attackBox.targetTags = revertTargetTags;
        attackBox.gameObject.SetActive(false);
        attackBox.gameObject.SetActive(true);
    }

    private void DamagedTarget(GameObject target)
    {
        KillProjectile();
    }

    private void Update()
    {
        if (killed)
        {
            return;
        }

        if (reverted)
        {
            UpdateRevert();
        }
        else
        {
            UpdateFlight();
        }
    }

    private void UpdateFlight()
    {
        timer += Time.deltaTime;
        float t = flightDuration > 0f ? Mathf.Clamp01(timer / flightDuration) : 1f;
        height = Mathf.Lerp(startHeight, endHeight, t);

        locomotion.Speed = RunSpeed() - velocity;
        locomotion.UpdateLocomotion();
        Vector3 worldPosition = locomotion.WorldPosition;
        worldPosition.y += height;
        transform.position = worldPosition;
        transform.rotation = locomotion.LocalRotation;

        if (timer > flightDuration + lifeTime)
        {
            KillProjectile();
        }
    }

    private void UpdateRevert()
    {
        if (ownerTransform == null)
        {
            KillProjectile();
            return;
        }

        Vector3 target = ownerTransform.position;
        target.y += height;
        transform.position = Vector3.MoveTowards(transform.position, target, (revertVelocity + RunSpeed()) * Time.deltaTime);
        Vector3 direction = target - transform.position;
        if (direction != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
        else
        {
            // reached the boss without its trigger answering
            KillProjectile();
        }
    }

    private static float RunSpeed()
    {
        var player = PlayerController.Instance;
        return player != null && player.locomotion != null ? player.locomotion.Speed : 0f;
    }

    private void KillProjectile()
    {
        if (killed)
        {
            return;
        }

        killed = true;
        if (hint)
        {
            hint.SetEnableHint(false);
        }

        if (fx)
        {
            ParticlePool.Instance.CreateFx(fx, transform.position, transform.rotation);
        }

        Destroy(gameObject);
    }
}
