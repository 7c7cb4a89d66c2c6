/*
 * Drives the player's currency and heart bar. The three add commands open the shop on the matching
 * page. While hearts are recovering, Update polls the server on a Timer, and each reply sets
 * IsCountDown and formats the time left into PlayerCharacter.RecoveryTimeStr. Start subscribes to
 * the reply event before sending the first request so that reply is handled.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using UnityEngine;

public class PlayerViewModel : BindableMonoBehaviour
{
    #region Property

    public const string bindName = "PlayerViewModel";

    public bool IsCountDown
    {
        get
        {
            return isCountDown;
        }
        set
        {
            SetProperty(ref isCountDown, value, "IsCountDown");
        }
    }

    #endregion

    #region data
    private PlayerCharacter player;
    private Timer timer;
    private bool isCountDown = false;
    #endregion

    #region commands

    public ICommand AddGoldCommand { get; private set; }

    public ICommand AddDiamondCommand { get; private set; }

    public ICommand AddHeartCommand { get; private set; }

    private void Start()
    {
        player = PlayerCharacter.Instance;
        timer = new Timer(1.0f, false);
        RegisterCommand();
        BindUtility.AddSource(this, bindName);

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplyHeartRefillCountdownEvent += OnReplyHeartRefillCountdownEvent;
        }
        GetHeartRefillCountdown();
    }

    private void OnDestroy()
    {
        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplyHeartRefillCountdownEvent -= OnReplyHeartRefillCountdownEvent;
        }
        BindUtility.RemoveSource(this);
    }

    private void Update()
    {
        // Polling runs only while stamina is recovering or a countdown is active; otherwise the
        // timer is not advanced at all.
        if (!player.StartRecoverStamina && !IsCountDown)
        {
            return;
        }
        timer.Update();
        if (timer.IsEnd)
        {
            // The timer is reset after each request, so requests repeat once per timer period
            // while the condition above holds.
            GetHeartRefillCountdown();
            timer.Reset();
        }
    }

    private void RegisterCommand()
    {
        AddGoldCommand = new RelayCommand(AddGold);
        AddDiamondCommand = new RelayCommand(AddDiamond);
        AddHeartCommand = new RelayCommand(AddHeart);
    }

    private void AddGold()
    {
        PlayConfirmAudio();
        // The page type is set before the menu opens, so the shop shows the gold page on entry;
        // the diamond and heart commands follow the same order.
        InstanceManager.Instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopGold;
        ScreenManager.Instance.EnterMenu("ShopPanel");
    }

    private void AddDiamond()
    {
        PlayConfirmAudio();
        InstanceManager.Instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopDiamond;
        ScreenManager.Instance.EnterMenu("ShopPanel");
    }

    private void AddHeart()
    {
        PlayConfirmAudio();
        InstanceManager.Instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopHeart;
        ScreenManager.Instance.EnterMenu("ShopPanel");
    }

    private void GetHeartRefillCountdown()
    {
        if (ClientService.Instance != null && ClientService.Instance.ServerService != null)
        {
            ClientService.Instance.ServerService.GetHeartRefillCountdown();
        }
    }

    private void OnReplyHeartRefillCountdownEvent(bool result, TimeSpan timeSpan)
    {
        // A false result clears IsCountDown and leaves the last RecoveryTimeStr untouched.
        IsCountDown = result;
        if (result)
        {
            // TotalHours is used so whole days fold into the hours field: 1 day 2 h 3 min 4 s
            // gives 26.05 hours, printed as "26:03:04".
            PlayerCharacter.Instance.RecoveryTimeStr = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
        }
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
    #endregion
}
