/*
 * Builds the player's visible models (character, pet and mecha) from prefabs loaded out of fixed
 * Resources folders by asset name. It also exposes a few string and color properties through the
 * data-binding base class. LoadModel is the entry point. When external data is on, it first copies
 * the names and levels from BagManager, because ChangeCharacter reads bulletLevel and
 * characteristicLevel. It then calls ChangeCharacter, ChangePet and ChangeMecha, and last sets the
 * avatar icon from roleConfig. The mecha is built inactive, and ChangeToMechaState later swaps
 * which of the two models is shown. Start registers this object with BindingManager under
 * BindName, and OnDestroy removes it.
 */
using System;
using UnityEngine;
using Gravity.DataBinding;

public class CustomizationController : BindableMonoBehaviour
{
	private static readonly string BindName = "CustomizationController";

	private const string WeaponPrefabPath = "Weapons/";
	private const string PetPrefabPath = "PetPrefabs/";
	private const string CharacterPrefabPath = "CharacterPrefabs/";
	private const string MechaPrefabPath = "MechaPrefabs/";
	private const string cageName = "Cage";
	private const string GoalZonePrefabPath = "GoalPrefab/";

	public string weaponName;
	public string petName;
	public string currentName;
	public string mechaName;

	public Transform attackFxPoint;
	public Transform airAttackFxPoint;

	public CharactorCustomer customer;
	public Transform petPoint;
	public Transform springAttachPoint;

	/// <summary>
	/// Entries are matched to currentName by the enum member's name in LoadModel; the first match
	/// supplies the avatar icon.
	/// </summary>
	public RoleChangeConfig[] roleConfig;

	public Transform[] skillAttachPoints;

	public bool enableDebug;
	public Rect windowRect;
	public bool enableDebugWindow;
	public bool useExternalData;

	Animator cageAnimator;
	public Animator CageAnimator
	{
		get
		{
			return cageAnimator;
		}
	}

	internal GameObject currentMecha;
	internal GameObject currentWeapon;
	GameObject currentWeaponPrefab;

	internal GameObject currentCharacter;
	GameObject currentCharacterPrefab;

	internal GameObject currentPet;
	GameObject currentPetPrefab;
	internal PetSkillEffect currentPetEffect;

	GameObject currentMechaPrefab;

	public bool needWeapon = true;
	public bool needPet = true;
	public bool needMecha = true;

	ParticleSystem weaponFx;

	public enum CharacterName
	{
		None = 0,
		MC_Green = 1,
		MC_Red = 2,
		MC_Lek = 3,
		MC_Brother = 4,
		MC_White = 5,
		MC_Tom = 6,
	}

	public void LoadModel()
	{
		// && binds tighter than ||, so this reads (GameData present and its UseExternalData set)
		// or the local useExternalData flag; the local flag alone is enough.
		if (GameData.Instance && GameData.Instance.UseExternalData || useExternalData)
		{
			var instance = BagManager.Instance;
			currentName = instance.CurrentCharacterItem.AssetName;
			mechaName = instance.CurrentMechaItem.AssetName;
			characteristicLevel = instance.CurrentMechaItem.StarLevel;
			// StarLevel is cast straight to the enum, e.g. 2 becomes Medium; a value outside 1–3
			// matches no case in ChangeCharacter's switch.
			bulletLevel = (BulletLevel)instance.CurrentMechaItem.StarLevel;
			// A missing pet item leaves petName null, and ChangePet then returns without touching
			// the current pet.
			petName = instance.CurrentPetItem != null ? instance.CurrentPetItem.AssetName : null;
		}
		ChangeCharacter(currentName);
		if (needPet)
		{
			ChangePet(petName);
		}
		if (needMecha)
		{
			ChangeMecha(mechaName);
		}
		// If no entry matches, AvatarIcon keeps its earlier value.
		for (int i = 0; i < roleConfig.Length; i++)
		{
			if (roleConfig[i].characterName.ToString() == currentName)
			{
				AvatarIcon = roleConfig[i].avatarIconName;
				break;
			}
		}
	}

	/// <summary>
	/// An empty name keeps the existing pet. Otherwise the old instance is destroyed and the new
	/// one is pinned to petPoint with an identity local transform.
	/// </summary>
	void ChangePet(string petName)
	{
		if (string.IsNullOrEmpty(petName))
		{
			return;
		}
		var prefab = GetPetPrefab(petName);
		if (currentPet != null)
		{
			Destroy(currentPet);
			currentPet = null;
		}
		currentPetPrefab = prefab;
		var newPet = Instantiate(prefab);
		newPet.transform.SetParent(petPoint);
		newPet.transform.localPosition = Vector3.zero;
		newPet.transform.localScale = Vector3.one;
		newPet.transform.localRotation = Quaternion.identity;

		// The pet's ModelEventHandler is switched off, so the pet does not act on its own model
		// events here.
		var handler = newPet.GetComponent<ModelEventHandler>();
		if (handler)
		{
			handler.enabled = false;
		}
		currentPet = newPet;
		// Cached so PlayPetEffect can trigger the skill effect; it stays null if the prefab has no
		// PetSkillEffect.
		currentPetEffect = currentPet.GetComponent<PetSkillEffect>();
		var autoAnimate = currentPet.GetComponent<AutoAnimate>();
		if (autoAnimate)
		{
			autoAnimate.inGamePet = true;
		}
	}

	/// <summary>
	/// Same replace-and-reset pattern as ChangePet, but the mecha is parented to this object and
	/// starts inactive until ChangeToMechaState(true).
	/// </summary>
	void ChangeMecha(string mechaName)
	{
		if (string.IsNullOrEmpty(mechaName))
		{
			return;
		}
		var prefab = GetMechaPrefab(mechaName);
		if (currentMecha != null)
		{
			Destroy(currentMecha);
			currentMecha = null;
		}
		currentMechaPrefab = prefab;
		var newPet = Instantiate(prefab);
		newPet.transform.SetParent(transform);
		newPet.transform.localPosition = Vector3.zero;
		newPet.transform.localScale = Vector3.one;
		newPet.transform.localRotation = Quaternion.identity;
		currentMecha = newPet;

		// Animation events raised on the model are forwarded to the player, so the player's
		// handlers receive them.
		var eventRedirect = currentMecha.GetComponent<EventRedirector>();
		if (eventRedirect)
		{
			eventRedirect.target = PlayerController.Instance.transform;
		}
		currentMecha.SetActive(false);
	}

	void ChangeCharacter(string characterName)
	{
		if (string.IsNullOrEmpty(characterName))
		{
			return;
		}
		var prefab = GetCharacterPrefab(characterName);
		if (currentCharacter != null)
		{
			Destroy(currentCharacter);
			currentCharacter = null;
		}
		currentCharacterPrefab = prefab;
		var newPet = Instantiate(prefab);
		newPet.transform.SetParent(transform);
		newPet.transform.localPosition = Vector3.zero;
		newPet.transform.localScale = Vector3.one;
		newPet.transform.localRotation = Quaternion.identity;
		currentCharacter = newPet;
		// customer is replaced with the new model's component; the Medium case and AttachAttackFx
		// read from it.
		customer = currentCharacter.GetComponent<CharactorCustomer>();
		// Each level changes only some settings. Normal clears the lock-on prefab and turns
		// multiple bullets off. Medium sets the lock-on prefab to the character's missile and
		// leaves the multi-bullet flag alone. Max turns multi-bullet on and leaves the lock-on
		// prefab alone. The field's default of 0 matches no case.
		switch (bulletLevel)
		{
			case BulletLevel.Normal:
				PlayerController.Instance.attackController.targetLockPrefab = null;
				PlayerController.Instance.attackController.enableMultipleBukllet = false;
				break;
			case BulletLevel.Medium:
				PlayerController.Instance.attackController.targetLockPrefab = customer.missile;
				break;
			case BulletLevel.Max:
				PlayerController.Instance.attackController.enableMultipleBukllet = true;
				break;
		}
		var eventRedirect = currentCharacter.GetComponent<EventRedirector>();
		if (eventRedirect)
		{
			eventRedirect.target = PlayerController.Instance.transform;
		}
		if (PlayerController.Instance)
		{
			PlayerController.Instance.UpdatePlayerAnimator(newPet);
		}
		if (SkillHintController.Instance)
		{
			SkillHintController.Instance.LoadSkillResource(characterName);
		}
		// characteristicLevel stays 1 unless LoadModel copied a StarLevel from BagManager.
		var controller = currentCharacter.GetComponent<CharacteristicsController>();
		if (controller)
		{
			controller.SetEnableCharacteristics(characteristicLevel);
		}
	}

	/// <summary>
	/// Exactly one of the two models is left active. The ref parameters receive the Animator and
	/// AnimatorStateController of whichever model is now shown. Both currentMecha and
	/// currentCharacter must already exist.
	/// </summary>
	public void ChangeToMechaState(bool flag, ref Animator animator, ref AnimatorStateController animatorStateController)
	{
		if (flag)
		{
			currentMecha.SetActive(true);
			animator = currentMecha.GetComponent<Animator>();
			animatorStateController = currentMecha.GetComponent<AnimatorStateController>();
			currentCharacter.SetActive(false);
		}
		else
		{
			currentMecha.SetActive(false);
			animator = currentCharacter.GetComponent<Animator>();
			animatorStateController = currentCharacter.GetComponent<AnimatorStateController>();
			currentCharacter.SetActive(true);
		}
	}

	public void SetEnableWeaponFx(bool enable)
	{
		ParticleSystemPlayHelper.PlayFx(weaponFx, enable);
	}

	public void SetEnableBossBattleItem(bool enable)
	{
	}

	private string skillHintIcon;
	/// <summary>
	/// Setters route through SetProperty with the property's own name as a literal; keep that
	/// string in step if a property is renamed.
	/// </summary>
	public string SkillHintIcon
	{
		get { return skillHintIcon; }
		set
		{
			SetProperty(ref skillHintIcon, value, "SkillHintIcon");
		}
	}

	private string avatarIcon;
	public string AvatarIcon
	{
		get { return avatarIcon; }
		set
		{
			SetProperty(ref avatarIcon, value, "AvatarIcon");
		}
	}

	/// <summary>
	/// Serializable so the roleConfig array can be filled in the Unity inspector.
	/// </summary>
	[Serializable]
	public class RoleChangeConfig
	{
		public CharacterName characterName;
		public string skillIconName;
		public string avatarIconName;
		public Color skillColor;
		public string skillBackgroundName;
	}

	/// <summary>
	/// A null modelPoint falls back to this transform. The model shown is the other hero: MC_Green
	/// when currentName is MC_Red, and MC_Red for any other name. It is loaded from the GoalPrefab
	/// folder and must carry an Animator, since Idle is played on layer 0.
	/// </summary>
	public GameObject CreateCharacterPrefabInGameOver(Transform modelPoint)
	{
		if (modelPoint == null)
		{
			modelPoint = transform;
		}
		string charName = currentName == CharacterName.MC_Red.ToString() ? CharacterName.MC_Green.ToString() : CharacterName.MC_Red.ToString();

		var charPref = GetGoalZonePrefab(charName);
		var newGO = Instantiate(charPref);
		newGO.transform.SetParent(modelPoint);
		newGO.transform.localPosition = Vector3.zero;
		newGO.transform.localScale = Vector3.one;
		newGO.transform.localRotation = Quaternion.identity;

		var anim = newGO.GetComponent<Animator>();
		anim.Play("Idle", 0);

		return newGO;
	}

	/// <summary>
	/// The cage lives in the character folder, at CharacterPrefabs/Cage.
	/// </summary>
	public GameObject GetCagePrefab()
	{
		var resource = Resources.Load<GameObject>(string.Format("{0}{1}", CharacterPrefabPath, cageName));
		return resource;
	}

	public GameObject GetGoalZonePrefab(string name)
	{
		var resource = Resources.Load<GameObject>(string.Format("{0}{1}", GoalZonePrefabPath, name));
		return resource;
	}

	/// <summary>
	/// Resources.Load returns null when no asset matches the path. The Change methods pass the
	/// result straight to Instantiate, which does not accept null.
	/// </summary>
	public GameObject GetCharacterPrefab(string name)
	{
		var resource = Resources.Load<GameObject>(string.Format("{0}{1}", CharacterPrefabPath, name));
		return resource;
	}

	public GameObject GetMechaPrefab(string name)
	{
		var resource = Resources.Load<GameObject>(string.Format("{0}{1}", MechaPrefabPath, name));
		return resource;
	}

	public GameObject GetWeaponPrefab(string name)
	{
		var resource = Resources.Load<GameObject>(string.Format("{0}{1}", WeaponPrefabPath, name));
		return resource;
	}

	public GameObject GetPetPrefab(string name)
	{
		var resource = Resources.Load<GameObject>(string.Format("{0}{1}", PetPrefabPath, name));
		return resource;
	}

	public void EnableWeaponModel(bool flag)
	{
		if (currentWeapon == null)
		{
			return;
		}
		currentWeapon.SetActive(flag);
	}

	public void PlayPetEffect()
	{
		if (currentPetEffect == null)
		{
			return;
		}
		currentPetEffect.PlaySkillFx();
	}

	/// <summary>
	/// Values start at 1, so the default bulletLevel field value of 0 is not a named member.
	/// </summary>
	public enum BulletLevel
	{
		Normal = 1,
		Medium = 2,
		Max = 3
	}

	string skillBackgroundName;
	public string SkillBackgroundName
	{
		get { return skillBackgroundName; }
		set
		{
			SetProperty(ref skillBackgroundName, value, "SkillBackgroundName");
		}
	}

	Color skillBackground;
	public Color SkillBackground
	{
		get { return skillBackground; }
		set
		{
			SetProperty(ref skillBackground, value, "SkillBackground");
		}
	}

	/// <summary>
	/// Registration makes the bindable properties visible to bindings under BindName; OnDestroy
	/// removes this source again.
	/// </summary>
	void Start()
	{
		var manager = Gravity.DataBinding.BindingManager.Instance;
		manager.AddSource(this, BindName);
	}

	private void OnDestroy()
	{
		var manager = Gravity.DataBinding.BindingManager.Instance;
		manager.RemoveSource(this);
	}

	BulletLevel bulletLevel;
	int characteristicLevel = 1;

	/// <summary>
	/// Reads from customer, so it only works after ChangeCharacter has set it. Without an
	/// AttackFxOverrider on the character, the player's current effects are kept.
	/// </summary>
	private void AttachAttackFx()
	{
		var fxHolder = customer.GetComponent<AttackFxOverrider>();
		if (fxHolder)
		{
			PlayerController.Instance.sliceFx = fxHolder.attackFx;
			PlayerController.Instance.airAttackFx = fxHolder.airAttackFx;
		}
		return;
	}
}
