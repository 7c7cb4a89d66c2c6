/*
 * Runs a character skill that damages everything within damageRadius when it starts and again when
 * it ends, dropping coins from whatever it hits. While it is active, the character model is
 * swapped for a skill model and a bullet is fired. The player's sensor and attack box feed
 * DamageEvent and DropCoin. The FurySkillModelSwitcher on the current character is looked up on
 * first use and kept, so later activations reuse it.
 */
using System;
using UnityEngine;

public class FurySkill : BaseCharacterSkill
{
	/// <summary>
	/// Damage for the opening blast; the closing blast uses a clone of it with the additional
	/// effect removed.
	/// </summary>
	public DamageArgs args;

	public float damageRadius;

	public LayerMask layerMask;
	public ParticleSystem startFx;

	public AttackBox attckBox;

	public SensorController attackSensor;

	public ParticleSystem leftAttackFx;
	public ParticleSystem rightAttackFx;

	public GameObject dropGoldPrefab;
	public int dropNumber;
	public int numberRandom;
	

	public GameObject bulletPrefab;
	public Vector3 bulletOffset;
	CustomizationController customization;

	FurySkillModelSwitcher modelSwitcher;
	
	private readonly string skillName = "FurySkill";
	public override string SkillName
	{
		get
		{
			return skillName;
		}
	}

	private void Awake()
	{
		// The player is recorded as the sender of both the blast damage and the attack box damage,
		// so hits are credited to the player.
		args.sender = PlayerController.Instance.gameObject;
		base.OnAwake();
		attckBox.SetEnable(false);
		// Sensor hits replay the skill model's attack animation and are reported to the base
		// class; attack box hits only drop coins.
		attackSensor.TriggerEnter += new Action<Collider>(this.DamageEvent);
		attckBox.damage.sender = PlayerController.Instance.gameObject;
		attckBox.DamageEvent += DropCoin;
		customization = PlayerController.Instance.customization;
	}

	
	private void DamageEvent(Collider obj)
	{
		// modelSwitcher is null until the first activation, so early sensor hits skip the
		// animation but still count as damage.
		if (modelSwitcher)
			modelSwitcher.skillAnimator.SetTrigger("Attack");
		IDamageable value = obj.GetComponent<IDamageable>();
		base.OnDamagedTarget(value);
	}

	protected override void OnTakeCharacterSkill()
	{


        if (GameAudioManager.GetInstance())
        {

        }

		startFx.gameObject.SetActive(true);
		startFx.Play();

		// Opening blast: every collider on layerMask within damageRadius of the skill is hit once
		// with the full args.
		Collider[] collider = Physics.OverlapSphere(transform.position, damageRadius, layerMask);

		foreach (var item in collider)
		{
			IDamageable damageAbleCache = null;
			// When the collider belongs to a rigidbody, IDamageable is read from the body's
			// object, so child colliders still reach the damageable component.
			if (item.attachedRigidbody)
			{
				damageAbleCache = item.attachedRigidbody.GetComponent<IDamageable>();
			}
			else
			{
				damageAbleCache = item.GetComponent<IDamageable>();
			}

			if (damageAbleCache != null)
			{
				damageAbleCache.Damage(args);
			}

			// Coins drop for each collider in range, even one with no IDamageable.
			DropCoin(item.gameObject);
		}

		attckBox.SetEnable(true);		
		
		// If the current character has no switcher, the method returns here, so no model swap,
		// animation or bullet happens, although the attack box stays enabled.
		if (modelSwitcher == null)
		{
			modelSwitcher = customization.currentCharacter.GetComponent<FurySkillModelSwitcher>();
			if (modelSwitcher == null)
				return;		
		}

		// Animation events from the skill model are sent on to this skill's transform.
		modelSwitcher.eventRedirector.target = this.transform;

		modelSwitcher.SwitchToSkillModel(true);
		modelSwitcher.skillAnimator.SetTrigger("Skill");
		// Updating the animator at once applies the "Skill" trigger in this frame rather than the
		// next.
		modelSwitcher.skillAnimator.Update(Time.deltaTime);
		SkillShoot();
	}

	protected override void OnCharacterSkillEnd()
	{
        if (GameAudioManager.GetInstance())
        {

        }
		attckBox.SetEnable(false);
		if (modelSwitcher)
			modelSwitcher.SwitchToSkillModel(false);
		
		// Cloning keeps args unchanged for the next activation while the closing blast drops its
		// additional effect.
		DamageArgs damageArgs = args.Clone();
		damageArgs.additionalEffect = AdditionalEffect.None;

		Collider[] collider = Physics.OverlapSphere(transform.position, damageRadius, layerMask);

		foreach (var item in collider)
		{
			IDamageable damageAbleCache = null;
			if (item.attachedRigidbody)
			{
				damageAbleCache = item.attachedRigidbody.GetComponent<IDamageable>();
			}
			else
			{
				damageAbleCache = item.GetComponent<IDamageable>();
			}
			
			if (damageAbleCache != null)
			{
				damageAbleCache.Damage(damageArgs);
			}
		}
	}

	
	private void SkillShoot()
	{
		var obj = Instantiate(bulletPrefab);			
		var cotrl = obj.GetComponent<FurySkillBullet>();
        var player = PlayerController.Instance;
		// The bullet gets the player's center spline, a start point offset from the player, and
		// this skill as its owner.
		cotrl.Init(player.GetCenterSpline(), player.transform.position + bulletOffset, this);		
	}


	private void PlayFx(string message)
	{
		// Only "Left" and "Right" play an effect; any other message is ignored.
		if (message == "Left")
		{
			leftAttackFx.gameObject.SetActive(true);
			leftAttackFx.Play();
		}
		else if (message == "Right")
		{
			rightAttackFx.gameObject.SetActive(true);
			rightAttackFx.Play();
		}
	}
	
	public void DropCoin(GameObject other)
	{
		// Random.Range with ints excludes the upper bound: dropNumber 5 and numberRandom 2 give 3
		// to 6 coins. A result of zero or less drops none.
		for (int num = UnityEngine.Random.Range(this.dropNumber - this.numberRandom, this.dropNumber + this.numberRandom); num > 0; num--)
		{
			CollectableItemSpawner.Instance.SpawnCoin(dropGoldPrefab, other.transform.position, true);
		}
	}
}
