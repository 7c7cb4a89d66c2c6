/*
 * Presents one power-up item in the shop as a bindable view model, pairing static PowerUpItemData
 * with a PowerUpItem message that holds the owned count. Selection runs through SelectedCommand
 * into SelectPowerUpItem. That method triggers an in-game purchase when nothing is owned, or
 * toggles selection and may cancel the shop buy when something is owned. Once a message is
 * attached with SetPowerUpItemMessage, its changes are forwarded as OwnCount, Count and
 * IsShowCount notifications and PropCountChangeEvent, and they keep BagManager's list of owned
 * power-ups in step. Many item-interface members return fixed values for this type.
 */
using System;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class GameShopPowerUpItemModel : GameShopItemModel, IItem, IBagItemCollect
{
    /// <summary>
    /// Static definition of the power-up; name, icon, descriptions, ID and sell price are all read
    /// through it on each access.
    /// </summary>
    private PowerUpItemData nestPowerUpItemData;
    /// <summary>
    /// Live message holding the owned count; both constructors assign it and SetPowerUpItemMessage
    /// rejects null, so count reads never see a null message.
    /// </summary>
    private PowerUpItem nestPowerUpItemMessage;
    private bool enableDetail;
    private ICommand clickEnableDetail;
    private ICommand inGameBuyCommand;
    private bool useDetailExtend;
    private bool isSelected;
    /// <summary>
    /// Plain flag with no change notification; when true, deselecting an owned item sends a
    /// cancel-buy request to the server.
    /// </summary>
    private bool enableCancelBuy;
    private ICommand gotoCommand;
    private ICommand clickCommand;
    private ICommand clickIconCommand;
    private ICommand usePowerUpCommand;
    /// <summary>
    /// Raised with true each time the attached message reports a Count change.
    /// </summary>
    private BoolUnityEvent propCountChangeEvent = new BoolUnityEvent();

    /// <summary>
    /// Stores the given message but does not subscribe to its changes; only SetPowerUpItemMessage
    /// does that. SelectedCommand is bound here because its setter is private.
    /// </summary>
    public GameShopPowerUpItemModel(int shopItemID, ShopItemData shopItemData, PowerUpItemData powerUpItemData, PowerUpItem msg)
        : base(shopItemID, shopItemData)
    {
        this.nestPowerUpItemData = powerUpItemData;
        this.nestPowerUpItemMessage = msg;
        this.SelectedCommand = new RelayCommand(this.SelectPowerUpItem);
    }

    /// <summary>
    /// Starts with a new PowerUpItem so count reads work before a real message is attached through
    /// SetPowerUpItemMessage.
    /// </summary>
    public GameShopPowerUpItemModel(int shopItemID, ShopItemData shopItemData, PowerUpItemData powerUpItemData)
        : base(shopItemID, shopItemData)
    {
        this.nestPowerUpItemData = powerUpItemData;
        this.nestPowerUpItemMessage = new PowerUpItem();
        this.SelectedCommand = new RelayCommand(this.SelectPowerUpItem);
    }

    #region Properties
    public PowerUpItemData NestPowerUpItemData
    {
        get
        {
            return this.nestPowerUpItemData;
        }
    }

    public string Name
    {
        get
        {
            return this.nestPowerUpItemData.Name;
        }
    }

    public string IconName
    {
        get
        {
            return this.nestPowerUpItemData.IconName;
        }
    }

    public string Description
    {
        get
        {
            return this.nestPowerUpItemData.Description;
        }
    }

    public bool IsSelected
    {
        get
        {
            return this.isSelected;
        }
        set
        {
            this.SetProperty(ref this.isSelected, value, "IsSelected");
        }
    }

    public bool EnableCancelBuy
    {
        get
        {
            return this.enableCancelBuy;
        }
        set
        {
            this.enableCancelBuy = value;
        }
    }

    /// <summary>
    /// Read straight from the message on each access, so it always reflects the latest count; it is
    /// the same value as Count.
    /// </summary>
    public int OwnCount
    {
        get
        {
            return this.nestPowerUpItemMessage.Count;
        }
    }

    /// <summary>
    /// True only for a positive count; zero or a negative count hides it.
    /// </summary>
    public bool IsShowCount
    {
        get
        {
            return this.nestPowerUpItemMessage.Count > 0;
        }
    }

    public bool EnableDetail
    {
        get
        {
            return this.enableDetail;
        }
        set
        {
            this.SetProperty(ref this.enableDetail, value, "EnableDetail");
        }
    }

    public ICommand ClickEnableDetail
    {
        get
        {
            return this.clickEnableDetail;
        }
        set
        {
            this.SetProperty(ref this.clickEnableDetail, value, "ClickEnableDetail");
        }
    }

    public ICommand InGameBuyCommand
    {
        get
        {
            return this.inGameBuyCommand;
        }
        set
        {
            this.SetProperty(ref this.inGameBuyCommand, value, "InGameBuyCommand");
        }
    }

    public bool UseDetailExtend
    {
        get
        {
            return this.useDetailExtend;
        }
        set
        {
            this.SetProperty(ref this.useDetailExtend, value, "UseDetailExtend");
        }
    }

    public BoolUnityEvent PropCountChangeEvent
    {
        get
        {
            return this.propCountChangeEvent;
        }
        set
        {
            this.SetProperty(ref this.propCountChangeEvent, value, "PropCountChangeEvent");
        }
    }

    /// <summary>
    /// Always PowerUpItem, whatever data is wrapped.
    /// </summary>
    public ItemType ItemType
    {
        get
        {
            return ItemType.PowerUpItem;
        }
    }

    public string ItemID
    {
        get
        {
            return this.nestPowerUpItemData.ItemID;
        }
    }

    /// <summary>
    /// From here the lottery, story-mode, grade and background members return fixed values for
    /// power-ups, and FrameBgName always returns the same frame background.
    /// </summary>
    public string IconBgName
    {
        get
        {
            return string.Empty;
        }
    }

    public string Desc
    {
        get
        {
            return this.nestPowerUpItemData.Description;
        }
    }

    public string BagDesc
    {
        get
        {
            return this.nestPowerUpItemData.BagDescription;
        }
    }

    public int Count
    {
        get
        {
            return this.nestPowerUpItemMessage.Count;
        }
    }

    public bool IsUseGradeIcon
    {
        get
        {
            return false;
        }
    }

    public string GradeIconName
    {
        get
        {
            return string.Empty;
        }
    }

    public string GradeImageName
    {
        get
        {
            return string.Empty;
        }
    }

    public string FrameBgName
    {
        get
        {
            return "icon_bg";
        }
    }

    public int SellPrices
    {
        get
        {
            return this.nestPowerUpItemData.SellPrice;
        }
    }

    public string GotoLotteryTitle
    {
        get
        {
            return string.Empty;
        }
    }

    public string GotoLotteryDesc
    {
        get
        {
            return string.Empty;
        }
    }

    public string GotoStoryModelTitle
    {
        get
        {
            return string.Empty;
        }
    }

    public string GotoStoryModelDesc
    {
        get
        {
            return string.Empty;
        }
    }

    public ICommand GotoCommand
    {
        get
        {
            return this.gotoCommand;
        }
        set
        {
            this.SetProperty(ref this.gotoCommand, value, "GotoCommand");
        }
    }

    public ICommand ClickCommand
    {
        get
        {
            return this.clickCommand;
        }
        set
        {
            this.SetProperty(ref this.clickCommand, value, "ClickCommand");
        }
    }

    public ICommand ClickIconCommand
    {
        get
        {
            return this.clickIconCommand;
        }
        set
        {
            this.SetProperty(ref this.clickIconCommand, value, "ClickIconCommand");
        }
    }

    public ICommand UsePowerUpCommand
    {
        get
        {
            return this.usePowerUpCommand;
        }
        set
        {
            this.SetProperty(ref this.usePowerUpCommand, value, "UsePowerUpCommand");
        }
    }

    /// <summary>
    /// Assigned once in each constructor and bound to SelectPowerUpItem.
    /// </summary>
    public ICommand SelectedCommand
    {
        get;
        private set;
    }
    #endregion

    #region Method
    /// <summary>
    /// A null message is ignored and the current one is kept. No notifications are raised on
    /// attach, so bindings pick up the new count only when the message next reports a change.
    /// </summary>
    public void SetPowerUpItemMessage(PowerUpItem msg)
    {
        if (msg == null)
        {
            return;
        }

        this.nestPowerUpItemMessage = msg;
        this.nestPowerUpItemMessage.PropertyChanged += this.nestPowerUpItemMessage_PropertyChanged;
    }

    /// <summary>
    /// Same test as IsShowCount: usable only with a positive owned count.
    /// </summary>
    public bool CanUsePowerUpItem()
    {
        return this.OwnCount > 0;
    }

    /// <summary>
    /// With zero owned, it runs InGameBuyCommand, which must already be assigned, forces
    /// deselection and plays the confirm sound. With a positive count, it toggles selection and
    /// plays the exit sound. A negative count matches neither branch, so nothing happens.
    /// </summary>
    public void SelectPowerUpItem()
    {
        if (this.OwnCount == 0)
        {
            this.InGameBuyCommand.Execute();
            this.IsSelected = false;
            this.PlayConfirmAudio();
        }
        else if (this.OwnCount > 0)
        {
            this.IsSelected = !this.IsSelected;
            // Reads the field just updated by the toggle, so this fires only on the change from
            // selected to unselected. Example: selected, count 2, cancel-buy enabled; a click
            // deselects and sends CancelBuyShopItem with this ShopItemID.
            if (!this.isSelected && this.enableCancelBuy)
            {
                ClientService.Instance.ServerService.CancelBuyShopItem(this.ShopItemID);
            }

            this.PlayExitAudio();
        }
    }

    /// <summary>
    /// Adjusts the local count by number, which may be negative, without any server call, then
    /// raises OwnCount and IsShowCount directly. Count notifications, PropCountChangeEvent and the
    /// bag list update come only through the message handler below. Example: count 1 with number -1
    /// gives 0, so IsShowCount turns false.
    /// </summary>
    public void SimulateHandlePropNumber(int number)
    {
        this.nestPowerUpItemMessage.Count += number;
        this.NotifyPropertyChanged("OwnCount");
        this.NotifyPropertyChanged("IsShowCount");
    }

    /// <summary>
    /// Handles every property change of the attached message; the count notifications and event
    /// fire only for Count.
    /// </summary>
    private void nestPowerUpItemMessage_PropertyChanged(object arg1, string propertyName)
    {
        if (propertyName == "Count")
        {
            this.NotifyPropertyChanged("OwnCount");
            this.NotifyPropertyChanged("Count");
            this.NotifyPropertyChanged("IsShowCount");
            this.PropCountChangeEvent.Invoke(true);
        }

        // The bag list sync runs on any property change, not only Count. A positive count adds
        // this model once, with Contains preventing duplicates; zero or less removes it. Example:
        // a count going from 0 to 3 adds it, and 3 back to 0 removes it. The sync is skipped if no
        // BagManager instance exists.
        var bagManager = BagManager.Instance;
        if (bagManager != null)
        {
            if (this.Count > 0)
            {
                if (!bagManager.PowerUpAlreadHaveItemList.Contains(this))
                {
                    bagManager.PowerUpAlreadHaveItemList.Add(this);
                }
            }
            else
            {
                if (bagManager.PowerUpAlreadHaveItemList.Contains(this))
                {
                    bagManager.PowerUpAlreadHaveItemList.Remove(this);
                }
            }
        }
    }

    /// <summary>
    /// The instance is checked first so a missing audio manager skips the sound instead of
    /// throwing; PlayExitAudio follows the same pattern.
    /// </summary>
    private void PlayConfirmAudio()
    {
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    private void PlayExitAudio()
    {
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }
    #endregion
}
