/*
 * Runs a melee-style skill whose attack box is enabled only while the skill is active. Hits score
 * dead enemies and are reported to the base class. Bullets handed back through IBulletContainer
 * are parked inactive under freeNode in a queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gravity.IxvoVia;

public class ShootAttackSkill : BaseCharacterSkill, IBulletContainer 
{
	/// <summary>
	/// Set in the inspector; SkillName returns it as is.
	/// </summary>
	public string skillName;

	public AttackBox attackBox;

	public GameObject bulletPrefab;

	public Transform freeNode;

	List<BaseEffect> effects = new List<BaseEffect>();

	Queue<GameObject> freeBulletContainer = new Queue<GameObject>();
	
	public override string SkillName
	{
		get
		{
			return skillName;
		}
	}


	void Awake()
	{
		attackBox.SetEnable(false);
		// Hits from the attack box are credited to the player.
		attackBox.damage.sender = PlayerController.Instance.gameObject;
		base.OnAwake();
		attackBox.DamageEvent += DamageEvent;
	}
	
	
	protected override void OnTakeCharacterSkill()
	{
		attackBox.SetEnable(true);
	}

	protected override void OnCharacterSkillEnd()
	{
		attackBox.SetEnable(false);
	}
	
	
	void DamageEvent(GameObject other)
	{
		IEnemy enemy = other.GetComponent<IEnemy>();
        var data = GameData.Instance;
		// Only an enemy already dead from the hit adds score. Example: with SkillExtraScoreScale
		// 0.5, the base score is multiplied by 1.5.
		if (enemy != null && enemy.IsDead && data)
		{
			data.Score += GameData.CalculateFloatScore(enemy.Score) * (1d + data.dataSource.GetFloatParameter(ModifyDataType.SkillExtraScoreScale));
		}

		IDamageable damageable = other.GetComponent<IDamageable>();
		// Every hit, scoring or not, is passed to the base class, even when the object has no
		// IDamageable.
		OnDamagedTarget(damageable);
	}
    
	public override void ModifyValue(float newDuration)
	{
	}
	
	#region IBulletContainer implementation
	
	public void RecycleBullet(GameObject instance, GameObject prefab)
	{	
		// The bullet is deactivated and reset to freeNode's origin before joining the queue; the
		// prefab argument is not used.
		instance.SetActive(false);
		instance.transform.SetParent(freeNode, false);
		instance.transform.localPosition = Vector3.zero;
		
		freeBulletContainer.Enqueue(instance);
	}
	#endregion
}
