/*
 * Drives the pet screen. It exposes bindable text, numbers and flags for the selected pet, such as
 * level, experience, score and coin scales, skill values, faction and fragment price, and it
 * handles stepping between pets, buying one with fragments and feeding it pet food to level it up.
 * Changing a food count calls UpdatePreviewData, which simulates the level-up and switches
 * commandState to Preview so the getters show target values. Server replies then refresh the food
 * models and raise property notifications. Start wires commands, food models and subscriptions.
 * EnterMenu and ExitMenu, registered under "PetPanel", set the selection, scene and reply handlers
 * up and tear them down, so currentSelectPet is null outside the panel.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serves as the selection condition for food items. Each PetFoodItemModel receives this instance
/// in its constructor, and CheckCanSelect and CheckIsOwn answer for the current pet.
/// </summary>
public class ChoosePetViewModel : BindableMonoBehaviour, ISelectCondition
{
    #region Constant String Define

    /// <summary>
    /// Player message property names that change whether GoldCostDesc is coloured red, so
    /// PlayerMsg_PropertyChanged re-notifies the cost text when either changes.
    /// </summary>
    private const string GoldPropertyName = "Gold";
    private const string DiamondPropertyName = "Diamond";

    #endregion Constant String Define

    #region Private Field

    /// <summary>
    /// Stays false while EnterMenu runs its initial selection, so that selection plays no confirm
    /// click. It is set true at the end of EnterMenu and false again in ExitMenu.
    /// </summary>
    private bool canPlaySelectAudio = false;
    private ObservableList<AbilityInfo> abilityList;
    private ObservableList<PetFoodItemModel> petFoodList;
    private ObservableList<PetItemModel> petItemList;

    /// <summary>
    /// The pet shown on screen. Most getters dereference it without a null check, so it must be set
    /// before bindings read them.
    /// </summary>
    private PetItemModel currentSelectPet;
    /// <summary>
    /// The pet last confirmed as equipped. ClickEquipButtonAction sends no request when the
    /// selection already equals it.
    /// </summary>
    private PetItemModel currentEquipPet;

    private BooleanEvent upgradeAniamtorEvent = new BooleanEvent();
    private BooleanEvent levelChangeEvent = new BooleanEvent();

    /// <summary>
    /// Preview results written by UpdatePreviewData. They are meaningful only while commandState is
    /// Preview.
    /// </summary>
    private int targetLevel;
    private int expProvided;
    private int goldCost;

    private int previewExp;
    private int previewExpMax;
    private float targetScoreScale;
    private float targetCoinScale;

    /// <summary>
    /// Normal shows the pet's real values. Preview shows the outcome of the currently selected
    /// food, and UpdatePreviewData enters it whenever the selected food gives more than zero exp.
    /// </summary>
    private CommandState commandState;
    /// <summary>
    /// Set while food counts are changed in bulk, so each count change does not trigger its own
    /// UpdatePreviewData. The caller recomputes once afterwards or skips the recompute.
    /// </summary>
    private bool isClearingPreviewData;
    private RoleViewModel.SelectCommandState selectCommandState;

    /// <summary>
    /// Held from OnCollectionView so RefreshView can re-sort the pet list after a purchase. It is
    /// null while no view is attached.
    /// </summary>
    Gravity.DataBinding.ICollectionView collectionView;

    /// <summary>
    /// Item IDs of the food models, built in this order in Start. ClickAutoSelectAction fills
    /// counts greedily in the same order.
    /// </summary>
    private string[] UpgradeFragments = { "PetFood_Big", "PetFood_Medium", "PetFood_Small" };

    #endregion Private Field

    #region Public Property

    public string AvatarName { get { return currentSelectPet.NestPetItemData.AssetName; } }

    public string IconName { get { return currentSelectPet.IconName; } }

    public string Name { get { return currentSelectPet.NestPetItemData.Name; } }

    /// <summary>
    /// Pets that are not owned display their max-level values as a preview of what they can reach.
    /// </summary>
    public int Level { get { return currentSelectPet.IsOwnItem ? currentSelectPet.NestPetItemMsg.Level : currentSelectPet.NestPetItemUpgradeData.MaxLevel; } }

    public int MaxLevel { get { return currentSelectPet.NestPetItemUpgradeData.MaxLevel; } }

    /// <summary>
    /// Treated as max level when the pet is not owned, which also locks food and disables
    /// auto-select for it.
    /// </summary>
    public bool IsMaxLevel { get { return currentSelectPet.IsOwnItem ? currentSelectPet.IsMaxLevel : true; } }

    /// <summary>
    /// Clamped so the next level never exceeds the cap. For example, Level 10 with MaxLevel 10
    /// gives 10, not 11.
    /// </summary>
    public int NextLevel { get { return Mathf.Min(MaxLevel, Level + 1); } }

    public string GradeImageName { get { return currentSelectPet.GradeImageName; } }

    public bool IsLock { get { return currentSelectPet.IsLock; } }

    /// <summary>
    /// Compares the message ItemID with the player's selected pet ID rather than with
    /// currentEquipPet.
    /// </summary>
    public bool IsEquiped { get { return currentSelectPet.NestPetItemMsg.ItemID == PlayerCharacter.Instance.PlayerMsg.SelectedPet; } }

    public string UpgradeCostType { get { return PlayerCharacter.ConvertMoneyTypeToIconName(CurrencyType.Gold); } }

    public string FragmentBuyPetIconBgName { get { return currentSelectPet.NestBuyFragmentItemData.IconBGName; } }

    public string FragmentBuyPetIconName { get { return currentSelectPet.NestBuyFragmentItemData.IconName; } }

    public string FragmentBuyPetCountDesc
    {
        get
        {
            // The owned count of the fragment used to buy this pet is compared with its fragment
            // price.
            int currentNum = BagManager.Instance.GetFragmentItemCount(currentSelectPet.NestBuyFragmentItemData.ItemID);
            int needNum = currentSelectPet.NestPetItemData.FragmentPayment.Prices;
            bool enoughMoney = currentNum >= needNum;

            // For example, owning 7 of a price of 5 shows "7/5". Owning 3 of 5 shows "3/5" with
            // the owned count in red.
            if (enoughMoney)
                return string.Format("{0}/{1}", currentNum, needNum);

            return string.Format("<color=red>{0}</color>/{1}", currentNum, needNum);
        }
    }

    /// <summary>
    /// Unowned pets read the score column at MaxLevel, matching the max-level preview used by
    /// Level.
    /// </summary>
    public float ScoreScale { get { return currentSelectPet.IsOwnItem ? currentSelectPet.ScoreScale : currentSelectPet.NestPetItemUpgradeData.ScoreScaleColumn.GetValue(currentSelectPet.NestPetItemUpgradeData.MaxLevel); } }

    public float CoinScale { get { return currentSelectPet.IsOwnItem ? currentSelectPet.CoinScale : currentSelectPet.NestPetItemUpgradeData.CoinScaleColumn.GetValue(currentSelectPet.NestPetItemUpgradeData.MaxLevel); } }

    /// <summary>
    /// FactionIconName and FactionName dereference FactionItem, so they can only be read when this
    /// is true.
    /// </summary>
    public bool IsHaveFaction { get { return currentSelectPet.NestPetItemData.FactionItem != null; } }

    public string FactionIconName { get { return currentSelectPet.NestPetItemData.FactionItem.IconName; } }

    public string FactionName { get { return currentSelectPet.NestPetItemData.FactionItem.Name; } }

    public BooleanEvent UpgradeAniamtorEvent
    {
        get { return this.upgradeAniamtorEvent; }
        set { this.SetProperty(ref this.upgradeAniamtorEvent, value, "UpgradeAniamtorEvent"); }
    }

    public BooleanEvent LevelChangeEvent
    {
        get { return this.levelChangeEvent; }
        set { this.SetProperty(ref this.levelChangeEvent, value, "LevelChangeEvent"); }
    }



    /// <summary>
    /// The setter raises no notification. The list is assigned once in Start before binding is
    /// registered.
    /// </summary>
    public ObservableList<PetFoodItemModel> PetFoodList
    {
        get { return petFoodList; }
        set { petFoodList = value; }
    }

    private int clickGachaButton;
    /// <summary>
    /// Used as a pulse. EnterLotteryAction increments it and then resets it to 0, so bindings see
    /// two changes each time.
    /// </summary>
    public int ClickGachaButton
    {
        get { return this.clickGachaButton; }
        set { this.SetProperty(ref this.clickGachaButton, value, "ClickGachaButton"); }
    }

    public RoleViewModel.SelectCommandState SelectCommandState
    {
        get { return selectCommandState; }
        set { this.SetProperty<RoleViewModel.SelectCommandState>(ref selectCommandState, value,"SelectCommandState"); }
    }

    public ObservableList<PetItemModel> PetItemList
    {
        get { return petItemList; }
        set { this.SetProperty<ObservableList<PetItemModel>>(ref petItemList, value, "PetItemList"); }
    }

    public PetItemModel CurrentSelectPet { get { return currentSelectPet; } }

    public int TargetLevel
    {
        get { return targetLevel; }
        set { this.SetProperty<int>(ref this.targetLevel, value, "TargetLevel"); }
    }

    public int ExpProvided
    {
        get { return expProvided; }
        set { this.SetProperty<int>(ref this.expProvided, value, "ExpProvided"); }
    }

    public int GoldCost
    {
        get { return goldCost; }
        set { this.SetProperty<int>(ref this.goldCost, value, "GoldCost"); }
    }

    public string GoldCostDesc
    {
        get
        {
            // Shown in red when the cost exceeds the player's current gold.
            if (GoldCost > PlayerCharacter.Instance.Gold)
                return string.Format("<color=red>{0}</color>", GoldCost);
            else
                return GoldCost.ToString();
        }
    }

    public bool IsPreviewState { get { return commandState == CommandState.Preview; } }

    public int PreviewExp
    {
        get { return previewExp; }
        set { this.SetProperty<int>(ref this.previewExp, value, "PreviewExp"); }
    }

    public int PreviewExpMax
    {
        get { return previewExpMax; }
        set { this.SetProperty<int>(ref this.previewExpMax, value, "PreviewExpMax"); }
    }

    /// <summary>
    /// The stored value is returned only for an owned pet in Preview state. Unowned pets use the
    /// max-level column, and owned pets in Normal state use NextScoreScale.
    /// </summary>
    public float TargetScoreScale
    {
        get
        {
            if (!currentSelectPet.IsOwnItem)
                return currentSelectPet.NestPetItemUpgradeData.ScoreScaleColumn.GetValue(currentSelectPet.NestPetItemUpgradeData.MaxLevel);

            return IsPreviewState ? targetScoreScale : currentSelectPet.NextScoreScale;
        }

        set
        {
            this.SetProperty<float>(ref this.targetScoreScale, value, "TargetScoreScale");
        }
    }

    /// <summary>
    /// Follows the same three-way choice as TargetScoreScale, using the coin column.
    /// </summary>
    public float TargetCoinScale
    {
        get
        {
            if (!currentSelectPet.IsOwnItem)
                return currentSelectPet.NestPetItemUpgradeData.CoinScaleColumn.GetValue(currentSelectPet.NestPetItemUpgradeData.MaxLevel);

            return IsPreviewState ? targetCoinScale : currentSelectPet.NextCoinScale;
        }

        set
        {
            this.SetProperty<float>(ref this.targetCoinScale, value, "TargetCoinScale");
        }
    }

    public string ExpDesc
    {
        get
        {
            // Unowned pets show the max-level text, since every stat is displayed at MaxLevel.
            if (!currentSelectPet.IsOwnItem)
                return "满级";


            switch (commandState)
            {
                case CommandState.Normal:
                    if (IsMaxLevel)
                    {
                        return "已达满级";
                    }

                    // In Normal state the text is current exp over the exp needed for the current
                    // level, for example "30/120".
                    return string.Format("{0}/{1}", currentSelectPet.NestPetItemMsg.Exp, currentSelectPet.ExpNeeded(currentSelectPet.Level));

                case CommandState.Preview:
                default:
                    // In Preview state the max-level text is shown once the simulated TargetLevel
                    // reaches the cap. Otherwise the simulated remainder is shown over its bar
                    // size.
                    if (TargetLevel == MaxLevel)
                        return string.Format("<color=#32FF00FF>已达满级</color>");

                    return string.Format("<color=#32FF00FF>{0}/{1}</color>", PreviewExp, PreviewExpMax);
            }
        }
    }

    /// <summary>
    /// Order matters. Unowned returns 0 and max level returns 1 before the state is consulted. For
    /// example, 30 exp of 120 needed gives 0.25. Preview uses PreviewExp/PreviewExpMax, and both
    /// cases are clamped to the 0..1 range.
    /// </summary>
    public float ExpFillAmount
    {
        get
        {
            if (!currentSelectPet.IsOwnItem)
                return 0;

            if (IsMaxLevel)
            {
                return 1.0f;
            }
            switch (commandState)
            {
                case CommandState.Normal:
                    return Mathf.Clamp01((float)currentSelectPet.NestPetItemMsg.Exp / (float)currentSelectPet.ExpNeeded(currentSelectPet.Level));

                case CommandState.Preview:
                default:
                    return Mathf.Clamp01((float)PreviewExp / (float)PreviewExpMax);
            }
        }
    }

    /// <summary>
    /// The preview form colours only the target level, leaving MaxLevel plain.
    /// </summary>
    public string LevelDesc
    {
        get
        {
            if (!currentSelectPet.IsOwnItem)
                return string.Format("等级：{0}/{1}", Level, MaxLevel);

                

            switch (commandState)
            {
                case CommandState.Normal:
                    return string.Format("等级：{0}/{1}", Level, MaxLevel);

                case CommandState.Preview:
                default:
                    return string.Format("等级：<color=#32FF00FF>{0}</color>/{1}", TargetLevel, MaxLevel);
            }
        }
    }

    public string UpgradeCostDesc
    {
        get
        {
            // In Normal state the button shows a material-selection prompt, matching
            // ClickUpgradeButtonAction, which auto-selects food instead of upgrading in that
            // state.
            if (commandState == CommandState.Normal)
            {
                return "选择材料";
            }

            // In Preview state the text starts with GoldCostDesc, so it turns red when gold is
            // short.
            return string.Format("{0}升级", GoldCostDesc);
        }
    }

    public string SkillIconName { get { return currentSelectPet.PetSkillModel.SkillIconName; } }

    public string SkillName { get { return currentSelectPet.PetSkillModel.SkillDescName; } }

    /// <summary>
    /// Replacing with null removes every space from the configured description.
    /// </summary>
    public string SkillDesc { get { return currentSelectPet.PetSkillModel.SkillDescInfo.Replace(" ", null); } }

    public string TitleA { get { return currentSelectPet.PetSkillModel.TitleA; } }
    public bool EnableTitleA { get { return currentSelectPet.PetSkillModel.EnableTitleA; } }

    public string TitleB { get { return currentSelectPet.PetSkillModel.TitleB; } }
    public bool EnableTitleB { get { return currentSelectPet.PetSkillModel.EnableTitleB; } }

    public string SkillCurrentValue
    {
        get
        {
            // Unowned pets show the cooldown at max level. Owned pets show their current cooldown.
            if (!currentSelectPet.IsOwnItem)
                return string.Format(currentSelectPet.PetSkillModel.SkillCoolDownFormat, currentSelectPet.PetSkillModel.MaxCoolDownTime);
            return string.Format(currentSelectPet.PetSkillModel.SkillCoolDownFormat, currentSelectPet.PetSkillModel.CoolDownTime);
        }
    }

    public string SkillNextValue
    {
        get
        {
            // In Preview state the cooldown for the simulated TargetLevel is shown. Otherwise the
            // next level's cooldown is shown.
            if (IsPreviewState)
            {
                return string.Format(currentSelectPet.PetSkillModel.SkillCoolDownFormat, currentSelectPet.PetSkillModel.GetTargetCoolDown(TargetLevel));
            }
            return string.Format(currentSelectPet.PetSkillModel.SkillCoolDownFormat, currentSelectPet.PetSkillModel.NextCoolDownTime);
        }
    }

    public string SkillCurrentPara
    {
        get
        {
            // Skills without a parameter format show no parameter text at all.
            if (string.IsNullOrEmpty(currentSelectPet.PetSkillModel.SkillParaFormat))
                return string.Empty;

            if (!currentSelectPet.IsOwnItem)
                return string.Format(currentSelectPet.PetSkillModel.SkillParaFormat, currentSelectPet.PetSkillModel.MaxSkillPara);

            return string.Format(currentSelectPet.PetSkillModel.SkillParaFormat, currentSelectPet.PetSkillModel.SkillPara);
        }
    }

    public string SkillNextPara
    {
        get
        {
            if (string.IsNullOrEmpty(currentSelectPet.PetSkillModel.SkillParaFormat))
                return string.Empty;

            // Preview uses the parameter at TargetLevel, mirroring SkillNextValue.
            if (IsPreviewState)
            {
                return string.Format(currentSelectPet.PetSkillModel.SkillParaFormat, currentSelectPet.PetSkillModel.GetTargetPara(TargetLevel));
            }
            return string.Format(currentSelectPet.PetSkillModel.SkillParaFormat, currentSelectPet.PetSkillModel.NextSkillPara);
        }
    }

    /// <summary>
    /// Reported as maxed for unowned pets, so the next-value display can be hidden for them.
    /// </summary>
    public bool IsCoolDownTimeMax { get { return currentSelectPet.IsOwnItem ? currentSelectPet.PetSkillModel.IsCoolDownTimeMax : true; } }

    public bool IsParaMax { get { return currentSelectPet.IsOwnItem ? currentSelectPet.PetSkillModel.IsParaMax : true; } }

    /// <summary>
    /// Each command is assigned in Start, so bindings made before Start would see null.
    /// </summary>
    public ICommand UpgradeCommond { get; private set; }

    public ICommand BuyCommond { get; private set; }

    public ICommand LuckGrawCommand { get; private set; }

    public ICommand LeftSelectedCommand { get; private set; }

    public ICommand RightSelectedCommand { get; private set; }

    public ICommand BackCommand { get; private set; }

    public ICommand AutoSelectCommand { get; private set; }

    #endregion Public Property

    #region Unity Methods

    /// <summary>
    /// Order matters. LoadData sets petItemList before the collection-view callback is registered
    /// with it, and the food models exist before the source is published under "PetViewModel".
    /// OnDestroy removes each registration and subscription made here.
    /// </summary>
    private void Start()
    {
        UpgradeCommond = new RelayCommand(ClickUpgradeButtonAction);
        BuyCommond = new RelayCommand(BuyPetAction);
        LuckGrawCommand = new RelayCommand(EnterLotteryAction);
        LeftSelectedCommand = new RelayCommand(LeftSelectedHandler, CanLeftSelected);
        RightSelectedCommand = new RelayCommand(RightSelectedHandler, CanRightSelected);
        BackCommand = new RelayCommand(BackPanel);
        AutoSelectCommand = new RelayCommand(ClickAutoSelectAction, CheckCanAutoSelect);

        PetFoodList = new ObservableList<PetFoodItemModel>();
        // Each food model is paired with its current bag message and subscribed, so any change to
        // its selected count recomputes the preview.
        foreach (string petFoodItemID in UpgradeFragments)
        {
            FragmentItemData itemData = GameDataSet.Instance.GetFragmentItemData(petFoodItemID);
            PetFoodItemModel model = new PetFoodItemModel(itemData, this);
            model.SetFragmentItemMsg(BagManager.Instance.GetFragmentMessage(petFoodItemID));
            model.PropertyChanged += fragmentModel_PropertyChanged;
            PetFoodList.Add(model);
        }

        LoadData();
        BindUtility.AddSource(this, "PetViewModel");
        ScreenStates.RegisterStateEvent("PetPanel", EnterMenu, ExitMenu);
        CollectionViewSource.Instance.AddCallback(petItemList, OnCollectionView);

        PlayerCharacter.Instance.PlayerMsg.PropertyChanged += PlayerMsg_PropertyChanged;
        BagManager.Instance.FragmentItemList.CollectionChanged += FragmentItemList_CollectionChanged;
    }

    /// <summary>
    /// Only Add and Remove are handled. After either one, each food model is re-pointed at the
    /// bag's current message for its ID, and models whose message reference is unchanged are
    /// skipped.
    /// </summary>
    private void FragmentItemList_CollectionChanged(object arg1, NotifyCollectionChangedEventArgs arg2)
    {
        if (arg2.Action == NotifyCollectionChangedAction.Add || arg2.Action == NotifyCollectionChangedAction.Remove)
        {
            foreach (var petFood in petFoodList)
            {
                FragmentItem itemMsg = BagManager.Instance.GetFragmentMessage(petFood.ItemID);
                if(petFood.NestFragmentMsg == itemMsg)
                {
                    continue;
                }
                petFood.SetFragmentItemMsg(itemMsg);
            }
        }
    }

    private void OnDestroy()
    {
        BagManager.Instance.FragmentItemList.CollectionChanged -= FragmentItemList_CollectionChanged;
        PlayerCharacter.Instance.PlayerMsg.PropertyChanged -= PlayerMsg_PropertyChanged;
        BindUtility.RemoveSource(this);
        ScreenStates.UnregisterStateEvent("PetPanel", EnterMenu, ExitMenu);
        CollectionViewSource.Instance.RemoveCallback(petItemList, OnCollectionView);
    }

    #endregion Unity Methods

    #region Event Callbacks

    /// <summary>
    /// Gold or diamond changes only affect the red/plain colouring of the cost strings, so just
    /// those two are re-notified.
    /// </summary>
    private void PlayerMsg_PropertyChanged(object sender, string propertyName)
    {
        if (propertyName == GoldPropertyName || propertyName == DiamondPropertyName)
        {
            NotifyPropertyChanged("GoldCostDesc");
            NotifyPropertyChanged("UpgradeCostDesc");
        }
    }

    /// <summary>
    /// Walks the bag list remembering the previous item, and executes that item's SelectCommand on
    /// reaching the current pet. CanLeftSelected disables the command when the current pet is
    /// first, the only position where no previous item has been recorded. Neighbours come from
    /// BagManager's list order, not the sorted view.
    /// </summary>
    private void LeftSelectedHandler()
    {
        BagManager bagManager = BagManager.Instance;
        PetItemModel lastPetItem = null;
        foreach (PetItemModel petItemModel in bagManager.PetItemList)
        {
            if (currentSelectPet == petItemModel)
            {
                lastPetItem.SelectCommand.Execute();
                break;
            }
            lastPetItem = petItemModel;
        }
    }

    /// <summary>
    /// Returns false on an empty list. Otherwise it is true unless the current pet is the first
    /// entry.
    /// </summary>
    private bool CanLeftSelected()
    {
        if (BagManager.Instance.PetItemList.Count > 0)
        {
            return currentSelectPet != BagManager.Instance.PetItemList[0];
        }
        return false;
    }

    /// <summary>
    /// Executes the item that follows the current pet. For [A, B, C] with B current, the check
    /// matches when lastPetItem is B, which happens while visiting C, so C is selected.
    /// </summary>
    private void RightSelectedHandler()
    {
        BagManager bagManager = BagManager.Instance;
        PetItemModel lastPetItem = null;
        foreach (PetItemModel petItemModel in bagManager.PetItemList)
        {
            if (currentSelectPet == lastPetItem)
            {
                petItemModel.SelectCommand.Execute();
                break;
            }
            lastPetItem = petItemModel;
        }
    }

    /// <summary>
    /// Returns false on an empty list. Otherwise it is true unless the current pet is the last
    /// entry.
    /// </summary>
    private bool CanRightSelected()
    {
        if (BagManager.Instance.PetItemList.Count > 0)
        {
            return currentSelectPet != BagManager.Instance.PetItemList[BagManager.Instance.PetItemList.Count - 1];
        }
        return false;
    }
    #endregion Event Callbacks

    #region private method

    private void EnterLotteryAction()
    {
        PlayConfirmAudio();
        this.ClickGachaButton++;
        this.ClickGachaButton = 0;
        ScreenManager.Instance.EnterMenu("LuckDrawPanel");
    }

    /// <summary>
    /// An empty asset name leaves the existing model in place. Otherwise the previous "PetModel" is
    /// unloaded before the new prefab is loaded from the pets folder.
    /// </summary>
    private void LoadPetModel(string avatarName)
    {
        if (string.IsNullOrEmpty(avatarName))
            return;

        GameMainMenuModelManager modelManager = GameMainMenuModelManager.GetInstance();
        if (modelManager != null)
        {
            modelManager.UnloadModel("PetModel");
            modelManager.LoadModel("PetModel", "MainMenuPrefabs/Pets/" + avatarName, 8);
        }
    }

    /// <summary>
    /// Called from EnterMenu and undone in UnregisterClientService from ExitMenu, so server replies
    /// are handled only while the panel is open.
    /// </summary>
    private void RegisterClientService()
    {
        ClientService clientService = ClientService.Instance;
        if (clientService != null)
        {
            clientService.ReplySelectPetEvent += clientService_ReplySelectPetEvent;
            clientService.ReplyExchangeItemEvent += OnReplyExchangeItemEvent;
            clientService.ReplyUpgradePetEvent += clientService_ReplyUpgradePetLevelEvent;
        }
    }

    private void UnregisterClientService()
    {
        ClientService clientService = ClientService.Instance;
        if (clientService != null)
        {
            clientService.ReplySelectPetEvent -= clientService_ReplySelectPetEvent;
            clientService.ReplyExchangeItemEvent -= OnReplyExchangeItemEvent;
            clientService.ReplyUpgradePetEvent -= clientService_ReplyUpgradePetLevelEvent;
        }
    }

    /// <summary>
    /// On success the selected pet becomes the equipped one, its command state is recomputed and
    /// every binding is refreshed. Failures change nothing.
    /// </summary>
    private void clientService_ReplySelectPetEvent(SelectionResult result)
    {
        if (result == SelectionResult.Success)
        {
            NotifyPropertyChanged("IsEquiped");
            currentEquipPet = currentSelectPet;
            UpdateSelectCommandState();
            NotifyAllPropertiesChanged();

            BagManager.Instance.UpdateFighting();
        }
    }


    /// <summary>
    /// A successful purchase equips the new pet, re-evaluates food locking, hands the pet to the
    /// reward flow and re-sorts the list. A NotEnoughFragment failure shows no toast, and other
    /// failures show the configured hint text.
    /// </summary>
    private void OnReplyExchangeItemEvent(InventoryResult result)
    {
        if (result == InventoryResult.Success)
        {
            ClickEquipButtonAction();
            UpdatePetFoodState();
            InstanceManager.Instance.generalReward.ClaimNewCharacter(currentSelectPet);

            RefreshView();
        }
        else if (result != InventoryResult.NotEnoughFragment)
        {
            var instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.Instance.GetInventoryResultHintText(result));
            }
        }
    }

    private void clientService_ReplyUpgradePetLevelEvent(InventoryResult result)
    {
        if (result == InventoryResult.Success)
        {
            // The effect runs only on foods actually spent. This must happen before
            // ClearPreviewData below resets the counts to zero.
            foreach (var petFoodModel in PetFoodList)
            {
                if (petFoodModel.CurrentSelectCount == 0)
                {
                    continue;
                }
                petFoodModel.FxEvent.Invoke(true);
            }

            foreach (var petFood in PetFoodList)
            {
                FragmentItem item = BagManager.Instance.GetFragmentMessage(petFood.ItemID);
                // When the bag no longer holds a message for a food the model still references, an
                // empty FragmentItem is substituted so the model stops showing the consumed stock.
                if(item == null && petFood.NestFragmentMsg != null)
                {
                    item = new FragmentItem();
                }
                petFood.SetFragmentItemMsg(item);
            }

            // Order matters. Effects and audio run first, then food locking is updated for the new
            // level. Clearing the preview returns the state to Normal before the command state and
            // bindings are refreshed.
            UpgradeSuccess();
            UpdatePetFoodState();
            ClearPreviewData();
            UpdateSelectCommandState();
            NotifyAllPropertiesChanged();
            BagManager.Instance.UpdateFighting();
        }
        else
        {
            var instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.Instance.GetInventoryResultHintText(result));
            }
        }
    }

    private void clientService_ReplyUpgradeItemStarLevelEvent(InventoryResult result)
    {
        if (result == InventoryResult.Success)
        {
            NotifyAllPropertiesChanged();
            UpStarSuccess();
            UpgradeAniamtorEvent.Invoke(true);
        }
        else if (result != InventoryResult.NotEnoughFragment)
        {
            var instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.Instance.GetInventoryResultHintText(result));
            }
        }
    }

    /// <summary>
    /// Recomputes the preview for every count change except those made during bulk resets guarded
    /// by isClearingPreviewData.
    /// </summary>
    private void fragmentModel_PropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "CurrentSelectCount")
        {
            if (isClearingPreviewData)
                return;

            UpdatePreviewData();
        }
    }

    /// <summary>
    /// Food is locked when the pet is locked or already at max level, and each model is also told
    /// whether the max has been reached.
    /// </summary>
    private void UpdatePetFoodState()
    {
        bool avaliable = !currentSelectPet.IsLock && !currentSelectPet.IsMaxLevel;

        foreach (var petFoodModel in PetFoodList)
        {
            petFoodModel.IsLock = !avaliable;
            petFoodModel.ItemIsMaxLevel = currentSelectPet.IsMaxLevel;
        }
    }

    /// <summary>
    /// Sums exp and gold over the selected counts, then simulates levelling from the pet's current
    /// level and exp. Each pass takes the bar for lv and either levels up, carrying the leftover
    /// exp, or stops with the remainder. For example, level 3 with 40 exp, bars of 100 and then
    /// 150, 200 exp provided and a cap above 4: 240 reaches 100, so lv becomes 4 with 140 left,
    /// which is under 150, giving TargetLevel 4 and 140/150.
    /// </summary>
    private void UpdatePreviewData()
    {
        ExpProvided = 0;
        GoldCost = 0;

        foreach (var petFoodModel in PetFoodList)
        {
            ExpProvideData expData = petFoodModel.ExpData;
            ExpProvided += expData.Exp * petFoodModel.CurrentSelectCount;
            GoldCost += expData.Price * petFoodModel.CurrentSelectCount;
        }

        // Any exp at all switches to Preview. Zero exp, including after all counts are cleared,
        // returns to Normal.
        if (ExpProvided > 0)
        {
            commandState = CommandState.Preview;
        }
        else
        {
            commandState = CommandState.Normal;
        }

        int exp = ExpProvided;
        int lv = currentSelectPet.Level;
        int currentExp = currentSelectPet.Exp;
        int expMax = 0;

        while (true)
        {
            expMax = currentSelectPet.ExpNeeded(lv);

            int targetLvTotalExp = currentExp + exp;
            if (targetLvTotalExp >= expMax)
            {
                lv++;
                // Only the part needed to fill the current bar is consumed. The rest carries into
                // the next level with currentExp reset to 0.
                exp -= expMax - currentExp;
                currentExp = 0;
                // At the cap the level is pinned and the bar is shown full, and any surplus exp is
                // ignored.
                if (lv >= currentSelectPet.NestPetItemUpgradeData.MaxLevel)
                {
                    lv = currentSelectPet.NestPetItemUpgradeData.MaxLevel;
                    PreviewExp = expMax;
                    break;
                }
                else
                {
                    // Exact fills stop here with an empty bar. Otherwise the loop would run again
                    // with zero exp and reach the same result through the else branch.
                    if (exp == 0)
                    {
                        PreviewExp = 0;
                        break;
                    }
                }
            }
            else
            {
                // With no exp provided this is reached on the first pass, leaving TargetLevel at
                // the current level and PreviewExp at the current exp.
                PreviewExp = exp + currentExp;
                break;
            }
        }

        PreviewExpMax = expMax;

        TargetLevel = lv;
        TargetScoreScale = currentSelectPet.NestPetItemUpgradeData.ScoreScaleColumn.GetValue(TargetLevel);
        TargetCoinScale = currentSelectPet.NestPetItemUpgradeData.CoinScaleColumn.GetValue(TargetLevel);

        // The skill's next values depend on TargetLevel only in Preview state, so they are
        // re-notified only then.
        if (IsPreviewState)
        {
            NotifyPropertyChanged("SkillNextValue");
            NotifyPropertyChanged("SkillNextPara");
        }

        NotifyPropertyChanged("IsPreviewState");
        NotifyPropertyChanged("ExpFillAmount");
        NotifyPropertyChanged("ExpDesc");
        NotifyPropertyChanged("UpgradeCostDesc");
        NotifyPropertyChanged("LevelDesc");
    }

    /// <summary>
    /// Each count reset would otherwise trigger a recompute. One UpdatePreviewData call at the end
    /// returns the state to Normal for the current pet, which must therefore be non-null.
    /// </summary>
    private void ClearPreviewData()
    {
        isClearingPreviewData = true;

        foreach (var petFoodModel in PetFoodList)
        {
            petFoodModel.CurrentSelectCount = 0;
        }

        UpdatePreviewData();

        isClearingPreviewData = false;
    }

    #endregion private method

    #region Command callBack

    /// <summary>
    /// Auto-select is unavailable with no selection, for a locked pet, or at max level, which
    /// includes unowned pets.
    /// </summary>
    private bool CheckCanAutoSelect()
    {
        if (CurrentSelectPet == null)
            return false;

        return !IsLock && !IsMaxLevel;
    }

    private void ClickAutoSelectAction()
    {
        PlayConfirmAudio();
        // Exp still needed to reach max level, taken from the total-exp fields rather than the
        // per-level bars.
        int needMoreExp = currentSelectPet.NestPetItemUpgradeData.MaxExp - currentSelectPet.NestPetItemMsg.TotalExp;

        int hadexp = 0;
        int needexp = needMoreExp;
        isClearingPreviewData = true;

        int fragmentCount = 0;
        string firendlyFragmentID = string.Empty;

        foreach (var petFood in PetFoodList)
        {
            int expPerfood = petFood.ExpData.Exp;
            // Integer division means a food never overshoots what is needed. For example, needing
            // 250 with foods worth 100, 50 and 10, owning 1, 5 and 10, picks 1, then 3, then 0,
            // for exactly 250.
            int selectcount = needexp / expPerfood;

            // Remembers the first food the player has none of, used below to suggest where to
            // collect fragments.
            if(petFood.Count == 0 && string.IsNullOrEmpty(firendlyFragmentID))
            {
                firendlyFragmentID = petFood.ItemID;
            }

            fragmentCount += petFood.Count;

            selectcount = Mathf.Min(petFood.Count, selectcount);
            petFood.CurrentSelectCount = selectcount;

            hadexp += selectcount * expPerfood;
            needexp -= selectcount * expPerfood;
        }

        // When no food is owned at all, every count is zero and the collect-fragment box opens
        // instead of a preview.
        if(fragmentCount <= 0)
        {
            isClearingPreviewData = false;
            InstanceManager.Instance.collectFragment.OpenCollectFragmentMessageBox(firendlyFragmentID);
            return;
        }

        // The preview is recomputed once, and only when some exp was actually selected.
        if (hadexp != 0)
        {
            UpdatePreviewData();
        }

        isClearingPreviewData = false;
    }

    /// <summary>
    /// Sends a select request only for an owned pet that is not already equipped. The result
    /// arrives through clientService_ReplySelectPetEvent, so merely selecting an owned pet also
    /// equips it.
    /// </summary>
    private void ClickEquipButtonAction()
    {
        if (currentSelectPet == null)
        {
            Debug.LogError("SelectedPetItem is null");
            return;
        }
        if (!currentSelectPet.IsOwnItem)
        {
            return;
        }

        if (currentEquipPet == currentSelectPet)
        {
            return;
        }

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ServerService.SelectPet(currentSelectPet.NestPetItemMsg.ItemID);
        }
    }

    private void ClickStarUpButtonAction()
    {
        if (currentSelectPet == null)
        {
            Debug.LogError("SelectedPetItem is null");
            return;
        }

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ServerService.UpgradeItemStarLevel(currentSelectPet.NestPetItemData.ItemType, currentSelectPet.NestPetItemMsg.ItemID);
        }
    }

    private void ClickUnEquipButtonAction()
    {
        if (currentSelectPet == null)
        {
            Debug.LogError("SelectedPetItem is null");
            return;
        }

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ServerService.SelectPet(currentSelectPet.NestPetItemData.ItemID);
        }
    }

    private void ClickUpgradeButtonAction()
    {
        if (currentSelectPet == null)
        {
            Debug.LogError("SelectedPetItem is null");
            return;
        }

        // The first press in Normal state only fills the food selection. A press while the Preview
        // is shown sends the request.
        if (commandState == CommandState.Normal)
        {
            ClickAutoSelectAction();
            return;
        }

        if (ClientService.Instance != null)
        {
            PetFoodMessage petFoodMessage = new PetFoodMessage();

            // Only foods with a non-zero count are sent. The reply is handled by
            // clientService_ReplyUpgradePetLevelEvent.
            foreach (var petFoodModel in PetFoodList)
            {
                if (petFoodModel.CurrentSelectCount == 0)
                {
                    continue;
                }
                PetFoodData petFood = new PetFoodData();
                petFood.ItemID = petFoodModel.ItemID;
                petFood.Amount = petFoodModel.CurrentSelectCount;
                petFoodMessage.FoodDataList.Add(petFood);
            }
            ClientService.Instance.ServerService.UpgradePetLevel(currentSelectPet.NestPetItemMsg.ItemID, petFoodMessage);
        }
    }

    private void ClickUpStarAction()
    {
        if (currentSelectPet == null)
        {
            Debug.LogError("SelectedPetItem is null");
            return;
        }

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ServerService.UpgradeItemStarLevel(currentSelectPet.NestPetItemData.ItemType, currentSelectPet.NestPetItemMsg.ItemID);
        }
    }

    /// <summary>
    /// Plays the upgrade sound, shows the effect if the effect manager exists, and signals the
    /// level-change binding.
    /// </summary>
    private void UpgradeSuccess()
    {
        PlayUpgradeAudio();
        if (MainMenuEffectManager.GetInstance())
        {
            MainMenuEffectManager.GetInstance().SetEffectActive("PetStarUp", true);
        }

        LevelChangeEvent.Invoke(true);
    }

    private void UpStarSuccess()
    {
        PlayUpgradeAudio();
        if (MainMenuEffectManager.GetInstance())
        {
            MainMenuEffectManager.GetInstance().SetEffectActive("RoleLevelUp", true);
        }

        LevelChangeEvent.Invoke(true);
    }

    /// <summary>
    /// Requests a fragment exchange for this pet. The outcome is handled in
    /// OnReplyExchangeItemEvent.
    /// </summary>
    private void BuyPetAction()
    {
        PlayConfirmAudio();
        if (currentSelectPet == null)
        {
            Debug.LogError("SelectedPetItem is null");
            return;
        }

        if (ClientService.Instance != null)
        {
            PetItemData itemData = currentSelectPet.NestPetItemData;

            ClientService.Instance.ServerService.ExchangeItem(itemData.ItemType, itemData.ItemID);
        }
    }

    #endregion Command callBack

    #region Model Data Handlers

    /// <summary>
    /// Ignores null and reselection of the same pet. The new pet must be assigned before
    /// ClearPreviewData, because the preview recompute reads its level and exp. The steps then
    /// refresh bindings, clear the new flag on the server, load the 3D model, update the command
    /// state and request equipping.
    /// </summary>
    private void SelectedPetItem(PetItemModel petItem)
    {
        if (petItem == null || petItem == currentSelectPet)
        {
            return;
        }

        if (currentSelectPet != null)
        {
            currentSelectPet.IsSelect = false;
        }

        currentSelectPet = petItem;
        currentSelectPet.IsSelect = true;

        ClearPreviewData();
        UpdatePetFoodState();
        NotifyAllPropertiesChanged();
        if (currentSelectPet.IsNew)
        {
            ClientService.Instance.ServerService.RemoveItemNewFlag(currentSelectPet.ModelItemType, currentSelectPet.NestPetItemData.ItemID);
        }

        LoadPetModel(currentSelectPet.AssetName);

        UpdateSelectCommandState();

        ClickEquipButtonAction();

        // No confirm sound plays during EnterMenu's own initial selection.
        if (!canPlaySelectAudio)
            return;

        PlayConfirmAudio();
    }

    /// <summary>
    /// Gives every pet a SelectCommand routed to SelectedPetItem, with the closure bound to its own
    /// item, and publishes the bag's list as PetItemList.
    /// </summary>
    private void LoadData()
    {
        BagManager bagManager = BagManager.Instance;

        foreach (PetItemModel petItem in bagManager.PetItemList)
        {
            petItem.IsSelect = false;

            PetItemModel currentItem = petItem;
            petItem.SelectCommand = new RelayCommand(() => { SelectedPetItem(currentItem); });
        }


        PetItemList = bagManager.PetItemList;
    }

    /// <summary>
    /// Not owned maps to Buy, owned at the cap maps to MaxLevel, and every other owned pet maps to
    /// Upgrade.
    /// </summary>
    private void UpdateSelectCommandState()
    {
        if (!currentSelectPet.IsOwnItem)
            SelectCommandState = RoleViewModel.SelectCommandState.Buy;
        else if (currentSelectPet.IsMaxLevel)
            SelectCommandState = RoleViewModel.SelectCommandState.MaxLevel;
        else
            SelectCommandState = RoleViewModel.SelectCommandState.Upgrade;
    }

    #endregion Model Data Handlers

    #region State Events Handlers
    /// <summary>
    /// Switches the scene, model groups and cameras to the pet view. It then selects the equipped
    /// pet, or else the first owned pet, or else the first pet in the full list, which requires
    /// that list to be non-empty. The SelectCommand already runs SelectedPetItem, so the
    /// assignments that follow repeat its result. Reply handlers are registered and audio is
    /// enabled only after the selection.
    /// </summary>
    private void EnterMenu()
    {
        var gameMainMenuModelManager = GameMainMenuModelManager.GetInstance();
        gameMainMenuModelManager.ActiveModelGroup("CharacterModel", false);
        gameMainMenuModelManager.ActiveModelGroup("MechaModel", false);
        gameMainMenuModelManager.ActiveModelGroup("PetModel", true);

        gameMainMenuModelManager.ActiveModelGroup("MainMenuScene", false);
        gameMainMenuModelManager.ActiveModelGroup("RoleScene", true);
        gameMainMenuModelManager.ActiveModelGroup("MechaScene", false);


        var mainMenuCameraGroupManager = MainMenuCameraGroupManager.GetInstance();
        mainMenuCameraGroupManager.SetCameraGroupActive("CharacterPanel", true);
        mainMenuCameraGroupManager.SetCameraGroupActive("MainMenuCharacter", false);
        mainMenuCameraGroupManager.SetCameraGroupActive("MechaPanel", false);
        
        BagManager bagManager = BagManager.Instance;
        if (bagManager.CurrentPetItem != null)
        {
            bagManager.CurrentPetItem.SelectCommand.Execute();

            currentEquipPet = bagManager.CurrentPetItem;
            currentSelectPet = currentEquipPet;
        }
        else if(bagManager.OwnedPetItemList.Count > 0)
        {
            bagManager.OwnedPetItemList[0].SelectCommand.Execute();
            currentSelectPet = bagManager.OwnedPetItemList[0];
        }
        else
        {
            bagManager.PetItemList[0].SelectCommand.Execute();
            currentSelectPet = bagManager.PetItemList[0];
        }
        CurrentSelectPet.IsSelect = true;

        UpdateSelectCommandState();
        UpdatePetFoodState();

        CharacterCustomManager.GetInstance().SetModelActive(false);

        GameMainMenuModelManager.GetInstance().ActiveModelItem("PetModel", true);
        RegisterClientService();

        canPlaySelectAudio = true;
    }

    /// <summary>
    /// Undoes EnterMenu. The preview is cleared before currentSelectPet is nulled because that
    /// recompute reads the pet. Afterwards the getters that dereference it cannot be evaluated
    /// until EnterMenu selects again.
    /// </summary>
    private void ExitMenu()
    {

        PlayExitAudio();
        GameMainMenuModelManager.GetInstance().ActiveModelItem("PetModel", false);
        GameMainMenuModelManager.GetInstance().UnloadModel("PetModel");
        CharacterCustomManager.GetInstance().SetModelActive(true);
        UnregisterClientService();

        ClearPreviewData();

        CurrentSelectPet.IsSelect = false;
        currentEquipPet = null;
        currentSelectPet = null;

        canPlaySelectAudio = false;
    }

    private void BackPanel()
    {
        PlayExitAudio();
        ScreenManager.Instance.ExitCurrentMenu();
    }
    #endregion

    /// <summary>
    /// While attached, the view sorts with SortItem and is kept for RefreshView. Detaching removes
    /// the sort and drops the reference.
    /// </summary>
    private void OnCollectionView(ICollectionView collectionView, bool flag)
    {
        if (flag)
        {
            collectionView.Sort = SortItem;
            this.collectionView = collectionView;
        }
        else
        {
            collectionView.Sort = null;
            this.collectionView = null;
        }
    }


    /// <summary>
    /// Ordering is delegated entirely to PetItemModel.CompareTo.
    /// </summary>
    private int SortItem(object lhs, object rhs)
    {
        PetItemModel itemLhs = lhs as PetItemModel;
        PetItemModel itemRhs = rhs as PetItemModel;

        int result = itemLhs.CompareTo(itemRhs);
        return result;
    }

    /// <summary>
    /// Does nothing while no view is attached.
    /// </summary>
    private void RefreshView()
    {
        if(collectionView != null)
        {
            collectionView.Refresh();
        }
    }

    /// <summary>
    /// Each audio helper plays nothing when no GameAudioManager instance exists.
    /// </summary>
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

    private void PlayUpgradeAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlayeInterruptSingleAudio(AudioName.Upgrade);
        }
    }

    /// <summary>
    /// Normal means no food is selected. Preview means the selected food gives more than zero exp
    /// and getters show simulated results.
    /// </summary>
    public enum CommandState
    {
        Normal,
        Preview
    }

    /// <summary>
    /// Blocks further food selection once the preview already reaches MaxLevel, or when the pet is
    /// at max level or not owned.
    /// </summary>
    public bool CheckCanSelect()
    {
        if (IsPreviewState && TargetLevel == MaxLevel)
        {
            return false;
        }

        return !IsMaxLevel;
    }

    /// <summary>
    /// True only when a pet is selected and owned.
    /// </summary>
    public bool CheckIsOwn()
    {
        return (currentSelectPet != null && currentSelectPet.IsOwnItem);
    }
}
