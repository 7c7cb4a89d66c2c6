/*
 * Keeps the single player-state object that UI data binding reads. InitInstance creates a
 * PlayerMessage, subscribes to its change events and to the server's player-data push, and
 * registers this object as a data modifier. Pushed buffers are deserialized into that message. Its
 * change events are re-raised here under the property names bound by the UI, or forwarded to the
 * bag and game-data managers. Most properties read straight from the message, so InitInstance must
 * run before they are used. ClearInstance undoes the manager and push registrations.
 */
using System;
using UnityEngine;
using DevTools;
using Random = UnityEngine.Random;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using PartLocation = Gravity.IxvoVia.MechaPart;
using Lidgren.Network;

public class PlayerCharacter : BindableObject, IDataModifier
{
	public const string BindingName = "PlayerInfo";

	private string recoveryTimeStr;

	long rank;

	// 進入遊戲後，顯示玩家有登入獎勵可以領
	bool isPopSignInPanel;

	// 玩家前一個天梯時期
	LadderTournamentGroup lastLadderGroup;

	public string ladderRank;
	public long ladderGroupRank;
	public long currentNodeRank;
	public PopupCondition needPopupCondition;
	internal bool disableEndlessgachaboxTipPop;

	ClientService clientService;
	PlayerMessage playerMsg;

	#region private constructor
	PlayerCharacter()
	{
	}

	/// <summary>
	/// The static field is initialised when Nested is first touched, which is the first read of
	/// Instance, and the type initialiser runs it once.
	/// </summary>
	class Nested
	{
		internal static readonly PlayerCharacter instance = new PlayerCharacter();
	}
	#endregion

	#region public properties
	public long Rank
	{
		get { return rank; }
		set { this.SetProperty(ref rank, value, "Rank"); }
	}

	public bool IsPopSignInPanel
	{
		get { return isPopSignInPanel; }
		set { isPopSignInPanel = value; }
	}

	public LadderTournamentGroup LastLadderGroup
	{
		get { return lastLadderGroup; }
		set { lastLadderGroup = value; }
	}

	public string PlayerName
	{
		get
		{
			// A player whose UserID equals their Username gets a fixed prefix in front of the
			// name; for example, ID "8812" with username "8812" shows the prefix followed by
			// "8812".
			if (playerMsg.UserID == playerMsg.Username)
			{
				return "游客" + playerMsg.Username;
			} else
			{
				return playerMsg.Username;
			}
		}
	}

	public string PlayerIcon
	{
		get
		{
			if (string.IsNullOrEmpty(playerMsg.UserIcon))
			{
				// Null or empty icon names fall back to the default avatar sprite.
				return "icon_Character_Avatar_1";
			}
			return playerMsg.UserIcon;
		}
	}

	public LadderTournamentGroup PlayerLadderGroup
	{
		get { return playerMsg.CurrentLadderGroup; }
	}

	public string PlayerLadderIcon
	{
		get
		{
			return GameDataSet.Instance.GetLadderGroupData(PlayerLadderGroup).IconName;
		}
	}

	public string PlayerLadderNumber
	{
		get
		{
			// Builds a text key from the tier digit; for example, Gold3 maps to 2, which gives
			// "txt_ladder_2".
			return string.Format("txt_ladder_{0}", ConvertLadderTournamentGroupToNumber(PlayerLadderGroup));
		}
	}

	public string PlayerLadderName
	{
		get
		{
			return GameDataSet.Instance.GetLadderGroupData(PlayerLadderGroup).Name;
		}
	}

	public int PlayerLevel
	{
		get { return playerMsg.Level; }
	}

	public int Experience
	{
		get { return playerMsg.Experience; }
	}

	public int Stamina
	{
		get { return playerMsg.PlayerHeart.Amount; }
	}

	public string StaminaString
	{
		get
		{
			return string.Format("{0}/{1}", playerMsg.PlayerHeart.Amount, playerMsg.PlayerHeart.Capacity);
		}
	}

	public bool StartRecoverStamina
	{
		get
		{
			// True while hearts are below capacity; 3/5 gives true and 5/5 gives false.
			return playerMsg.PlayerHeart.Amount < playerMsg.PlayerHeart.Capacity;
		}
	}

	public string RecoveryTimeStr
	{
		get { return recoveryTimeStr; }
		set { this.SetProperty(ref recoveryTimeStr, value, "RecoveryTimeStr"); }
	}

	public long Gold
	{
		get { return playerMsg.Gold; }
	}

	public long Diamond
	{
		get { return playerMsg.Diamond; }
	}

	public long BestScore
	{
		get { return PlayerCharacter.Instance.PlayerMsg.EndlessScore; }
	}

	// 玩家當前天梯積分
	public long LadderScore
	{
		get { return playerMsg.LadderScore; }
	}

	// 每日挑戰門票
	public int LevelTicketCount
	{
		get { return playerMsg.LevelTicketCount; }
	}

	// 每日挑戰門票每日重置次數
	public int StoryModelLevelChallengeResetCount
	{
		get { return playerMsg.DailyLevelChallengeResetCount; }
	}

	// 玩家VIP等級
	public int VipLevel
	{
		get { return playerMsg.VipLevel; }
	}

	public PlayerMessage PlayerMsg
	{
		get { return playerMsg; }
	}
	#endregion

	#region static members
	public static PlayerCharacter Instance
	{
		get { return Nested.instance; }
	}
	#endregion

	#region instance members
	/// <summary>
	/// The message is created and subscribed before RegisterClientService, so the first pushed
	/// buffer already has a live target whose changes reach the handlers below. Each call replaces
	/// playerMsg with a fresh, empty message.
	/// </summary>
	public void InitInstance()
	{
		clientService = ClientService.Instance;
		playerMsg = new PlayerMessage();
		playerMsg.PropertyChanged += OnPlayerMsgPropertyChanged;
		playerMsg.PlayerHeart.PropertyChanged += OnPlayerHeartPropertyChanged;
		playerMsg.PaymentState.PropertyChanged += OnPaymentStatePropertyChanged;

		// The bag instance is created before the server push is hooked up, because the
		// SelectedCharacter and SelectedPet changes call into BagManager.Instance.
		BagManager.Instance.CreateInstance();
		RegisterClientService();

		// Without a GameDataManager this object is never added as a modifier, so Modify is not
		// applied.
		if (GameDataManager.GetInstance() != null)
		{
			GameDataManager.GetInstance().AddModifier(this);
		}
	}

	/// <summary>
	/// playerMsg is left in place, so the read-only properties keep returning the last received
	/// data after clearing.
	/// </summary>
	public void ClearInstance()
	{
		if (GameDataManager.GetInstance() != null)
		{
			GameDataManager.GetInstance().RemoveModifier(this);
		}

		BagManager.Instance.ClearInstance();
		UnregisterClientService();

		// Once the service is null, a second ClearInstance only logs an error from
		// UnregisterClientService.
		clientService = null;
	}

	void RegisterClientService()
	{
		if (clientService == null)
		{ Debug.LogError("ClientService is null."); return; }

		clientService.PushPlayerDataEvent += OnPushPlayerDataEvent;
	}

	void UnregisterClientService()
	{
		if (clientService == null)
		{ Debug.LogError("ClientService is null."); return; }
		clientService.PushPlayerDataEvent -= OnPushPlayerDataEvent;
	}

	void OnPushPlayerDataEvent(NetBuffer buffer)
	{
		// Updates the shared message in place; any change events it raises flow into the handlers
		// below.
		playerMsg.Deserialize(buffer);
	}

	/// <summary>
	/// Translates message property names into this object's binding names; any name not listed here
	/// is ignored.
	/// </summary>
	void OnPlayerMsgPropertyChanged(object obj, string property)
	{
		switch (property)
		{
			case "Gold":
				NotifyPropertyChanged("Gold");
				break;
			case "Diamond":
				NotifyPropertyChanged("Diamond");
				break;
            case "SelectedCharacter":
                BagManager.Instance.UpdateEquipedCharacterItem();
                break;
            case "SelectedPet":
                BagManager.Instance.UpdateEquipedPetItem();
                break;
			case "Username":
				NotifyPropertyChanged("PlayerName");
				break;
			case "UserIcon":
				NotifyPropertyChanged("PlayerIcon");
				break;
			// The four ladder properties are all derived from CurrentLadderGroup, so one change
			// notifies each of them.
			case "CurrentLadderGroup":
				NotifyPropertyChanged("PlayerLadderGroup");
				NotifyPropertyChanged("PlayerLadderIcon");
				NotifyPropertyChanged("PlayerLadderName");
				NotifyPropertyChanged("PlayerLadderNumber");
				break;
			case "FeatureUnlock":
				// Bit test on the unlock mask; a mask that contains the UnlockEndlessMode bit
				// unlocks the item, and any other mask locks it.
				bool unlock = (playerMsg.FeatureUnlock & FeatureUnlockFlag.UnlockEndlessMode) != 0;
				var manager = GameDataManager.GetInstance();
				if (unlock)
				{
					manager.UpdateItemState("EndlessUnlockKey", GameDataType.UnlockState.Unlock);
				}
				else
				{
					manager.UpdateItemState("EndlessUnlockKey", GameDataType.UnlockState.Lock);
				}
				break;
		}
	}

	void OnPaymentStatePropertyChanged(object obj, string property)
	{
		// A refresh is triggered only when at least one score-scale package bit is set after the
		// change. That makes the manager run Modify again with the new bonus.
		if (property == "PackageFlag")
		{
			var flag = playerMsg.PaymentState.PackageFlag;
			if ( CheckPackageFlag( flag, PackageCategoryFlag.ForeverScoreScaleA ) ||
				 CheckPackageFlag( flag, PackageCategoryFlag.ForeverScoreScaleB ) )
			{
				GameDataManager.GetInstance().Refresh();
			}
		}
	}

	void OnPlayerHeartPropertyChanged(object obj, string property)
	{
		switch (property)
		{
			// StaminaString and StartRecoverStamina both depend on Amount and Capacity, so a
			// change to either one re-notifies all the stamina bindings.
			case "Amount":
			case "Capacity":
				NotifyPropertyChanged("StaminaString");
				NotifyPropertyChanged("StartRecoverStamina");
				NotifyPropertyChanged("RecoveryTime");
				NotifyPropertyChanged("Stamina");
				break;
		}
	}

	/// <summary>
	/// Adds each owned package's Addtion to the float parameter named by its AbilityType. A and B
	/// are checked independently, so they stack; for example, a parameter of 1.0 with A adding 0.2
	/// and B adding 0.3 on the same ability becomes 1.5.
	/// </summary>
	public void Modify(GameDataSourceModel sourceModel)
	{
		var flag = playerMsg.PaymentState.PackageFlag;
		if ( CheckPackageFlag( flag, PackageCategoryFlag.ForeverScoreScaleA ) )
		{
			PackageItemData data = GameDataSet.Instance.GetPackageItemData( PackageCategoryFlag.ForeverScoreScaleA );
			float dorf = sourceModel.GetFloatParameter( data.AbilityType );
			sourceModel.SetFloatParameter( dorf + data.Addtion, data.AbilityType );
		}

		if ( CheckPackageFlag( flag, PackageCategoryFlag.ForeverScoreScaleB ) )
		{
			PackageItemData data = GameDataSet.Instance.GetPackageItemData( PackageCategoryFlag.ForeverScoreScaleB );
			float dorf = sourceModel.GetFloatParameter( data.AbilityType );
			sourceModel.SetFloatParameter( dorf + data.Addtion, data.AbilityType );
		}
	}
	#endregion
	#region static members
	public static string ConvertMoneyTypeToIconName(CurrencyType type)
	{
		switch (type)
		{
			case CurrencyType.Gold:
				return "icon_item_gold";
			case CurrencyType.Diamond:
				return "icon_diamonds";
			case CurrencyType.CNY:
				return "Icon_money";
			default:
				// Any other currency gets the fallback sprite.
				return "bg_t";
		}
	}

	public static string ConvertFragmentTypeToIconName(FragmentType type)
	{
		switch(type)
		{
			case FragmentType.MetalImprint:
				return "icon_seal_gold";
			case FragmentType.WoodImprint:
				return "icon_seal_wood";
			case FragmentType.WaterImprint:
				return "icon_seal_water";
			case FragmentType.FireImprint:
				return "icon_seal_fire";
			case FragmentType.SoilImprint:
				return "icon_seal_soil";
		}
		// Any fragment type not listed gets the same fallback sprite.
		return "bg_t";
	}

	public static string GetGradeIconName(MechaSlot grade)
	{
		// Lower-cases the enum name; for example, a value named Alpha gives "ICON_class_alpha".
		return "ICON_class_" + grade.ToString().ToLower();
	}
	#endregion

	/// <summary>
	/// Returns the zero-based tier within a ladder group: suffixes 1 to 5 map to 0 to 4. Any group
	/// not listed also returns 0, the same as tier 1.
	/// </summary>
	public static int ConvertLadderTournamentGroupToNumber(LadderTournamentGroup group)
	{
		switch (group)
		{
			case LadderTournamentGroup.Bronze1:
			case LadderTournamentGroup.Silver1:
			case LadderTournamentGroup.Gold1:
			case LadderTournamentGroup.Platinum1:
			case LadderTournamentGroup.Diamond1:
			case LadderTournamentGroup.Master1:
				return 0;
			case LadderTournamentGroup.Bronze2:
			case LadderTournamentGroup.Silver2:
			case LadderTournamentGroup.Gold2:
			case LadderTournamentGroup.Platinum2:
			case LadderTournamentGroup.Diamond2:
			case LadderTournamentGroup.Master2:
				return 1;
			case LadderTournamentGroup.Bronze3:
			case LadderTournamentGroup.Silver3:
			case LadderTournamentGroup.Gold3:
			case LadderTournamentGroup.Platinum3:
			case LadderTournamentGroup.Diamond3:
			case LadderTournamentGroup.Master3:
				return 2;
			case LadderTournamentGroup.Bronze4:
			case LadderTournamentGroup.Silver4:
			case LadderTournamentGroup.Gold4:
			case LadderTournamentGroup.Platinum4:
			case LadderTournamentGroup.Diamond4:
			case LadderTournamentGroup.Master4:
				return 3;
			case LadderTournamentGroup.Bronze5:
			case LadderTournamentGroup.Silver5:
			case LadderTournamentGroup.Gold5:
			case LadderTournamentGroup.Platinum5:
			case LadderTournamentGroup.Diamond5:
			case LadderTournamentGroup.Master5:
				return 4;
			default:
				return 0;
		}
	}

	// 傳回 flag 中是否有 tag
	public static bool CheckPackageFlag( PackageCategoryFlag flag, PackageCategoryFlag tag )
	{
		// True when any bit is shared; for example, a flag of A|B with the tag B returns true.
		// With a multi-bit tag, one shared bit is enough.
		return ( flag & tag ) != 0;
	}
}
