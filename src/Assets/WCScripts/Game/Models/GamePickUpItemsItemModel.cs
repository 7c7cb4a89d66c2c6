/*
 * Backs the view of one pick-up item and its upgrades by combining static PickUpItemData,
 * per-level PickUpItemUpgradeData and a PickUpItem message that holds the current level.
 * Level-dependent values are computed on read from the upgrade data's columns, using a zero-based
 * index derived from the message's Level. When the attached message reports a Level change, the
 * level-dependent properties are re-notified and UpgradeFxEvent fires. Fragment ownership from
 * BagManager is re-notified only when ForceUpdateInfo is called.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class GamePickUpItemsItemModel : BindableObject
{
    private PickUpItemData nestPickUpItemData;
    private PickUpItemUpgradeData nestPickUpItemUpgradeData;
    private PickUpItem nestPickUpItemMessage;
    private bool enableDetail;
    private bool useDetailExtend;
    private ICommand clickEnableDetail;
    private ICommand buyCommand;

    private BooleanEvent upgradeFxEvent = new BooleanEvent();

    /// <summary>
    /// Subscribes to the message right away, so msg must not be null.
    /// </summary>
    public GamePickUpItemsItemModel(PickUpItem msg, PickUpItemData pickUpItemData, PickUpItemUpgradeData pickUpItemUpgradeData)
    {
        this.nestPickUpItemData = pickUpItemData;
        this.nestPickUpItemUpgradeData = pickUpItemUpgradeData;
        this.nestPickUpItemMessage = msg;
        this.nestPickUpItemMessage.PropertyChanged += this.nestPickUpItemMessage_PropertyChanged;
    }

    /// <summary>
    /// For items with no message yet: upgrade data is looked up by the item's ID, and a new level-1
    /// message is created without a change subscription, so the model shows the zero-based level 0
    /// values.
    /// </summary>
    public GamePickUpItemsItemModel(PickUpItemData pickUpItemData)
    {
        this.nestPickUpItemData = pickUpItemData;
        this.nestPickUpItemUpgradeData = GameDataSet.Instance.GetPickUpItemUpgradeData(this.nestPickUpItemData.ItemID);
        this.nestPickUpItemMessage = new PickUpItem();
        this.nestPickUpItemMessage.Level = 1;
    }

    #region Properties
    public BooleanEvent UpgradeFxEvent
    {
        get
        {
            return this.upgradeFxEvent;
        }
        set
        {
            this.SetProperty(ref this.upgradeFxEvent, value, "UpgradeFxEvent");
        }
    }

    public PickUpItem NestPickUpItemMessage
    {
        get
        {
            return this.nestPickUpItemMessage;
        }
    }

    public string Name
    {
        get
        {
            return this.nestPickUpItemData.Name;
        }
    }

    public string IconName
    {
        get
        {
            return this.nestPickUpItemData.IconName;
        }
    }

    public string FragmentID
    {
        get
        {
            return this.nestPickUpItemUpgradeData.FragmentID;
        }
    }

    public string AbilityType
    {
        get
        {
            return this.nestPickUpItemData.AbilityType;
        }
    }

    /// <summary>
    /// The data's description is a format string whose {0} receives CurrentValue.
    /// </summary>
    public string Description
    {
        get
        {
            return string.Format(this.nestPickUpItemData.Description, this.CurrentValue);
        }
    }

    /// <summary>
    /// Example: message level 3 reads ValueColumn at index 2.
    /// </summary>
    public float CurrentValue
    {
        get
        {
            var level = this.Level;
            return this.nestPickUpItemUpgradeData.ValueColumn.GetValue(level);
        }
    }

    /// <summary>
    /// Read from BagManager on every access; bindings learn of changes only through
    /// ForceUpdateInfo.
    /// </summary>
    public int OwnFragmentCount
    {
        get
        {
            return BagManager.Instance.GetFragmentItemCount(this.nestPickUpItemUpgradeData.FragmentID);
        }
    }

    /// <summary>
    /// Returns the icon name of the fragment spent on upgrades, looked up on each read.
    /// </summary>
    public string UpGradeCostName
    {
        get
        {
            var name = GameDataSet.Instance.GetFragmentItemData(this.nestPickUpItemUpgradeData.FragmentID).IconName;
            return name;
        }
    }

    /// <summary>
    /// Zero once the message level reaches MaxLevel; otherwise the cost at the current zero-based
    /// level. Example: with MaxLevel 5, message level 3 costs CostColumn at 2, and level 5 returns
    /// 0.
    /// </summary>
    public int UpGradeCost
    {
        get
        {
            if (this.nestPickUpItemMessage.Level >= this.nestPickUpItemUpgradeData.MaxLevel)
            {
                return 0;
            }
            return this.nestPickUpItemUpgradeData.CostColumn.GetValue(this.Level);
        }
    }

    /// <summary>
    /// Zero-based: message level 1 becomes 0.
    /// </summary>
    public int Level
    {
        get
        {
            return this.nestPickUpItemMessage.Level - 1;
        }
    }

    /// <summary>
    /// Zero-based level plus one, capped at MaxLevel, which equals the message level itself.
    /// Example: with MaxLevel 5, message level 3 gives 3, and level 5 gives 5.
    /// </summary>
    public int NextLevel
    {
        get
        {
            return Mathf.Min(this.Level + 1, this.nestPickUpItemUpgradeData.MaxLevel);
        }
    }

    public int MaxLevel
    {
        get
        {
            return this.nestPickUpItemUpgradeData.MaxLevel;
        }
    }

    /// <summary>
    /// Highest zero-based level; it equals Level when IsMaxLevel is true.
    /// </summary>
    public int MaxLevelPoint
    {
        get
        {
            return this.nestPickUpItemUpgradeData.MaxLevel - 1;
        }
    }

    public bool IsMaxLevel
    {
        get
        {
            return this.nestPickUpItemMessage.Level == nestPickUpItemUpgradeData.MaxLevel;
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

    public ICommand BuyCommand
    {
        get
        {
            return this.buyCommand;
        }
        set
        {
            this.SetProperty(ref this.buyCommand, value, "BuyCommand");
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// A null message is ignored. No notifications are raised on attach, so dependent properties
    /// update on the message's next Level change.
    /// </summary>
    public void SetPickUpItemMessage(PickUpItem msg)
    {
        if (msg == null)
        {
            return;
        }

        this.nestPickUpItemMessage = msg;
        this.nestPickUpItemMessage.PropertyChanged += this.nestPickUpItemMessage_PropertyChanged;
    }

    /// <summary>
    /// Only a Level change re-notifies the level-dependent properties and plays the upgrade effect;
    /// other property changes are ignored.
    /// </summary>
    private void nestPickUpItemMessage_PropertyChanged(object arg1, string propertyName)
    {
        if (propertyName == "Level")
        {
            this.NotifyPropertyChanged("Level");
            this.NotifyPropertyChanged("Description");
            this.NotifyPropertyChanged("UpGradeCostName");
            this.NotifyPropertyChanged("UpGradeCost");
            this.NotifyPropertyChanged("IsMaxLevel");
            this.NotifyPropertyChanged("NextLevel");

            this.UpgradeFxEvent.Invoke(true);
        }
    }

    /// <summary>
    /// Call after fragment counts change in the bag, since OwnFragmentCount raises no notification
    /// of its own.
    /// </summary>
    public void ForceUpdateInfo()
    {
        this.NotifyPropertyChanged("OwnFragmentCount");
    }
    #endregion
}
