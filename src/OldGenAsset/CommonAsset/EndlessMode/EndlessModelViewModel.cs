/*
 * Drives the endless-mode panel through data binding. The start command asks GameMain to start the
 * endless game, which calls EnterEndlessLevel to send the start request. The server's reply either
 * fires FlyEvent or reopens the start button and shows the result box. FlyCommand then spends the
 * selected start power-ups and loads the level scene after a delay. Entering the panel subscribes
 * to the buy and cancel-buy replies and builds the list of game-start power-ups, and leaving it
 * unsubscribes and clears the selections; propItemModel holds the single purchase waiting for its
 * reply.
 */
using UnityEngine;
using System.Collections;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
	
public class EndlessModelViewModel : BindableMonoBehaviour 
{
	const string EndlessModelViewModelString = "EndlessModelViewModel";


	/// <summary>
	/// Guards against a second start: cleared when the start request is sent, and set again when
	/// the reply fails or when the delayed scene load begins.
	/// </summary>
	bool canStartEndless = false;
	public bool CanStartEndless 
	{ 
		get 
		{ 
	    	return canStartEndless; 
		} 
		set 
		{ 
			SetProperty(ref canStartEndless, value, "CanStartEndless");
		} 
	}
	
	/// <summary>
	/// Only moved up and back to 0 in EnterEndlessLevel; both moves go through SetProperty, so
	/// bindings can react to a click while the stored value ends at 0.
	/// </summary>
	int clickStartButton = 0;
	public int ClickStartButton
	{
		get 
		{
			return clickStartButton;
		}
		set
		{
			SetProperty(ref clickStartButton, value, "ClickStartButton");
		}
	}
	
	/// <summary>
	/// The power-up whose purchase is waiting for a server reply; set by BuyConsumePropItem, read
	/// and cleared by OnReplyBuyShopItemEvent, and reset whenever the panel is entered or left.
	/// </summary>
	GameShopPowerUpItemModel propItemModel = null;
	private ObservableList<GameShopPowerUpItemModel> consumePropList;
	public ObservableList<GameShopPowerUpItemModel> ConsumePropList 
	{ 
		get 
		{ 
	    	return consumePropList; 
		} 
		set 
		{ 
			SetProperty(ref consumePropList, value, "ConsumePropList");
		} 
	}

	/// <summary>
	/// Seconds DelayLoadScene waits before loading the scene (1.3 by default); input stays switched
	/// off for that time.
	/// </summary>
	public float delayTime = 1.3f;
	public int EndlessUseHeart
	{
		get
		{
			return 30;
		}
	}
	
	private BoolUnityEvent flyEvent = new BoolUnityEvent();
	public BoolUnityEvent FlyEvent
	{
		get
		{
			return flyEvent;
		}
		set
		{
			SetProperty(ref flyEvent, value, "FlyEvent");
		}
	}

	public ICommand ExitEndlessCommand
	{
		get;
		private set;
	}
	public ICommand StartEndlessCommand
	{ 
		get; 
		private set; 
	}
	public ICommand LadderGroupCommand
	{ 
		get; 
		private set; 
	}
	public ICommand FlyCommand
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The binding sources and panel-state handlers added here are removed in OnDestroy;
	/// consumePropList must exist before EnterEndlessModelPanel fills it.
	/// </summary>
	void Start()
	{
		CanStartEndless = true;
		propItemModel = null;
		consumePropList = new ObservableList<GameShopPowerUpItemModel>();
		LoadData();

		StartEndlessCommand = new RelayCommand(CheckSDK);
		FlyCommand = new RelayCommand(StartEndlessLevelSuccess);
		ExitEndlessCommand = new RelayCommand(ExitCurrentPanel);
		LadderGroupCommand = new RelayCommand(EnterRankPanel);

		BindUtility.AddSource(this, EndlessModelViewModelString);
		BindUtility.AddSource(PlayerCharacter.Instance, "PlayerInfo");
		BindUtility.AddSource(BagManager.Instance, "GameBagManager");

		if(ScreenManager.Instance)
		{
			ScreenManager.Instance.RegisterStateEvent("EndlessPanel", EnterEndlessModelPanel, ExitEndlessModelPanel);
		}

		var cs = ClientService.Instance;
		if(cs != null)
		{
			// This reply stays subscribed for the component's whole life, while the buy replies
			// are added and removed with the panel's enter and exit.
			cs.ReplyStartEndlessLevelEvent += OnReplyStartEndlessLevelEvent;
		}
	}

	void OnDestroy()
	{
		SetPowerUpItemCancelState(false);

		var cs = ClientService.Instance;
		if(cs != null)
		{
			cs.ReplyStartEndlessLevelEvent -= OnReplyStartEndlessLevelEvent;
			// Also removed here in case the component is destroyed while the panel is entered;
			// removing a handler that was never added does nothing.
			cs.ReplyBuyShopItemEvent -= OnReplyBuyShopItemEvent;
			cs.ReplyCancelBuyShopItemEvent -= OnReplyCancelBuyShopItemEvent;
		}

		if(ScreenManager.Instance)
		{
			ScreenManager.Instance.UnregisterStateEvent("EndlessPanel", EnterEndlessModelPanel, ExitEndlessModelPanel);
		}

		BindUtility.RemoveSource(this);
		BindUtility.RemoveSource(PlayerCharacter.Instance);
		BindUtility.RemoveSource(BagManager.Instance);
	}

	void CheckSDK()
	{
		BaseSingleton<GameMain>.Instance.StartEndlessGame(EnterEndlessLevel);
	}

	void EnterEndlessModelPanel ()
	{
		propItemModel = null;

		var cs = ClientService.Instance;
		if(cs != null)
		{
			cs.ReplyBuyShopItemEvent += OnReplyBuyShopItemEvent;
			cs.ReplyCancelBuyShopItemEvent += OnReplyCancelBuyShopItemEvent;
		}

		SetPowerUpItemCancelState(false);
		SetConsumePropItemListData();
	}

	void ExitEndlessModelPanel ()
	{
		foreach (GameShopPowerUpItemModel powerUp in consumePropList) 
		{
			powerUp.IsSelected = false;
			powerUp.EnableCancelBuy = false;
		}
		
		var cs = ClientService.Instance;
		if(cs != null)
		{
			cs.ReplyBuyShopItemEvent -= OnReplyBuyShopItemEvent;
			cs.ReplyCancelBuyShopItemEvent -= OnReplyCancelBuyShopItemEvent;
		}
		
		propItemModel = null;
	}

	void OnReplyStartEndlessLevelEvent(LevelResult result)
	{
		if(result == LevelResult.Success)
		{
			flyEvent.Invoke(true);
			flyEvent = null;
		}
		else
		{
			// On a failed start the button is enabled again so the player can retry.
			CanStartEndless = true;
			ScreenStates.PopLevelResultMessagebox(result);
		}
	}

	void OnReplyBuyShopItemEvent(InventoryResult result, int itemID, string error)
	{
		if(result == InventoryResult.Success)
		{
			// Replies that arrive with no pending purchase from this panel are ignored.
			if(propItemModel == null)
			{
				return;
			}

			// A matching reply selects the item and allows cancelling it; a reply for another item
			// just drops the pending one. A failed reply leaves propItemModel unchanged.
			if(itemID == propItemModel.ShopItemID)
			{
				propItemModel.SelectedCommand.Execute();
				propItemModel.EnableCancelBuy = true;
			}

			propItemModel = null;
		}
	}

	void OnReplyCancelBuyShopItemEvent(InventoryResult result, int itemID)
	{
		if(result == InventoryResult.Success)
		{
			var bm = BagManager.Instance;
			ShopItemData shopItemData = GameDataSet.Instance.GetShopItemData(itemID);
			GameShopPowerUpItemModel powerUpItem = null;

			// The shop ID is mapped to an item ID through the shop data; an item missing from the
			// bag's power-up table is left alone.
			if(!bm.PowerUpItemDic.TryGetValue(shopItemData.ItemRef.ItemID, out powerUpItem))
			{
				return;
			}

			powerUpItem.EnableCancelBuy = false;
		}
	}

	private void StartEndlessLevelSuccess()
	{
		if (GameDataManager.GetInstance()) 
		{
			GameDataManager.GetInstance().statisticData.levelModel = GameLevelModeType.EndlessMode;

			//ClientPlatform统计
			ServiceProviderManager.Instance.ToLevel("EndlessMode");
		}

		PlayerCharacter pc = PlayerCharacter.Instance;
		// Records the ladder group held at the start of this run.
		pc.LastLadderGroup = pc.PlayerLadderGroup;
		BagManager bm = BagManager.Instance;
		// Rebuilt from the selected items, so it holds only this run's power-ups, each used once.
		bm.ConsumePropList.Clear();

		foreach(GameShopPowerUpItemModel item in consumePropList)
		{
			if(item.IsSelected)
			{
				bm.UsePowerUpItem(item, 1);
				bm.ConsumePropList.Add(item);
				ServiceProviderManager.Instance.ConsumeEquipment(item.ItemID, item.OwnCount - 1);
			}
		}

		// Input stays off until DelayLoadScene switches it back on just before the scene loads.
		InstanceManager.Instance.eventSystem.SetActive(false);
		LoadScene();
	}

	private void EnterEndlessLevel()
	{
		GlobleEvent.packageCloseCall = null;

		PlayConfirmAudio();

		// The click sound plays even while a request is in flight; this guard only stops a second
		// request.
		if (!CanStartEndless) 
		{
			return;
		}

		ClickStartButton++;
		ClickStartButton = 0;

		if(ClientService.Instance != null)
		{
			CanStartEndless = false;
			ClientService.Instance.ServerService.StartEndlessLevel();

			// Marks in the save data, the first time only, that endless mode has been started.
			if(BaseSingleton<SaveDataManager>.Instance.Get<int>("EndlessComplete") == 0)
			{
				BaseSingleton<SaveDataManager>.Instance.Save<int>(1, "EndlessComplete");
			}
		}
	}

	public string EndlessLevelName = "ForestScene";

	void LoadScene()
	{
		StartCoroutine(DelayLoadScene(EndlessLevelName));
	}

	private void SetConsumePropItemListData()
	{
		ObservableList<GameShopPowerUpItemModel> totalPowerUpList = BagManager.Instance.PowerUpItemList;

		// Built only once: later entries reuse the same items and their commands.
		if(consumePropList.Count > 0)
		{
			return;
		}

		foreach(GameShopPowerUpItemModel powerUp in totalPowerUpList)
		{
			// Only power-ups that take effect at game start are offered here.
			if(powerUp.NestPowerUpItemData.effectOpportunity != EffectOpportunity.GameStart)
			{
				continue;
			}

			ConsumePropList.Add(powerUp);
			// A copy per iteration, so each command captures its own item rather than the shared
			// loop variable.
			GameShopPowerUpItemModel currentItem = powerUp;
			powerUp.UsePowerUpCommand = new RelayCommand(
				delegate { BuyConsumePropItem(currentItem); }
			);
			powerUp.InGameBuyCommand = new RelayCommand(
				delegate { BuyConsumePropItem(currentItem); },
				delegate { return CanBuyProp(currentItem);}
			);
		}
	}

	private bool CanBuyProp(GameShopPowerUpItemModel powerUpItem)
	{
		return true;
	}

	private void BuyConsumePropItem(GameShopPowerUpItemModel propItem)
	{
		// Only one purchase is tracked; buying again before the reply replaces the pending item.
		propItemModel = propItem;
		ClientService.Instance.ServerService.BuyShopItem(propItem.ShopItemID);
	}

	private void LoadData()
	{
		BagManager bm = BagManager.Instance;

		foreach(GameShopPowerUpItemModel item in bm.PowerUpItemList)
		{
			item.IsSelected = false;
		}

		SetPowerUpItemCancelState(false);
	}

	private void SetPowerUpItemCancelState(bool isActive)
	{
		BagManager bm = BagManager.Instance;

		foreach(GameShopPowerUpItemModel item in bm.PowerUpItemList)
		{
			item.EnableCancelBuy = isActive;
		}
	}

	void ExitCurrentPanel()
	{
		PlayExitAudio();

		ScreenManager.Instance.ExitCurrentMenu();
	}

	void EnterRankPanel()
	{
		PlayConfirmAudio();
		ScreenManager.Instance.EnterMenu("RankPanel");
	}

	IEnumerator DelayLoadScene(string sceneName)
	{
		yield return new WaitForSeconds(delayTime);

		// The start guard reopens as the scene begins loading.
		CanStartEndless = true;
		InstanceManager.Instance.eventSystem.SetActive(true);
		SceneLoaderManager.LoadScene(sceneName);
	}

	private void PlayConfirmAudio()
	{
		if (GameAudioManager.GetInstance()) 
		{
			GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
		}
	}

	private void PlayExitAudio()
	{
		if (GameAudioManager.GetInstance()) 
		{
			GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
		}
	}

}
