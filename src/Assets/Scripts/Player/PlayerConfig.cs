/*
 * Holds the player's hit points and attack value and publishes changes through data binding. HP is
 * clamped to the range 0 to hpConfig. Reset and ResetWithHP recompute that cap from game data
 * before refilling HP. Setting AttackPoint pushes the new damage into every attack box and into
 * the player's attack controller. BindSource registers the object under BindName so bound views
 * receive the change notices.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class PlayerConfig : BindableMonoBehaviour
{

	public readonly string BindName = "PlayerAttrModel";
    public AttackBox[] attackBoxs;
	public AvailableTargets sliceAttackBox;
	public CounterController counterAttackBox;

	public GameObject flyMovePrefab;
	public GameObject moveOverFxPrefab;

	public float hpConfig;

	private float hp;
	private float normalizedHP;

	private BooleanEvent hurtAnimationEvent = new BooleanEvent ();
	[SerializeField]private float attackPoint;

    public PlayerConfig()
    {
        attackPoint = 1f;
        HP = hpConfig;
    }

	public BooleanEvent HurtAnimationEvent
    {
        get
        {
			return hurtAnimationEvent;
        }
        set
        {
			this.SetProperty (ref hurtAnimationEvent, value, "HurtAnimationEvent");
        }
    }

    public float HP
    {
        get { return hp; }
        set
        {
			// When SetProperty reports no change, the clamp and the HPCount notice are skipped.
			// Otherwise, with hpConfig 100, assigning 130 stores 100 and HPCount reads 100.
			if (!this.SetProperty (ref hp, value, "HP")) return;
            hp = Mathf.Clamp(hp, 0, hpConfig);

			NotifyPropertyChanged ("HPCount");
        }
    }

	public int HPConfig {
		get {
			return Mathf.RoundToInt (hpConfig);
		}
	}

	public int HPCount {
		get {
			return Mathf.RoundToInt (HP);
		}
	}

    /// <summary>
    /// This value is stored on its own; nothing in this class derives it from HP.
    /// </summary>
    public float NormalizedHP
    {
		get
        {
			return normalizedHP;
        }
        set
        {
			this.SetProperty (ref normalizedHP, value, "NormalizedHP");
        }
    }

	public bool IsDead
    {
        get
        {
            return hp <= 0;
        }
    }

    public float AttackPoint
    {
        get
        {
			return attackPoint;
        }
        set
        {
			// The weapon bonus is added here, so pass the base value. Setting 10 with WeaponATK 5
			// stores 15, and with a MechaAttackScale of 0.2 the mecha damage becomes 15 × 1.2 =
			// 18.
			attackPoint = value +  LocalMode.Instance.WeaponATK;
            foreach (AttackBox box in attackBoxs)
            {
				box.damage.damagePoint = attackPoint;
            }

			sliceAttackBox.args.damagePoint = attackPoint;
			counterAttackBox.args.damagePoint = attackPoint;

			var attackController = PlayerController.Instance.attackController;
			var mechaAtkScale = GameData.Instance.dataSource.GetFloatParameter(ModifyDataType.MechaAttackScale);
			attackController.mechaDamage.damagePoint = attackPoint * (1 + mechaAtkScale);
			attackController.damage.damagePoint = attackPoint;
        }
    }

    /// <summary>
    /// Raises the cap when the request exceeds it, so HP is not clamped below the request. With
    /// hpConfig 80, ResetWithHP(120) makes both values 120. Does nothing when GameData is missing.
    /// </summary>
    public void ResetWithHP(float hp)
    {
		var data = GameData.Instance;
		if (data == null) {
			return;
		}
        if (hp > hpConfig)
        {
            hpConfig = hp;
			NotifyPropertyChanged ("HPConfig");
        }
        HP = hp;
    }

    public void Reset()
    {
		var data = GameData.Instance;
		if (data == null) {
			return;
		}

		var hp = data.dataSource.GetFloatParameter (ModifyDataType.Hp);
		var extraHP = data.dataSource.GetFloatParameter (ModifyDataType.ExtraHP);
		hpConfig = hp + extraHP;
		HP = hpConfig;
		NotifyPropertyChanged ("HPConfig");
    }

	public void BindSource(bool isBind = true) {
		var mgr = BindingManager.Instance;
		if (isBind) {
			mgr.AddSource (this, BindName);
		} else {
			mgr.RemoveSource (this);
		}
	}

    /// <summary>
    /// Spends one stored hurt-resume charge per call. It adds HURT_HP_RESUME_POINT, which the HP
    /// setter still caps, and writes back the count minus one. If the GUI exists, it also flies an
    /// effect from the player to the HP display.
    /// </summary>
    public void ApplyHurtResumeHpAbility()
    {
        var gameDataSource = GameData.Instance ? GameData.Instance.dataSource : null;
        if (gameDataSource == null)
            return;
        var nHurtResumeHpTimes = gameDataSource.GetFloatParameter(ModifyDataType.HurtResumeHPTimes);
        if (nHurtResumeHpTimes > 0)
        {
            HP += GameData.HURT_HP_RESUME_POINT;
            gameDataSource.SetFloatParameter(nHurtResumeHpTimes-1, ModifyDataType.HurtResumeHPTimes);

            if (GameGUIInstance.Instance == null)
                return;
            var end = GameGUIInstance.Instance.hpTarget.position;
            var start = this.transform.position;
            GameElementSplineMove.Instance.CreateSplineMoveItemInGUISpace(flyMovePrefab, start, end, null, moveOverFxPrefab);
        }
    }



}
