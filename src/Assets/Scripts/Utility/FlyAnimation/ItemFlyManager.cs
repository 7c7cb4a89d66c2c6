/*
 * Scene-wide access point for reward fly effects. It hands out the target transform for a target
 * type and resolves sprites by name, first from the IconNameConverter found in Awake and then from
 * SpriteManager.
 */
using UnityEngine;
using UnityEngine.UI;

// 统一管理飞奖励道具的
public class ItemFlyManager : MonoBehaviour
{
	private static ItemFlyManager instance;
	public static ItemFlyManager Instance
	{
		get
		{
			// Unity's bool conversion is also false for a destroyed object, so a stale reference
			// triggers a new scene search.
			if (instance == false)
			{
				instance = GameObject.FindObjectOfType<ItemFlyManager>();
			}

			return instance;
		}
	}

	public Transform flyItemParent;

	public enum TargetType
	{
		Heart,
		Collect,

        Coin,
	}

    /// <summary>
    /// 大概飞行时间
    /// </summary>
    public float maxFlyDuration = 1f;

	[Header("Target")]
	public Transform heartTarget;

    public Transform collectTarget;
    public Transform coinTarget;

    private IconNameConverter iconTable;

	private void Awake()
	{
		instance = this;

		iconTable = GameObject.FindObjectOfType(typeof(IconNameConverter)) as IconNameConverter;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public Transform GetTarget(TargetType targetType)
	{
		switch (targetType)
		{
			case TargetType.Heart:
				return heartTarget;
			case TargetType.Collect:
				return collectTarget;
			case TargetType.Coin:
				return coinTarget;
		}

		// Reached only for a value outside the three enum members.
		return null;
	}

	public Sprite GetSprite(string name)
	{
		Sprite sprite = null;

		sprite = iconTable.GetSpriteInAtlas(name);
		if (sprite == null)
		{
			sprite = BaseSingleton<SpriteManager>.Instance.GetSprite(name);
		}

		return sprite;
	}
}
