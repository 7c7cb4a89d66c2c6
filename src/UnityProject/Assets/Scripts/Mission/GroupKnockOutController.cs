/*
 * Handles a group obstacle that strong attacks knock out as a whole. Damage accepts only bomb,
 * player skill, boost, special skill and hunting car attacks. It then stops movement, disables the
 * collider and shadow, optionally drops coins, knocks out each element with a randomly offset
 * animation, spawns the bomb effect and adds score and coins. ActiveInstance restores the
 * collider, shadow and element transforms, but only once DeActiveInstance has run at least once.
 */
using UnityEngine;

public class GroupKnockOutController : MonoBehaviour, IMultipleElement, IRecyclableInstance, IDamageable 
{
	public float score = 1f;
	[Header("Collide Fx")]
	public GameObject bombFx;
	public Vector3 offset;

	public string animationName;
	public KnockOutController[] elements;

	internal GameObject spriteShadow;
	internal Obstacle obstacle;

	private bool markedRecycled = false;

	private void Start()
	{
		SpriteShadow shadow = GetComponentInChildren<SpriteShadow>();
		if (shadow)
		{
			spriteShadow = shadow.gameObject;
		}
		
		obstacle = GetComponentInChildren<Obstacle>();
	}

	// IDamageable
	public bool Damage(DamageArgs args)
	{
		if (args.attackType == GenericAttackType.GPEBombAttack 
		    || args.attackType == GenericAttackType.PlayerSkill
		    || args.attackType == GenericAttackType.PlayerBoost
		    || args.attackType == GenericAttackType.PlayerSpecialSkill
		    || args.attackType == GenericAttackType.HuntingCar)
		{
			// DontRequireReceiver means the call has no effect, and raises no error, when nothing
			// on the object handles StopMove.
			gameObject.SendMessage("StopMove", null, SendMessageOptions.DontRequireReceiver);
			DeActiveInstance();

            if (args.additionalEffect == AdditionalEffect.DropCoinAttack)
            {
                if (args.overrideDropNumber)
                {
                    GameElementSplineMove.Instance.StartInstantiateModel(args.overridedNumber, false);
                }
                else
                {
                    // Without an override, a coin-drop attack spawns 5 coins.
                    GameElementSplineMove.Instance.StartInstantiateModel(5, false);
                }
            }

			foreach (KnockOutController element in elements)
			{
				// Each element is given this group as its owner before it takes the same damage
				// args.
				element.owner = this;
				float animationOffset = UnityEngine.Random.Range(0.0f, 1.0f);
				if (element.animator)
				{
					element.animator.Play(animationName, 0, animationOffset);
				}
				element.Damage(args);
			}

			if (bombFx)
			{
				ParticlePool.Instance.CreateFx(bombFx, transform.position + offset, transform.rotation);
			}
			Statistic();
			return true;
		}
		// Any other attack type returns false and leaves the group intact.
		return false;
	}

	// IRecyclableInstance
	public void ActiveInstance()
	{
		if (!markedRecycled)
		{
			return;
		}

		GetComponent<Collider>().enabled = true;
		if (spriteShadow)
		{
			spriteShadow.SetActive(true);
		}

		foreach (KnockOutController element in elements)
		{
			element.ResetTransform();
		}
	}

	public void DeActiveInstance()
	{
		GetComponent<Collider>().enabled = false;
		if (spriteShadow)
		{
			spriteShadow.SetActive(false);
		}

		markedRecycled = true;
	}
	
	/// <summary>
	/// Score grows by the extra obstacle score plus the converted base score, but the popups show
	/// only the extra values, truncated to int, so an extra of 2.7 shows as 2.
	/// </summary>
	private void Statistic()
	{
		GameData gameData = GameData.Instance;
		if (gameData)
		{
			GameDataSourceModel dataSource = gameData.dataSource;
			float scoreResult = dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DamageObstacleExtraScore);
			gameData.Score += scoreResult + GameData.CalculateFloatScore(score);

			float coinResult = dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DamageObstacleExtraCoin);
			gameData.GoldNumber += coinResult;
			ScoreAddController.Instance.AddScoreItem((int)scoreResult);
			ScoreAddController.Instance.AddCoinItem((int)coinResult);
		}
	}

	public int ElementCount
	{
		get { return elements.Length; }
	}

	public GameObject GameObject
	{
		get { return gameObject; }
	}
}
