/*
 * Runs a character's boosts: a full boost switched on and off by StartBoost and EndBoost, and a
 * timed small boost paid for from an energy pool. The full boost turns on an attack box, the
 * speed-line screen effect and a particle effect, and the Boost type deals an area hit when it
 * ends. Energy goes through data binding: setting Energy also updates EnergyAmount as a 0–1
 * fraction, published under the source registered in Start. Each Update moves the small-boost
 * timer on, regains energy while small boosts are allowed, and counts down a delayed shutdown of
 * the acceleration attack box. Start creates that countdown timer, so
 * EnableAccelerationZoneAttack(false) must not be called before Start.
 */
using System;
using UnityEngine;

public class BoostController : Gravity.DataBinding.BindableMonoBehaviour
{
    public enum AttackType
    {
        None,
        Boost,
        Gaint
    }

    public enum OwnerType
    {
        Car,
        Player
    }

    public AttackBox accelerationAttackBox;

    public AttackBox attackBox;

    public AttackBox gaintAttackBox;

    public LayerMask damageLayer;

    public float damageRadius = 10f;

    public float attackBoxDisableDuration = 1f;

    public float smallBoostDuration = 1f;

    public float maxEnergy = 100f;

    public float consumeValue = 10f;

    public float carConsumeValue = 10f;

    [Header("Per second")]
    public float energyRecoverSpeed = 5f;

    public ParticleSystem boostFx;

    public ParticleSystem carBoostFx;

    public ParticleSystem resumeEnergyFx;

    [NonSerialized] public ParticleSystem runningTimeBoostFx;

    public System.Action smallBoostEnd;

    private readonly string BindName = "BoostController";

    /// <summary>
    /// Backing field for Energy; EnableCanSmallBoost writes it directly, so that refill sends no
    /// Energy change notice.
    /// </summary>
    private float energy;

    private float energyAmount;

    private Vector3 fxLocalPosition;

    private bool enableSmallBoost;

    private float smallBoostTimer;

    private bool boostEnabled;

    private bool enableDelayDisableAttackBox;

    /// <summary>
    /// Built in Start with attackBoxDisableDuration and only advanced while
    /// enableDelayDisableAttackBox is set.
    /// </summary>
    private Timer disableAttackBoxTimer;

    private bool canSmallBoost;

    private bool displayEnergy;

    private float energyRecoverTimer;

    private bool displayPlayerEnergy;

    public bool BoostEnabled
    {
        get { return boostEnabled; }
    }

    public bool DisplayPlayerEnergy
    {
        get { return displayPlayerEnergy; }
        set { SetProperty(ref displayPlayerEnergy, value, "DisplayPlayerEnergy"); }
    }

    public bool DisplayEnergy
    {
        get { return displayEnergy; }
        set { SetProperty(ref displayEnergy, value, "DisplayEnergy"); }
    }

    public float EnergyAmount
    {
        get { return energyAmount; }
        set { SetProperty(ref energyAmount, value, "EnergyAmount"); }
    }

    public float Energy
    {
        get { return energy; }
        set
        {
            // When SetProperty returns false, EnergyAmount is left as it was.
            if (!SetProperty(ref energy, value, "Energy"))
            {
                return;
            }

            // With maxEnergy 100, an energy of 30 gives 0.3. Negative energy shows as 0, and
            // anything above maxEnergy shows as 1.
            EnergyAmount = Mathf.Clamp01(energy / maxEnergy);
        }
    }

    private void Start()
    {
        attackBox.SetEnable(false);
        gaintAttackBox.SetEnable(false);
        accelerationAttackBox.SetEnable(false);
        // Damage dealt through attackBox names the player's GameObject as its sender.
        attackBox.damage.sender = PlayerController.Instance.gameObject;
        Gravity.DataBinding.BindingManager.Instance.AddSource(this, BindName);
        fxLocalPosition = boostFx ? boostFx.transform.localPosition : Vector3.zero;
        // EndBoost resets this back to boostFx after every Boost-type boost.
        runningTimeBoostFx = boostFx;
        disableAttackBoxTimer = new Timer(attackBoxDisableDuration, false);
    }

    private void OnDestroy()
    {
        Gravity.DataBinding.BindingManager.Instance.RemoveSource(this);
    }

    private void Update()
    {
        UpdateSmallBoostTimer();
        UpdateEnergy();
        if (enableDelayDisableAttackBox)
        {
            disableAttackBoxTimer.Update();
            if (disableAttackBoxTimer.IsEnd)
            {
                enableDelayDisableAttackBox = false;
                accelerationAttackBox.SetEnable(false);
            }
        }
    }

    private void UpdateSmallBoostTimer()
    {
        if (enableSmallBoost)
        {
            smallBoostTimer += Time.deltaTime;
            // The check uses a strict comparison, so the small boost ends on the first frame its
            // time passes smallBoostDuration. The timer then goes back to zero for the next small
            // boost.
            if (smallBoostTimer > smallBoostDuration)
            {
                smallBoostTimer = 0f;
                enableSmallBoost = false;
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", false);
                PlayerController.Instance.MoveType = PlayerController.PlayerMoveType.Normal;
                if (PlayerController.Instance.IsDriving)
                {
                    ParticleSystemPlayHelper.PlayFx(carBoostFx, false);
                }

                // Listeners hear this only when the timer runs out.
                smallBoostEnd?.Invoke();
            }
        }
    }

    private void UpdateEnergy()
    {
        if (!canSmallBoost)
        {
            return;
        }

        energyRecoverTimer += Time.deltaTime;
        // Frame times build up and are added in steps longer than 0.1 s. With energyRecoverSpeed 5
        // and 0.12 s built up, energy rises by 0.6.
        if (energyRecoverTimer > 0.1f)
        {
            Energy = Mathf.Clamp(energy + energyRecoverSpeed * energyRecoverTimer, 0f, maxEnergy);
            energyRecoverTimer = 0f;
        }
    }

    public void EnableAccelerationZoneAttack(bool enable,
        GenericAttackType attackType = GenericAttackType.AccelerationAttack)
    {
        if (enable)
        {
            accelerationAttackBox.SetEnable(true);
            accelerationAttackBox.damage.attackType = attackType;
            enableDelayDisableAttackBox = false;
        }
        else
        {
            enableDelayDisableAttackBox = true;
            disableAttackBoxTimer.Reset();
        }
    }

    public void EnableCanSmallBoost(bool flag, OwnerType type)
    {
        // Calling this with either flag refills energy to maxEnergy. Only the bar for the given
        // owner type follows the flag, and the other bar is always hidden.
        canSmallBoost = flag;
        energy = maxEnergy;
        EnergyAmount = 1f;
        switch (type)
        {
            case OwnerType.Car:
                DisplayEnergy = flag;
                DisplayPlayerEnergy = false;
                break;
            case OwnerType.Player:
                DisplayPlayerEnergy = flag;
                DisplayEnergy = false;
                break;
        }
    }

    public void StartBoost(AttackType type = AttackType.None)
    {
        boostEnabled = true;
        // With AttackType.None, only boostEnabled is set.
        switch (type)
        {
            case AttackType.Boost:
                attackBox.SetEnable(true);
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", true);
                if (runningTimeBoostFx)
                {
                    runningTimeBoostFx.gameObject.SetActive(true);
                    runningTimeBoostFx.Play();
                }

                // The LevelManager check lets a boost start in scenes that have no level manager
                // or no current broken road.
                if (LevelManager.Instance && LevelManager.Instance.currentBrokenRoad)
                {
                    LevelManager.Instance.currentBrokenRoad.EnableRoad();
                }

                break;
            case AttackType.Gaint:
                gaintAttackBox.SetEnable(true);
                break;
        }
    }

    public bool CanSmallBoost()
    {
        // StartSmallBoost does not check energy itself, so callers use this first.
        return Energy >= consumeValue;
    }

    public void ResumeEnergy(float number)
    {
        // Adds energy within 0..maxEnergy and plays resumeEnergyFx.
        Energy = Mathf.Clamp(Energy + number, 0f, maxEnergy);
        ParticleSystemPlayHelper.PlayFx(resumeEnergyFx, true);
    }

    public void StartSmallBoost(AttackType type = AttackType.None)
    {
        // A small boost that is already running is not extended or charged again.
        if (enableSmallBoost)
        {
            return;
        }

        if (PlayerController.Instance.IsDriving)
        {
            ParticleSystemPlayHelper.PlayFx(carBoostFx, true);
            // Energy is not clamped here. Spending 10 from 5 leaves -5, and EnergyAmount then
            // shows 0.
            Energy -= carConsumeValue;
        }
        else
        {
            Energy -= consumeValue;
        }

        enableSmallBoost = true;
        CameraEffectManager.GetInstance().StartScreenEffect("Speedline", true);
    }

    public void EndBoost(AttackType type = AttackType.None)
    {
        switch (type)
        {
            case AttackType.Boost:
                // Ending a Boost-type boost damages every IDamageable within damageRadius on
                // damageLayer, using attackBox's damage data.
                var colliders = Physics.OverlapSphere(transform.position, damageRadius, damageLayer);
                foreach (var c in colliders)
                {
                    IDamageable damageable =
                        c.attachedRigidbody ? c.attachedRigidbody.GetComponent<IDamageable>() : c.GetComponent<IDamageable>();
                    if (damageable != null)
                    {
                        damageable.Damage(attackBox.damage);
                    }
                }

                attackBox.SetEnable(false);
                if (runningTimeBoostFx)
                {
                    runningTimeBoostFx.gameObject.SetActive(false);
                    runningTimeBoostFx.Stop();
                }

                runningTimeBoostFx = boostFx;
                break;
            case AttackType.Gaint:
                gaintAttackBox.SetEnable(false);
                break;
        }

        // boostEnabled and the speed-line effect are cleared for every type, including None.
        boostEnabled = false;
        CameraEffectManager.GetInstance().StartScreenEffect("Speedline", false);
    }
}
