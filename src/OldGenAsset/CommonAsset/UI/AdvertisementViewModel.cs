/*
 * Backs the advertisement buttons: each Enable* property combines local flags with the game state
 * manager's per-category ad item, and each command calls ViewAd and then StartTimeout, which shows
 * a mask box and schedules its closing. The client service's reply event ends the wait, clearing
 * mask, timer and viewingAds, then starting the selected level for free or handing reward entries
 * to the collect-reward panel.
 */
using UnityEngine;
using System;
using System.Collections;

using Gravity.DataBinding;
using Gravity.IxvoVia;

public class AdvertisementViewModel : BindableMonoBehaviour
{
	private const string BindName = "AdvertisementViewModel";
	[SerializeField] private float waitTime = 10f; // 按下免费广告等待视频加载时间
	/// <summary>
	/// True only when the local flag, the ad-button switch and the FreeMagnet item's availability
	/// all agree; the setter stores only the local flag.
	/// </summary>
	public bool EnableFreeMagnet 
	{ 
		get 
		{
		    AdvertisementItemModel item = gsm.GetAdvertisementItemModel(AdCategory.FreeMagnet);
			return enableFreeMagnet && EnableAdBtns && item.CanViewAdItem;
		}
		
		set 
		{ 
			SetProperty(ref enableFreeMagnet, value, "EnableFreeMagnet");
		} 
	}
	internal bool viewingAds = false;
	private bool enableFreeMagnet = false;
	/// <summary>
	/// These three are constant false, so every Enable* property that ANDs EnableAdBtns reads false
	/// and every command's can-execute returns false.
	/// </summary>
	public bool EnableAdBtns { get { return false; } }
	public bool EnableInterstitialAD { get { return false; } }
	public bool EnableVideoAD{ get { return false; } }

	public bool EnableFreeHeart { get { AdvertisementItemModel item = gsm.GetAdvertisementItemModel(AdCategory.FreeHeart); return EnableAdBtns && item.CanViewAdItem; } }
	public bool EnableFreeDiamond { get { AdvertisementItemModel item = gsm.GetAdvertisementItemModel(AdCategory.FreeDiamond); return EnableAdBtns && item.CanViewAdItem; } }
	public bool EnableFreeGold { get { AdvertisementItemModel item = gsm.GetAdvertisementItemModel(AdCategory.FreeGold); return EnableAdBtns && item.CanViewAdItem; } }
	/// <summary>
	/// clickOnce is set by the double-reward and free-start commands and never reset here, so after
	/// either runs both properties stay false.
	/// </summary>
	public bool EnableDoubleReward { get { AdvertisementItemModel item = gsm.GetAdvertisementItemModel(AdCategory.ClearLevelDoubleReward); return !clickOnce && EnableAdBtns && item.CanViewAdItem; } }
	public bool EnableFreeStart 
	{
		get 
		{ 
		    AdvertisementItemModel item = gsm.GetAdvertisementItemModel(AdCategory.ClearLevelFreeStart); 

		    if (gsm.SelectedLevelNode == null)
		    {
			    return false;
		    }

			// A null selected level gives false; otherwise FreeAdCount must be below 1, so 0
			// allows the free start and 1 blocks it.
			return !clickOnce && EnableAdBtns && item.CanViewAdItem && 
				   (gsm.SelectedLevelNode.NestLevelStateMsg.FreeAdCount < 1);
		} 
	}

	private ObservableList<AdvertisementItemModel> goldItemList;
	private ObservableList<AdvertisementItemModel> diamondItemList;
	private ObservableList<AdvertisementItemModel> heartItemList;
	public ObservableList<AdvertisementItemModel> GoldItemList
	{
		get
		{
			return goldItemList;
		}
		set
		{ 
			SetProperty(ref goldItemList, value, "GoldItemList");
		} 
	}
	public ObservableList<AdvertisementItemModel> DiamondItemList
	{
		get
		{
			return diamondItemList;
		}
		set
		{ 
			SetProperty(ref diamondItemList, value, "DiamondItemList");
		} 
	}
	public ObservableList<AdvertisementItemModel> HeartItemList
	{
		get 
		{
			return heartItemList;
		}
		set
		{ 
			SetProperty(ref heartItemList, value, "HeartItemList");
		} 
	}

	public ICommand FreeHeartCommand { get; private set; }
	public ICommand FreeGoldCommand { get; private set; }
	public ICommand FreeDiamondCommand { get; private set; }
	public ICommand DoubleRewardCommand { get; private set; }
	public ICommand FreeStartCommand { get; private set; }
	public ICommand FreeMagnetCommand { get; private set; }

    /// <summary>
    /// Found in the scene on first read when Awake has not set it; OnDestroy clears it so a later
    /// read searches again.
    /// </summary>
    private static AdvertisementViewModel instance;
    public static AdvertisementViewModel Instance
    {
        get
        {
            if(instance == null)
            {
                instance = GameObject.FindObjectOfType<AdvertisementViewModel>();
            }
            return instance;
        }
    }
    GameStateManager gsm;
	/// <summary>
	/// Non-null while a timeout is scheduled; StartTimeout will not schedule a second one, and only
	/// StopTimeout sets it back to null.
	/// </summary>
	IEnumerator timeoutTask = null;
	private bool clickOnce = false;
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start ()
	{
		timeoutTask = null;
		gsm = GameStateManager.Instance;

		goldItemList = new ObservableList<AdvertisementItemModel>();
		diamondItemList = new ObservableList<AdvertisementItemModel>();
		heartItemList = new ObservableList<AdvertisementItemModel>();

		FreeHeartCommand = new RelayCommand(
			delegate { ViewAd(AdCategory.FreeHeart); StartTimeout(); },
			delegate { return EnableVideoAD; }
		);

		FreeGoldCommand = new RelayCommand(
			delegate { ViewAd(AdCategory.FreeGold); StartTimeout(); },
		    delegate { return EnableVideoAD; }
		);

		FreeDiamondCommand = new RelayCommand(
			delegate { ViewAd(AdCategory.FreeDiamond); StartTimeout(); },
			delegate { return EnableVideoAD; }
		);

		DoubleRewardCommand = new RelayCommand(
			delegate { ViewAd(AdCategory.ClearLevelDoubleReward); StartTimeout(); clickOnce = true; },
			delegate { return EnableVideoAD; }
		);

		FreeStartCommand = new RelayCommand(
			delegate { ViewAd(AdCategory.ClearLevelFreeStart); StartTimeout(); clickOnce = true;},
			delegate { return EnableVideoAD; }
		);

		// Pauses the level before requesting the ad and turns off the magnet offer at once.
		FreeMagnetCommand = new RelayCommand(
			delegate
			{
				LevelStateMachine.GetInstance().ChangeState("PauseState");
				ViewAd(AdCategory.FreeMagnet);
				StartTimeout();
				EnableFreeMagnet = false;
			},
			delegate { return EnableVideoAD; }
		);

		LoadData();

		BindUtility.AddSource(this, BindName);
		ClientService.Instance.ReplyViewAdEvent += OnReplyViewAdEvent;
	}

	void OnDestroy()
	{
		ClientService.Instance.ReplyViewAdEvent -= OnReplyViewAdEvent;
		StopTimeout();

		BindUtility.RemoveSource(this);
        instance = null;
	}

	bool CanViewAd(AdvertisementItemModel item)
	{
		if(item != null)
		{
			return EnableVideoAD && item.CanViewAdItem;
		}

		return false;
	}

	void LoadData()
	{
	}

	/// <summary>
	/// Static entry point reading the instance field set in Awake; returns at once while viewingAds
	/// is true.
	/// </summary>
	public static void ViewAd(AdCategory category)
	{
		if (instance.viewingAds)
		{
			return;
		}
	}

	/// <summary>
	/// Every reply first stops the timeout, closing the mask and restoring sound, and clears
	/// viewingAds; only a Finished result with a message goes further.
	/// </summary>
	void OnReplyViewAdEvent(ViewAdResult result, ViewAdReplyMessage replyMsg)
	{
		StopTimeout();
		instance.viewingAds = false;

		if (result != ViewAdResult.Finished)
		{
			return;
		}

		if(replyMsg == null)
		{
			return;
		}

		// A free start reports the level to the server and loads its scene, returning without the
		// property refresh below.
		if(replyMsg.Category == AdCategory.ClearLevelFreeStart)
		{
			// Free Start
			var gsm = GameStateManager.Instance;
			LevelNodeInfo levelNode = gsm.SelectedLevelNode;
			ClientService.Instance.ServerService.FreeStartStoryLevel(levelNode.NestLevelData.LevelID);
			SceneLoaderManager.LoadScene(levelNode.NestLevelData.SceneName);
			return;
		}
		else
		{
			// Diamond/Gold/Heart Reward
			var im = InstanceManager.Instance;
			// Magnet replies collect nothing here; other categories pass their entries on only
			// when the instance manager and its panel exist.
			if(replyMsg.Category != AdCategory.FreeMagnet && im != null && im.collectReward != null)
			{
				im.collectReward.CollectRewardItems(replyMsg.EntryList);
			}
		}

		NotifyAllPropertiesChanged();
	}

	/// <summary>
	/// Opens the mask only if the message box manager knows it, then schedules
	/// WaitTimeoutShowVideoAd after waitTime seconds, 10 by default.
	/// </summary>
	void StartTimeout()
	{
		if(timeoutTask != null)
		{
			return;
		}

		MessageBoxManager msgMgr = MessageBoxManager.Instance;
		if(msgMgr != null && msgMgr.GetMessageBoxItem("MaskMessageBox") != null)
		{
			MessageBoxManager.Instance.Open("MaskMessageBox", new MessageBoxManager.MessageBoxArgs());
		}
		timeoutTask = TimeService.Instance.CreateScheduledAction(WaitTimeoutShowVideoAd, TimeSpan.FromSeconds(waitTime));
		TimeService.Instance.StartTask(timeoutTask);
	}

	/// <summary>
	/// Closes the mask when the wait expires but leaves timeoutTask set, so no new timeout starts
	/// until StopTimeout runs.
	/// </summary>
	void WaitTimeoutShowVideoAd()
	{
        MessageBoxManager msgMgr = MessageBoxManager.Instance;
        if (msgMgr != null && msgMgr.GetMessageBoxItem("MaskMessageBox") != null)
        {
            MessageBoxManager.Instance.Close("MaskMessageBox", true);
        }
	}

	void StopTimeout()
	{
		MessageBoxManager msgMgr = MessageBoxManager.Instance;
		if(msgMgr != null && msgMgr.GetMessageBoxItem("MaskMessageBox") != null)
		{
			MessageBoxManager.Instance.Close("MaskMessageBox", true);
		}
		ResumeGameAudio();

		if(timeoutTask != null)
		{
			TimeService.Instance.StopTask(timeoutTask);
			timeoutTask = null;
		}
	}

    /// <summary>
    /// Turns sound off without changing the saved SoundSwitch preference, which ResumeGameAudio
    /// reads back.
    /// </summary>
    public void MuteGameAudio()
    {
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().SetSoundSwitch(false);
        }
    }

    void ResumeGameAudio()
    {
        bool on = GameSettingViewModel.PlayerPrefsGetBool("SoundSwitch");

        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().SetSoundSwitch(on);
        }
    }
}
