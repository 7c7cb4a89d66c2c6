/*
 * Obstacle that breaks when it is hit by an accepted attack type. Damage checks the type, then
 * forwards the element's lane-switch overrides to the player. It then spawns the break effect
 * tinted with this element's material, optionally drops coins, and calls Kill and Statistic to add
 * score and coins.
 */
using UnityEngine;
/// <summary>
/// A breakable element is the elements that can be breaked
/// </summary>
public class BreakableEnement : Obstacle, IDamageable
{
    public GenericAttackType[] acceptAttackType;
    public GameObject brokenFx;
	public Material material;
	internal GameElementExtension laneSwitchComponent;
	public float score = 1f;
	public float multiplier = 1f;
	public int dropCoinNumber = 3;

    protected virtual void Start()
    {
		// A component assigned beforehand is kept; otherwise one is looked up on this object.
		if (laneSwitchComponent == null)
		{
			laneSwitchComponent = GetComponent<GameElementExtension>();
		}
    }
	#region Public Methods

	/// <summary>
	/// 当物体受到攻击时候摧毁
	/// </summary>
	/// <param name="args"></param>
	/// <returns></returns>
	public bool Damage(DamageArgs args)
    {
        // Rejected attack types return false and leave the element in place.
        if (!CheckAttackType(args)) return false;
		//break this element
		if (laneSwitchComponent)
		{
			foreach (var laneSwitch in laneSwitchComponent.laneSwitchItems)
			{
				PlayerController.Instance.OverrideLaneSwitch(laneSwitch.overrideLaneSwitch, laneSwitch.overrideSegment, laneSwitch.overrideType);
			}
		}


		if (brokenFx)
		{
			GameObject fx = ParticlePool.Instance.CreateFx(brokenFx, transform.position, transform.rotation);
			// The pooled effect may be null; its wreck controller, if any, receives this element's
			// material.
			var wreck = fx ? fx.GetComponent<WreckFxMaterialController>() : null;
			if (wreck && material)
			{
				wreck.SetMaterial(material);
			}
		}
		
		if (args.additionalEffect == AdditionalEffect.DropCoinAttack && GameElementSplineMove.Instance)
		{
			// The attack can override the drop count; for example, overridedNumber 5 replaces
			// dropCoinNumber 3.
			if (args.overrideDropNumber)
				GameElementSplineMove.Instance.StartInstantiateModel(args.overridedNumber);
			else
				GameElementSplineMove.Instance.StartInstantiateModel(dropCoinNumber);
		}
		Kill();
		Statistic();
		return true;
    }
	public override void ActiveInstance()
	{
		base.ActiveInstance();
		// Reset on reuse so that a multiplier raised in a previous life does not carry over.
		multiplier = 1;
	}


	#endregion

	#region Private Methods

	bool CheckAttackType(DamageArgs args)
    {
        // These three types are always accepted, whatever acceptAttackType holds.
        if (args.attackType == GenericAttackType.PlayerBoost)
            return true;
        if (args.attackType == GenericAttackType.PlayerSpecialSkill)
            return true;
		if (args.attackType == GenericAttackType.GPEBombAttack)
			return true;
		foreach (var item in acceptAttackType)
        {
            if (args.attackType == item)
                return true;
        }
        return false;

    }

	void Statistic()
	{
		var gameData = GameData.Instance;
		if (gameData)
		{
			var dataSource = gameData.dataSource;
			var extraScore = dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DamageObstacleExtraScore);
			// Example: extraScore 2, score 1 and multiplier 3 add 2 plus CalculateFloatScore(3).
			gameData.Score+= extraScore + GameData.CalculateFloatScore(score * multiplier);

			var extraCoin = dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DamageObstacleExtraCoin);
			gameData.GoldNumber += extraCoin;

			// The popups show only the extra amounts, truncated to int.
			ScoreAddController.Instance.AddScoreItem((int)extraScore);
			ScoreAddController.Instance.AddCoinItem((int)extraCoin);
		}
	}
	#endregion
}
