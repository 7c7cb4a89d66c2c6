/*
 * Describes one reward item for display: icon, frame, name, descriptions, count and the flags and
 * events that reward views bind to. SetRewardItemBaseInfo fills these from GameDataSet by item
 * type and ID and picks a frame sprite from the item's grade. The constructors and
 * SetRewardItemInfo overloads funnel into it or copy from another model. Many fields are written
 * directly, bypassing change notifications, which is why ForceRefreshItemInfo re-notifies every
 * property. RewardItemIdentify recomputes icon and count for heart and currency rewards, and the
 * detail command opens the shared item info box.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class RewardItemModel : BaseItemModel
{
    /// <summary>
    /// Set only by SetRewardItemBaseInfo; SetRewardItemInfo(RewardItemModel) does not copy it.
    /// </summary>
    private ItemType itemType;
    private string itemID;
    private string frameName;
    private string iconName;
    private string iconBGName;
    private string name;
    private string nameFormat;
    private string desc;
    private string levelDesc;
    private string bagDesc;
    /// <summary>
    /// Text form of Count, kept in sync by the Count setter.
    /// </summary>
    private string collectCount;
    private bool canUseDetailCommand;
    private bool canUseGlowBg;
    private bool isGetReward;
    private bool isExtraGive;
    private bool enableSpringAnimation;
    private BooleanEvent isScaleAnimate = new BooleanEvent();
    private bool isShowCount;
    private bool isSGrade;
    private string fxName;
    private int count;
    private int preOwnItemCount;
    private BooleanEvent flyEvent = new BooleanEvent();
    private ICommand flyFinishCommand;
    private ICommand showRewardDetailCommand;

    #region Constructor
    /// <summary>
    /// Leaves every field at its default; ShowRewardDetailCommand stays null until a
    /// SetRewardItemInfo overload runs.
    /// </summary>
    public RewardItemModel()
    {
    }

    /// <summary>
    /// Sets only icon, count and the detail command; item type keeps its default, and name and
    /// descriptions stay null.
    /// </summary>
    public RewardItemModel(string iconName, int count)
    {
        this.IconName = iconName;
        this.Count = count;
        this.ShowRewardDetailCommand = new RelayCommand(this.ClickIconAction);
    }

    public RewardItemModel(string id, string icoName, int count)
    {
        this.ItemID = id;
        this.IconName = icoName;
        this.Count = count;
        this.ShowRewardDetailCommand = new RelayCommand(this.ClickIconAction);
    }

    /// <summary>
    /// Goes through SetRewardItemInfo, which also creates the detail command before the data
    /// lookup.
    /// </summary>
    public RewardItemModel(Reward data)
    {
        this.SetRewardItemInfo(data.ItemType, data.ItemID, data.Amount);
    }
    #endregion

    #region Properties
    public override ItemType ItemType
    {
        get
        {
            return this.itemType;
        }
    }

    /// <summary>
    /// The setter writes the field without a change notification.
    /// </summary>
    public override string ItemID
    {
        get
        {
            return this.itemID;
        }
        set
        {
            this.itemID = value;
        }
    }

    /// <summary>
    /// Normally set by SetFrameNameWithGrade from the item's grade.
    /// </summary>
    public string FrameName
    {
        get
        {
            return this.frameName;
        }
        set
        {
            this.SetProperty(ref this.frameName, value, "FrameName");
        }
    }

    public override string IconName
    {
        get
        {
            return this.iconName;
        }
        set
        {
            this.SetProperty(ref this.iconName, value, "IconName");
        }
    }

    public string IconBGName
    {
        get
        {
            return this.iconBGName;
        }
        set
        {
            this.SetProperty(ref this.iconBGName, value, "IconBGName");
        }
    }

    /// <summary>
    /// The setter notifies, but SetRewardItemBaseInfo and SetRewardItemInfo write the field
    /// directly.
    /// </summary>
    public override string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.SetProperty(ref this.name, value, "Name");
        }
    }

    public string NameFormat
    {
        get
        {
            return this.nameFormat;
        }
        set
        {
            this.SetProperty(ref this.nameFormat, value, "NameFormat");
        }
    }

    public string Desc
    {
        get
        {
            return this.desc;
        }
        set
        {
            this.SetProperty(ref this.desc, value, "Desc");
        }
    }

    public string LevelDesc
    {
        get
        {
            return this.levelDesc;
        }
        set
        {
            this.SetProperty(ref this.levelDesc, value, "LevelDesc");
        }
    }

    public string BagDesc
    {
        get
        {
            return this.bagDesc;
        }
        set
        {
            this.SetProperty(ref this.bagDesc, value, "BagDesc");
        }
    }

    public string CollectCount
    {
        get
        {
            return this.collectCount;
        }
        set
        {
            this.SetProperty(ref this.collectCount, value, "CollectCount");
        }
    }

    public bool CanUseDetailCommand
    {
        get
        {
            return this.canUseDetailCommand;
        }
        set
        {
            this.SetProperty(ref this.canUseDetailCommand, value, "CanUseDetailCommand");
        }
    }

    public bool CanUseGlowBg
    {
        get
        {
            return this.canUseGlowBg;
        }
        set
        {
            this.SetProperty(ref this.canUseGlowBg, value, "CanUseGlowBg");
        }
    }

    public bool IsGetReward
    {
        get
        {
            return this.isGetReward;
        }
        set
        {
            this.SetProperty(ref this.isGetReward, value, "IsGetReward");
        }
    }

    public bool IsExtraGive
    {
        get
        {
            return this.isExtraGive;
        }
        set
        {
            this.SetProperty(ref this.isExtraGive, value, "IsExtraGive");
        }
    }

    public BooleanEvent IsScaleAnimate
    {
        get
        {
            return this.isScaleAnimate;
        }
        set
        {
            this.SetProperty(ref this.isScaleAnimate, value, "IsScaleAnimate");
        }
    }

    public bool EnableSpringAnimation
    {
        get
        {
            return this.enableSpringAnimation;
        }
        set
        {
            this.SetProperty(ref this.enableSpringAnimation, value, "EnableSpringAnimation");
        }
    }

    public bool IsShowCount
    {
        get
        {
            return this.isShowCount;
        }
        set
        {
            this.SetProperty(ref this.isShowCount, value, "IsShowCount");
        }
    }

    public bool IsSGrade
    {
        get
        {
            return this.isSGrade;
        }
        set
        {
            this.SetProperty(ref this.isSGrade, value, "IsSGrade");
        }
    }

    public string FxName
    {
        get
        {
            return this.fxName;
        }
        set
        {
            this.SetProperty(ref this.fxName, value, "FxName");
        }
    }

    public BooleanEvent FlyEvent
    {
        get
        {
            return this.flyEvent;
        }
        set
        {
            this.SetProperty(ref this.flyEvent, value, "FlyEvent");
        }
    }

    /// <summary>
    /// Only when SetProperty reports a change does it refresh IsShowCount and CollectCount.
    /// Example: setting 5 gives IsShowCount true and CollectCount "5"; setting 0 afterwards gives
    /// false and "0".
    /// </summary>
    public int Count
    {
        get
        {
            return this.count;
        }
        set
        {
            if (this.SetProperty(ref this.count, value, "Count"))
            {
                this.IsShowCount = this.count != 0;
                this.CollectCount = this.count.ToString();
            }
        }
    }

    public int PreOwnItemCount
    {
        get
        {
            return this.preOwnItemCount;
        }
        set
        {
            this.SetProperty(ref this.preOwnItemCount, value, "PreOwnItemCount");
        }
    }

    /// <summary>
    /// Computed by ItemCount on every read; nothing here raises a notification for it.
    /// </summary>
    public int OwnItemCount
    {
        get
        {
            return this.ItemCount();
        }
    }

    /// <summary>
    /// Computed on read with no notification of its own. Example: name "A" and count 3 give "Ax3".
    /// </summary>
    public string FormatNameCount
    {
        get
        {
            return string.Format("{0}x{1}", this.name, this.count);
        }
    }

    public ICommand FlyFinishCommand
    {
        get
        {
            return this.flyFinishCommand;
        }
        set
        {
            this.SetProperty(ref this.flyFinishCommand, value, "FlyFinishCommand");
        }
    }

    public ICommand ShowRewardDetailCommand
    {
        get
        {
            return this.showRewardDetailCommand;
        }
        set
        {
            this.SetProperty(ref this.showRewardDetailCommand, value, "ShowRewardDetailCommand");
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// Passes the current icon, background, name, bag description and glow flag to the shared item
    /// info box.
    /// </summary>
    private void ClickIconAction()
    {
        InstanceManager.Instance.itemInfoViewModel.PopItemInfoMessageBox(this.iconName, this.iconBGName, this.name, this.bagDesc, this.canUseGlowBg);
    }

    /// <summary>
    /// Copies another model's display fields. Only IconName and ShowRewardDetailCommand go through
    /// notifying setters; the rest are raw field writes, so bindings see them only after
    /// ForceRefreshItemInfo or a later notification. itemType, isSGrade, isShowCount, fxName and
    /// the animation flags keep this model's own values.
    /// </summary>
    public void SetRewardItemInfo(RewardItemModel other)
    {
        this.itemID = other.itemID;
        this.IconName = other.IconName;
        this.iconBGName = other.iconBGName;
        this.name = other.name;
        this.desc = other.desc;
        this.levelDesc = other.levelDesc;
        this.collectCount = other.collectCount;
        this.canUseDetailCommand = other.canUseDetailCommand;
        this.count = other.count;
        this.frameName = other.frameName;
        this.bagDesc = other.bagDesc;
        this.canUseGlowBg = other.canUseGlowBg;
        this.ShowRewardDetailCommand = new RelayCommand(this.ClickIconAction);
    }

    /// <summary>
    /// The detail command is created before the lookup so it exists even when the lookup returns
    /// early.
    /// </summary>
    public void SetRewardItemInfo(ItemType itemType, string itemID, int amount)
    {
        this.ShowRewardDetailCommand = new RelayCommand(this.ClickIconAction);
        this.SetRewardItemBaseInfo(itemType, itemID, amount);
    }

    /// <summary>
    /// Only heart and currency rewards change; other types are left as they are. The count comes
    /// from the data entry's Amount rather than the amount passed in earlier. The entry named by
    /// Extra, if found, adds its Amount once, and the Extra of that second entry is not followed.
    /// Example: a heart entry of 5 whose Extra names an entry of 3 gives Count 8.
    /// </summary>
    public void RewardItemIdentify()
    {
        if (this.itemType == ItemType.Heart)
        {
            // The heart entry must exist for this item ID, since its Amount is read without a null
            // check.
            var heartData = GameDataSet.Instance.GetHeartItemData(this.itemID);
            this.IconName = "icon_Shop_physical_strength_1";
            this.Count = heartData.Amount;
            if (string.IsNullOrEmpty(heartData.Extra))
                return;

            var heartDataNext = GameDataSet.Instance.GetHeartItemData(heartData.Extra);
            if (heartDataNext != null)
                this.Count += heartDataNext.Amount;
        }
        else if (this.itemType == ItemType.Currency)
        {
            var currencyData = GameDataSet.Instance.GetCurrencyItemData(this.itemID);
            this.Count = currencyData.Amount;
            // Gold gets the gold icon; every other currency type gets the diamond icon.
            if (currencyData.CurrencyType == CurrencyType.Gold)
            {
                this.IconName = "icon_item_gold";
            }
            else
            {
                this.IconName = "icon_Shop_diamonds_1";
            }
            if (string.IsNullOrEmpty(currencyData.Extra))
                return;

            var currencyDataNext = GameDataSet.Instance.GetCurrencyItemData(currencyData.Extra);
            if (currencyDataNext != null)
                this.Count += currencyDataNext.Amount;
        }
    }

    /// <summary>
    /// Type and ID are stored first, so they persist even when a case returns early on missing
    /// data. IconName, Count, Desc and FrameName notify through their setters, while name, desc,
    /// levelDesc, bagDesc, iconBGName and the S-grade and glow flags are raw field writes. Count
    /// refreshes IsShowCount and CollectCount only when the new amount differs from the current
    /// one.
    /// </summary>
    public void SetRewardItemBaseInfo(ItemType itemType, string itemID, int amount)
    {
        var dataSet = GameDataSet.Instance;

        this.itemType = itemType;
        this.itemID = itemID;

        switch (itemType)
        {
            case ItemType.Currency:
                {
                    var data = dataSet.GetCurrencyItemData(itemID);
                    this.IconName = data.IconName;
                    this.iconBGName = string.Empty;
                    this.name = data.Name;
                    this.Count = amount;
                    this.desc = data.Description;
                    this.levelDesc = GameDataSet.GetHintText("CurrencyLevelDesc");
                    this.bagDesc = data.Description;
                    // Types with no grade read here use the C frame, which matches the default
                    // frame.
                    this.SetFrameNameWithGrade(MechaSlot.C);
                }
                break;

            case ItemType.Weapon:
                {
                    var data = dataSet.GetWeaponItemData(itemID);
                    this.IconName = data.IconName;
                    this.name = data.Name;
                    // Weapon rewards take their count from the data's Amount and ignore the amount
                    // argument; they set no level or bag description.
                    this.Count = data.Amount;
                    this.Desc = data.Description;
                    this.SetFrameNameWithGrade(MechaSlot.C);
                }

                break;

            case ItemType.Heart:
                {
                    // Hearts have no data lookup; icon, name and description text are fixed here.
                    this.IconName = "icon_Shop_physical_strength_1";
                    this.iconBGName = string.Empty;
                    this.name = "体力";
                    this.levelDesc = GameDataSet.GetHintText("HeartLevelDesc");
                    this.desc = "故事模式消耗的体力";
                    this.Count = amount;
                    this.bagDesc = this.desc;
                    this.SetFrameNameWithGrade(MechaSlot.C);
                }

                break;

            case ItemType.Character:
                {
                    var data = dataSet.GetCharacterItemData(itemID);
                    // A missing character entry is skipped without logging, leaving only type and
                    // ID set.
                    if (data != null)
                    {
                        this.IconName = data.IconName;
                        this.iconBGName = string.Empty;
                        this.name = data.Name;
                        this.levelDesc = GameDataSet.GetHintText("CharacterLevelDesc");
                        this.desc = data.Description;
                        this.bagDesc = data.BagDescription;
                        this.Count = amount;
                        // The S-grade flag is set only from character and pet data; other types
                        // leave it unchanged.
                        this.isSGrade = data.Grade == MechaSlot.S;
                        this.SetFrameNameWithGrade(data.Grade);
                    }
                }

                break;

            case ItemType.PowerUpItem:
                {
                    var data = dataSet.GetPowerUpItemData(itemID);
                    // Missing power-up data is logged, and the method returns before any display
                    // field changes.
                    if (data == null)
                    {
                        Debug.LogError("PowerUpItemData is null. PowerUpItemData = " + itemID);
                        return;
                    }

                    this.IconName = data.IconName;
                    this.iconBGName = string.Empty;
                    this.name = data.Name;
                    this.levelDesc = GameDataSet.GetHintText("PowerUpItemLevelDesc");
                    this.desc = data.Description;
                    this.bagDesc = data.BagDescription;
                    this.Count = amount;
                    this.SetFrameNameWithGrade(MechaSlot.C);
                }

                break;

            case ItemType.PickUpItem:
                {
                    var data = dataSet.GetPickUpItemData(itemID);

                    this.IconName = data.IconName;
                    this.iconBGName = string.Empty;
                    this.name = data.Name;
                    this.levelDesc = GameDataSet.GetHintText("PickUpItemLevelDesc");
                    this.desc = data.Description;
                    this.bagDesc = data.BagDescription;
                    this.Count = amount;
                    this.SetFrameNameWithGrade(MechaSlot.C);
                    break;
                }
            case ItemType.Mecha:
                {
                    var data = dataSet.GetMechaItemData(itemID);

                    this.IconName = data.IconName;
                    this.iconBGName = string.Empty;
                    this.name = data.Name;
                    // Mecha rewards use the bag description for levelDesc instead of a hint text.
                    this.levelDesc = data.BagDescription;
                    this.desc = data.Description;
                    this.bagDesc = data.BagDescription;
                    this.Count = amount;
                    this.SetFrameNameWithGrade(data.Grade);
                    break;
                }
            case ItemType.Pet:
                {
                    var data = dataSet.GetPetItemData(itemID);

                    this.IconName = data.IconName;
                    this.iconBGName = string.Empty;
                    this.name = data.Name;
                    this.levelDesc = GameDataSet.GetHintText("PetLevelDesc");
                    this.desc = data.Description;
                    this.bagDesc = data.BagDescription;
                    this.Count = amount;
                    this.isSGrade = data.Grade == MechaSlot.S;
                    this.SetFrameNameWithGrade(data.Grade);
                    break;
                }
            case ItemType.Fragment:
                {
                    var data = dataSet.GetFragmentItemData(itemID);
                    if (data == null)
                    {
                        Debug.LogError("fragmentItemData is null. fragmentItemData = " + itemID);
                        return;
                    }
                    // Fragments are the only type that take a background icon from their data; the
                    // others clear it or leave it.
                    this.IconName = data.IconName;
                    this.iconBGName = data.IconBGName;
                    this.name = data.Name;
                    this.Count = amount;
                    this.desc = data.Description;
                    this.bagDesc = data.BagDesc;
                    this.SetFrameNameWithGrade(data.Grade);
                    this.levelDesc = GameDataSet.GetHintText("FragmentLevelDesc");
                    // Only pet fragments get the glow background; all other fragment types clear
                    // it.
                    if (data.Type == FragmentType.Pet)
                    {
                        this.canUseGlowBg = true;
                    }
                    else
                    {
                        this.canUseGlowBg = false;
                    }

                }
                break;

            // Gacha boxes, packages and feature unlocks record only their type and ID here.
            case ItemType.Gachabox:
                break;

            case ItemType.Package:
                break;

            case ItemType.FeatureUnlock:
                break;
            case ItemType.SpecialItem:
                {
                    var data = dataSet.GetSpecialItemData(itemID);

                    this.IconName = data.IconName;
                    this.iconBGName = string.Empty;
                    this.name = data.Name;
                    this.levelDesc = GameDataSet.GetHintText("SpecialItemLevelDesc");
                    this.desc = data.Description;
                    this.bagDesc = data.BagDescription;
                    this.Count = amount;
                    this.SetFrameNameWithGrade(MechaSlot.C);
                    break;
                }
            default:

                // Unlisted types log a warning but keep the type and ID stored above.
                Debug.LogWarning("Invalid ItemType.");

                break;
        }
    }

    /// <summary>
    /// 根据物品稀有度设置图标底板
    /// </summary>
    private void SetFrameNameWithGrade(MechaSlot grade)
    {
        // SS, S, A and B each map to their own frame; C and any other grade share the plain frame.
        switch (grade)
        {
            case MechaSlot.SS:
                this.FrameName = "BG_icon1_5";
                break;
            case MechaSlot.S:
                this.FrameName = "BG_icon1_6";
                break;
            case MechaSlot.A:
                this.FrameName = "BG_icon1_3";
                break;
            case MechaSlot.B:
                this.FrameName = "BG_icon1_4";
                break;
            case MechaSlot.C:
                this.FrameName = "BG_icon1";
                break;
            default:
                this.FrameName = "BG_icon1";
                break;
        }
    }

    /// <summary>
    /// Needed after raw field writes, such as those in SetRewardItemInfo or SetRewardItemBaseInfo,
    /// so that bindings re-read every property.
    /// </summary>
    public void ForceRefreshItemInfo()
    {
        this.NotifyAllPropertiesChanged();
    }
    #endregion

}
