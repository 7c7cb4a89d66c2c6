/*
 * Drives the mecha selection screen: it copies the bag's mecha list into a bindable list and
 * tracks the mecha being shown (selectItem) apart from the one last sent to the server as equipped
 * (equipItem). It exposes the shown mecha's stats, costs and unlock state as read-only properties.
 * Start wires the list, commands, fragment-count listeners and binding source, and OnDestroy
 * undoes each of these. EnterPanel and ExitPanel run when the "WeaponPanel" screen state is
 * entered or left; they pick or clear the selection and add or remove the server reply handlers.
 * Clicks and successful replies update the selection or command state and then call
 * NotifyAllPropertiesChanged so bound views reread every property.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MechaViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Key under which Start registers this object with BindUtility.
    /// </summary>
    private const string bindName = "MechaViewModel";

    /// <summary>
    /// BagManager.Instance, cached in Start; the fragment-count methods read through it.
    /// </summary>
    private BagManager bgm;
    /// <summary>
    /// Holds a copy of the bag's mecha entries (the same item objects), made in Start and handed to
    /// CollectionViewSource for sorting.
    /// </summary>
    private ObservableList<MechaItemModel> mechaItemList;
    /// <summary>
    /// The mecha shown on screen; most info properties read through it, so they expect a selection
    /// while the panel is open.
    /// </summary>
    private MechaItemModel selectItem;
    /// <summary>
    /// The mecha last equipped or last asked of the server; ClickEquipAction compares against it to
    /// avoid repeat requests, and it is null between ExitPanel and the next EnterPanel.
    /// </summary>
    private MechaItemModel equipItem;

    /// <summary>
    /// Amount passed to RotateCurrentMecha per rotate click, positive for left and negated for
    /// right.
    /// </summary>
    public float rotateStep = 10.0f;

    /// <summary>
    /// Which action the bound button offers: Buy for locked, MaxLevel for fully upgraded, Upgrade
    /// otherwise.
    /// </summary>
    private RoleViewModel.SelectCommandState commandState;

    /// <summary>
    /// Pulse counters: the command handlers set these to 1 and straight back to 0.
    /// </summary>
    private int upgradeButton;
    /// <summary>
    /// Rune-unlock state captured before an upgrade request, so the upgrade reply can detect a
    /// false-to-true change.
    /// </summary>
    private bool previousRunesState;

    private int exitButton;
    /// <summary>
    /// Invoked with true after a successful level upgrade reply.
    /// </summary>
    private BooleanEvent upgradeFxEvent = new BooleanEvent();

    public MechaViewModel()
    {

    }
    public int ExitButton
    {
        get
        {
            return exitButton;
        }
        set
        {
            SetProperty(ref exitButton, value, "ExitButton");
        }
    }
    public int UpgradeButton
    {
        get
        {
            return upgradeButton;
        }
        set
        {
            SetProperty(ref upgradeButton, value, "UpgradeButton");
        }
    }
    public BooleanEvent UpgradeFxEvent
    {
        get
        {
            return upgradeFxEvent;
        }
        set
        {
            SetProperty(ref upgradeFxEvent, value, "UpgradeFxEvent");
        }
    }

    #region Commands

    public ICommand BackCommand { get; private set; }
    public ICommand OpenRunesCommand { get; private set; }
    public ICommand EquipCommand { get; private set; }
    public ICommand UpgradeCommand { get; private set; }
    public ICommand BuyCommand { get; private set; }
    public ICommand SkillPreviewCommand { get; private set; }
    public ICommand AttackPreviewCommand { get; private set; }
    public ICommand FeverMechaCommand { get; private set; }
    public ICommand LeftRotateModelCommand { get; private set; }
    public ICommand RightRotateModelCommand { get; private set; }

    #endregion

    #region Mecha出战列表

    public ObservableList<MechaItemModel> MechaItemList
    {
        get
        {
            return mechaItemList;
        }
        set
        {
            SetProperty(ref mechaItemList, value);
        }
    }

    /// <summary>
    /// Read-only: selection changes only through ClickMechaItem, EnterPanel, SelectCurrentMecha and
    /// ExitPanel.
    /// </summary>
    public MechaItemModel SelectItem
    {
        get
        {
            return selectItem;
        }
    }

    public RoleViewModel.SelectCommandState CommandState
    {
        get
        {
            return commandState;
        }
        set
        {
            SetProperty(ref commandState, value);
        }
    }

    #endregion

    #region Mecha信息

    public string MechaName
    {
        get
        {
            return selectItem.MechaName;
        }
    }

    /// <summary>
    /// True when the shown mecha is not owned; unlike IsOwnForeverMecha this has no null check.
    /// </summary>
    public bool IsForeverMechaLocked
    {
        get
        {
            return !selectItem.IsOwnItem;
        }
    }

    /// <summary>
    /// Maps the mecha's CharacterID string to one bundle flag and tests that bit in the payment
    /// state. For example, a RedDragon mecha returns true only if PackageFlag contains
    /// RayGuManMechaBundle. Any other CharacterID, or no selection, gives false. The same pairing
    /// of character and flag appears in ForeverMecha and must be kept in step with it.
    /// </summary>
    public bool IsOwnForeverMecha
    {
        get
        {
            if (selectItem == null)
            {
                return false;
            }

            PlayerMessage msg = PlayerCharacter.Instance.PlayerMsg;

            MechaItemModel mecha = selectItem;
            PackageCategoryFlag flags = msg.PaymentState.PackageFlag;
            if (mecha.NestMechaItemData.CharacterID == CharacterEnum.RedDragon.ToString())
            {
                return (flags & PackageCategoryFlag.RayGuManMechaBundle) != 0;
            }
            else if (mecha.NestMechaItemData.CharacterID == CharacterEnum.GoldDragon.ToString())
            {
                return (flags & PackageCategoryFlag.KaweiliMechaBundle) != 0;
            }
            else if (mecha.NestMechaItemData.CharacterID == CharacterEnum.EarthDragon.ToString())
            {
                return (flags & PackageCategoryFlag.GiardaMechaBundle) != 0;
            }
            else if (mecha.NestMechaItemData.CharacterID == CharacterEnum.LightDragon.ToString())
            {
                return (flags & PackageCategoryFlag.SorieMechaBundle) != 0;
            }
            else if (mecha.NestMechaItemData.CharacterID == CharacterEnum.WaterDragon.ToString())
            {
                return (flags & PackageCategoryFlag.CabenetMechaBundle) != 0;
            }
            else if (mecha.NestMechaItemData.CharacterID == CharacterEnum.WoodDragon.ToString())
            {
                return (flags & PackageCategoryFlag.SammyMechaBundle) != 0;
            }
            return false;
        }
    }

    public string GradeImageName
    {
        get
        {
            return selectItem.GradeImageName;
        }
    }

    public string ActiveSkillIcon
    {
        get
        {
            return selectItem.ActiveSkillIconName;
        }
    }

    public string ActiveSkillName
    {
        get
        {
            return selectItem.ActiveSkillName;
        }
    }

    public string ActiveSkillDesc
    {
        get
        {
            return selectItem.ActiveSkillBasieDesc;
        }
    }

    /// <summary>
    /// Unowned mechas show the skill's MaxCoolDownTime, and IsCoolDownTimeMax reports true for
    /// them.
    /// </summary>
    public float CurrentSkillCoolDown
    {
        get
        {
            return selectItem.IsOwnItem ? selectItem.ActiveSkillCoolDown : selectItem.ActiveSkill.MaxCoolDownTime;
        }
    }

    public float NextSkillCoolDown
    {
        get
        {
            return selectItem.NextSkillCoolDown;
        }
    }

    public bool IsCoolDownTimeMax
    {
        get
        {
            return selectItem.IsOwnItem ? selectItem.IsCoolDownTimeMax : true;
        }
    }

    public int MechaMaxLevel
    {
        get
        {                                     
            return selectItem.MaxLevel;
        }
    }

    /// <summary>
    /// Level, FightingCapacity, Attack and Defense show the owned values, or the maximum values
    /// when the mecha is not owned.
    /// </summary>
    public int Level
    {
        get
        {
            return selectItem.IsOwnItem ? selectItem.Level : selectItem.MaxLevel;
        }
    }

    public int FightingCapacity
    {
        get
        {
            return selectItem.IsOwnItem ? selectItem.FightingCapacity : selectItem.NestMechaUpgradeItemData.MaxFightingCapacity;
        }
    }

    public float MaxAttack
    {
        get
        {
            return selectItem.MaxAttack;
        }
    }

    public float Attack
    {
        get
        {
            return selectItem.IsOwnItem ? selectItem.Attack : selectItem.MaxAttack;
        }
    }

    /// <summary>
    /// These three getters look the character up by the mecha's CharacterID in the bag's character
    /// dictionary and read from that character model.
    /// </summary>
    public string AttackIconName
    {
        get
        {
            CharacterItemModel character = BagManager.Instance.CharacterItemDic[selectItem.NestMechaItemData.CharacterID];
            return character.AttackIconName;
        }
    }

    public string AttackName
    {
        get
        {
            CharacterItemModel character = BagManager.Instance.CharacterItemDic[selectItem.NestMechaItemData.CharacterID];
            return character.AttackName;
        }
    }

    public string AttackDesc
    {
        get
        {
            CharacterItemModel character = BagManager.Instance.CharacterItemDic[selectItem.NestMechaItemData.CharacterID];
            return character.AttackDesc;
        }
    }
    #endregion

    #region 购买

    /// <summary>
    /// Prefixes the cost number to the fixed suffix, e.g. cost 500 gives "500解锁".
    /// </summary>
    public string BuyCharacterCost
    {
        get
        {
            return string.Format("{0}解锁", selectItem.BuyCharacterCost);
        }
    }

    public string BuyCharacterCurrencyIcon
    {
        get
        {
            return selectItem.BuyCharacterCurrencyIcon;
        }
    }

    #endregion

    #region 升级

    public string UpgradeCostIconName
    {
        get
        {
            return selectItem.UpgradeCostIconName;
        }
    }

    public string UpgradeCost
    {
        get
        {
            int price = selectItem.UpgradeCostPrice;
            // Same pattern as BuyCharacterCost: a price of 120 gives "120升级".
            return string.Format("{0}升级", price);
        }
    }

    public bool IsLevelMax
    {
        get
        {
            return selectItem.IsMaxLevel;
        }
    }

    /// <summary>
    /// Unowned mechas always report the max flags as true.
    /// </summary>
    public bool IsAttackMax
    {
        get
        {
            return selectItem.IsOwnItem ? selectItem.IsAttackMax : true;
        }
    }

    public string LevelInfo
    {
        get
        {
            // Uses the Level property, not the raw level, so an unowned mecha with MaxLevel 30
            // shows "30/30".
            return string.Format("{0}/{1}", Level, MechaMaxLevel);           
        }
    }

    public float NextAttack
    {
        get
        {                                   
            return selectItem.NextAttack;
        }
    }

    public int MaxDefense
    {
        get
        {
            return selectItem.MaxDefense;
        }
    }

    public float Defense
    {
        get
        {
            return selectItem.IsOwnItem ? selectItem.Defense : selectItem.MaxDefense;
        }
    }

    public float NextDefense
    {
        get
        {
            return selectItem.NextDefense;
        }
    }

    public bool IsDefenseMax
    {
        get
        {
            return selectItem.IsOwnItem ? selectItem.IsDefenseMax : true;
        }
    }

    /// <summary>
    /// Clamps into 0..MaxStarLevel: with MaxStarLevel 5, a StarLevel of 7 gives 5 and -1 gives 0.
    /// </summary>
    public int StarLevelIndex
    {
        get
        {          
            return Mathf.Clamp(selectItem.StarLevel, 0, selectItem.MaxStarLevel);
        }
    }

    public string MechaStateDesc
    {
        get
        {
            return selectItem.AttackSkillName;
        }
    }

    #endregion

    #region 机甲解锁配件

    public bool IsMechaRunesUnlocked
    {
        get
        {
            return selectItem.IsRunesUnlocked;
        }
    }

    public string UnlockDescription
    {
        get
        {
            int level = selectItem.UnlockRunesLevel;
            // The unlock level fills the first line and the word sits on the second, e.g. level 10
            // gives "机甲10级" then "解锁".
            return string.Format("机甲{0}级\n解锁", level);
        }
    }

    /// <summary>
    /// Mirrors the selected mecha's rune red point; it is updated on selection changes and in
    /// OnFragmentCountChange.
    /// </summary>
    private bool showRuneRedPoint;

    public bool ShowRuneRedPoint
    {
        get
        {
            return showRuneRedPoint;
        }
        set
        {
            SetProperty(ref showRuneRedPoint, value);
        }
    }

    #endregion

    /// <summary>
    /// The order matters here: the list must be filled before RegisterFragmentCountChangeEvent
    /// iterates it. selectItem is still null during that registration, so its initial callbacks
    /// never set ShowRuneRedPoint; EnterPanel and ClickMechaItem copy it later. SelectCurrentMecha
    /// runs before the binding source and screen-state hooks are added.
    /// </summary>
    private void Start()
    {
        bgm = BagManager.Instance;

        MechaItemList = new ObservableList<MechaItemModel>();

        MechaItemList.AddRange(bgm.MechaItemList);

        // Removed again in OnDestroy; ownership of the bundle is the only property that depends on
        // payment state.
        PlayerCharacter.Instance.PlayerMsg.PaymentState.PropertyChanged += PaymentStatePropertyChange;

        LoadData();

        RegisterCommand();

        RegisterFragmentCountChangeEvent();
        SelectCurrentMecha();

        BindUtility.AddSource(this, bindName);
        ScreenStates.RegisterStateEvent("WeaponPanel", EnterPanel, ExitPanel);
        CollectionViewSource.Instance.AddCallback(mechaItemList, OnCollectionView);

    }

    /// <summary>
    /// Only a PackageFlag change is relevant; other payment-state properties are ignored.
    /// </summary>
    private void PaymentStatePropertyChange(object arg1, string arg2)
    {
        if (arg2 == "PackageFlag")
        {
            NotifyPropertyChanged("IsOwnForeverMecha");
        }
    }

    /// <summary>
    /// Reverses each registration made in Start.
    /// </summary>
    private void OnDestroy()
    {
        UnRegisterFragmentCountChangeEvent();
        CollectionViewSource.Instance.RemoveCallback(mechaItemList, OnCollectionView);
        PlayerCharacter.Instance.PlayerMsg.PaymentState.PropertyChanged -= PaymentStatePropertyChange;
        BindUtility.RemoveSource(this);
        ScreenStates.UnregisterStateEvent("WeaponPanel", EnterPanel, ExitPanel);
    }

    /// <summary>
    /// Equip, Upgrade and Buy lambdas read selectItem when executed, not when created, so they act
    /// on whatever is shown at click time.
    /// </summary>
    private void RegisterCommand()
    {
        BackCommand = new RelayCommand(BackPanel);
        OpenRunesCommand = new RelayCommand(OpenRunesPanel);
        EquipCommand = new RelayCommand(() => ClickEquipAction(selectItem));
        UpgradeCommand = new RelayCommand(() => UpgradeMechaAction(selectItem));
        BuyCommand = new RelayCommand(() => BuyCharacterAction(selectItem));
        SkillPreviewCommand = new RelayCommand(PreviewSkill);
        AttackPreviewCommand = new RelayCommand(PreviewAttack);
        FeverMechaCommand = new RelayCommand(ForeverMecha);
        LeftRotateModelCommand = new RelayCommand(RotateMechaModelLeft);
        RightRotateModelCommand = new RelayCommand(RotateMechaModeRight);
    }

    /// <summary>
    /// Switches the scene to the mecha view, then chooses the selection. If the bag has a current
    /// mecha, it becomes both the shown and the equipped item. Otherwise an existing selection is
    /// kept, or SelectCurrentMecha falls back to the first list entry while equipItem stays unset,
    /// so ClickEquipAction sends nothing until one is set. CommandState here is chosen from
    /// IsMaxLevel alone.
    /// </summary>
    private void EnterPanel()
    {
        GameMainMenuModelManager.GetInstance().ActiveModelGroup("CharacterModel", true);
        GameMainMenuModelManager.GetInstance().ActiveModelGroup("MechaModel", false);
        GameMainMenuModelManager.GetInstance().ActiveModelGroup("PetModel", false);
        GameMainMenuModelManager.GetInstance().ActiveModelGroup("MainMenuScene", false);
        GameMainMenuModelManager.GetInstance().ActiveModelGroup("MechaScene", true);
        GameMainMenuModelManager.GetInstance().ActiveModelGroup("RoleScene", false);
        GameMainMenuModelManager.GetInstance().ActiveModelGroup("MechaShadow", false);
        MainMenuCameraGroupManager.GetInstance().SetCameraGroupActive("CharacterPanel", false);
        MainMenuCameraGroupManager.GetInstance().SetCameraGroupActive("MainMenuCharacter", false);
        MainMenuCameraGroupManager.GetInstance().SetCameraGroupActive("MechaPanel", true);
        if (bgm.CurrentMechaItem != null)
        {
            selectItem = bgm.CurrentMechaItem;
            equipItem = bgm.CurrentMechaItem;
            selectItem.IsSelect = true;
            ShowRuneRedPoint = selectItem.ShowRedPoint;
        }
        else if (selectItem == null)
        {
            SelectCurrentMecha();
        }

        CommandState = selectItem.IsMaxLevel ? RoleViewModel.SelectCommandState.MaxLevel : RoleViewModel.SelectCommandState.Upgrade;

        CharacterCustomManager.GetInstance().canChoseRole = true;

        ClientService service = ClientService.Instance;

        // These subscriptions are removed in ExitPanel; each EnterPanel without a matching
        // ExitPanel adds another copy of each handler.
        service.ReplyBuyItemEvent += clientService_ReplyBuyItemEvent;

        RegisterClientService();

        NotifyAllPropertiesChanged();
    }

    /// <summary>
    /// Clears both selection fields, so the next EnterPanel picks again from the bag's current
    /// mecha. This assumes a selection exists when it runs.
    /// </summary>
    private void ExitPanel()
    {
        GameMainMenuModelManager.GetInstance().ActiveModelGroup("MechaShadow", false);

        CharacterCustomManager.GetInstance().canChoseRole = false;
        CharacterCustomManager.GetInstance().RestCurrentMechaRotation();

        if (WeaponController.Instance != null)
        {
            WeaponController.Instance.OnExitPanel();
        }

        ClientService service = ClientService.Instance;

        service.ReplyBuyItemEvent -= clientService_ReplyBuyItemEvent;

        UnRegisterClientService();

        selectItem.IsSelect = false;
        selectItem = null;
        equipItem = null;
    }

    /// <summary>
    /// Clears every item's selected flag and gives each one a SelectCommand whose lambda captures
    /// that item's own variable.
    /// </summary>
    private void LoadData()
    {
        foreach (var item in bgm.MechaItemList)
        {
            item.IsSelect = false;
            var currentItem = item;
            currentItem.SelectCommand = new RelayCommand(() => ClickMechaItem(currentItem));
        }
    }

    /// <summary>
    /// Clicking the already shown mecha does nothing. Otherwise the old item is deselected, the new
    /// one is selected, all properties are notified, and the server is told to clear its new flag.
    /// The command state is set with the same Lock, MaxLevel, Upgrade order used in the reply
    /// handlers. The mecha is then equipped, which only happens if it is unlocked, and the
    /// displayed model is swapped.
    /// </summary>
    private void ClickMechaItem(MechaItemModel item)
    {
        if (item == selectItem)
        {
            return;
        }

        if (selectItem != null)
        {
            selectItem.IsSelect = false;
        }
        selectItem = item;
        selectItem.IsSelect = true;

        PlayConfirmAudio();

        UpdateProperty();

        if (selectItem.IsNew)
        {
            ClientService.Instance.ServerService.RemoveItemNewFlag(selectItem.ItemType, selectItem.NestMechaItemData.ItemID);
        }

        if (selectItem.IsLock)
        {
            CommandState = RoleViewModel.SelectCommandState.Buy;
        }
        else if (selectItem.IsMaxLevel)
        {
            CommandState = RoleViewModel.SelectCommandState.MaxLevel;
        }
        else
        {
            CommandState = RoleViewModel.SelectCommandState.Upgrade;
        }
        // Runs after CommandState so a locked mecha shows Buy but is not sent to the server.
        ClickEquipAction(selectItem);
        CharacterCustomManager.GetInstance().ChangeMechaAvater(selectItem.AssetName);

        ShowRuneRedPoint = selectItem.ShowRedPoint;
    }

    /// <summary>
    /// Sends a select request only for an unlocked mecha that differs from equipItem, and only once
    /// equipItem and selectItem are set. equipItem is updated before any reply arrives, so a
    /// repeated click is skipped even while the request is pending.
    /// </summary>
    private void ClickEquipAction(MechaItemModel item)
    {
        if (item.IsLock || equipItem == null || selectItem == null)
        {
            return;
        }

        if (equipItem == item)
        {
            return;
        }

        equipItem = item;
        ClientService.Instance.ServerService.SelectCharacter(item.CharacterID);
    }

    /// <summary>
    /// Nothing happens when WeaponController is absent. The pulse on UpgradeButton goes 0, then 1,
    /// then 0 again, so every click changes the value and then leaves it at 0. The item argument is
    /// not read; the upgrade is requested through WeaponController.
    /// </summary>
    private void UpgradeMechaAction(MechaItemModel item)
    {
        if (WeaponController.Instance != null)
        {
            // Captured before the request so the success reply can compare it with the rune state
            // after the upgrade.
            previousRunesState = IsMechaRunesUnlocked;
            UpgradeButton++;
            UpgradeButton = 0;
            WeaponController.Instance.UpGradeOne();
        }
    }

    private void BuyCharacterAction(MechaItemModel item)
    {
        // Looks the purchase data up by the mecha's CharacterID; the result arrives through
        // clientService_ReplyBuyItemEvent while the panel is open.
        CharacterItemData itemData = GameDataSet.Instance.GetCharacterItemData(item.CharacterID);
        ClientService.Instance.ServerService.BuyItem(itemData.ItemType, itemData.ItemID, 0);
    }

    private void UpdateProperty()
    {
        NotifyAllPropertiesChanged();
    }

    /// <summary>
    /// Prefers the bag's current mecha and otherwise takes the first list entry, so the list must
    /// not be empty. It sets only selectItem, not equipItem or IsSelect.
    /// </summary>
    private void SelectCurrentMecha()
    {
        BagManager bgm = BagManager.Instance;
        if (bgm.CurrentMechaItem != null)
        {
            selectItem = bgm.CurrentMechaItem;
        }
        else
        {
            selectItem = bgm.MechaItemList[0];
        }
    }

    /// <summary>
    /// Paired with UnRegisterClientService in ExitPanel; the buy reply is subscribed separately in
    /// EnterPanel.
    /// </summary>
    private void RegisterClientService()
    {
        ClientService service = ClientService.Instance;
        if (service != null)
        {
            service.ReplySelectMechaEvent += clientService_ReplySelectMechaEvent;
            service.ReplyUpgradeItemLevelEvent += clientService_ReplyUpgradeItemLevelEvent;
            service.ReplyUpgradeItemStarLevelEvent += clientService_ReplyUpgradeItemStarLevelEvent;
        }
    }

    private void UnRegisterClientService()
    {
        ClientService service = ClientService.Instance;
        if (service != null)
        {
            service.ReplySelectMechaEvent -= clientService_ReplySelectMechaEvent;
            service.ReplyUpgradeItemLevelEvent -= clientService_ReplyUpgradeItemLevelEvent;
            service.ReplyUpgradeItemStarLevelEvent -= clientService_ReplyUpgradeItemStarLevelEvent;
        }
    }

    /// <summary>
    /// Only Success is handled; any other result leaves equipItem as ClickEquipAction set it.
    /// </summary>
    private void clientService_ReplySelectMechaEvent(SelectionResult result)
    {
        switch (result)
        {
            case SelectionResult.Success:
                SelectMecha();
                break;
        }
    }

    /// <summary>
    /// On success, recomputes the command state and notifies all properties, then fires the upgrade
    /// effect event, recalculates fighting power and triggers the model's Upgrade animation. The
    /// rune unlock reward is shown only when runes were locked before the request and are unlocked
    /// now, so it appears once per unlock. Any other result is ignored.
    /// </summary>
    private void clientService_ReplyUpgradeItemLevelEvent(InventoryResult result)
    {
        switch (result)
        {
            case InventoryResult.Success:
                {
                    //回应升级结果                    
                    if (selectItem.IsLock)
                    {
                        CommandState = RoleViewModel.SelectCommandState.Buy;
                    }
                    else if (selectItem.IsMaxLevel)
                    {
                        CommandState = RoleViewModel.SelectCommandState.MaxLevel;
                    }
                    else
                    {
                        CommandState = RoleViewModel.SelectCommandState.Upgrade;
                    }
                    UpdateProperty();
                    UpgradeFxEvent.Invoke(true);
                    BagManager.Instance.UpdateFighting();                    
                    GameMainMenuModelManager.GetInstance().SetModelAnimatorTrigger("MechaModel", "Upgrade");
                    if (previousRunesState == false && IsMechaRunesUnlocked)
                    {
                        InstanceManager.Instance.generalReward.UnlockMechaSkillRunes();
                    }
                    PlayUpgradeAudio();
                }           
                break;
        }
    }

    /// <summary>
    /// A successful star upgrade only refreshes bindings and plays the sound; the command state is
    /// not recomputed.
    /// </summary>
    private void clientService_ReplyUpgradeItemStarLevelEvent(InventoryResult result)
    {
        switch (result)
        {
            case InventoryResult.Success:
                {
                    //回应升星结果                    
                    UpdateProperty();
                    PlayUpgradeAudio();
                }
                break;                
        }        
    }

    /// <summary>
    /// On a successful purchase, the command state is recomputed from the now-bought item, which is
    /// then equipped. The collection view is refreshed so the sort is reapplied, bindings are
    /// notified, and the new character is announced through the reward popup. Failures are ignored.
    /// </summary>
    private void clientService_ReplyBuyItemEvent(InventoryResult result)
    {
        switch (result)
        {
            case InventoryResult.Success:
                {
                    if (selectItem.IsLock)
                    {
                        CommandState = RoleViewModel.SelectCommandState.Buy;
                    }
                    else if (selectItem.IsMaxLevel)
                    {
                        CommandState = RoleViewModel.SelectCommandState.MaxLevel;
                    }
                    else
                    {
                        CommandState = RoleViewModel.SelectCommandState.Upgrade;
                    }
                    ClickEquipAction(selectItem);
                    RefreshView();
                    NotifyAllPropertiesChanged();

                    CharacterItemModel character = BagManager.Instance.CharacterItemDic[selectItem.CharacterID];
                    InstanceManager.Instance.generalReward.ClaimNewCharacter(character);
                }
                break;
        }
    }

    /// <summary>
    /// Called on a confirmed selection; recalculates fighting power and aligns equipItem with the
    /// shown mecha.
    /// </summary>
    private void SelectMecha()
    {
        BagManager.Instance.UpdateFighting();
        equipItem = selectItem;
    }

    /// <summary>
    /// ExitButton is pulsed 0, 1, 0 like UpgradeButton; returning to the main view happens only if
    /// WeaponController exists.
    /// </summary>
    private void BackPanel()
    {
        ExitButton ++;
        ExitButton = 0;

        PlayExitAudio();

        if (WeaponController.Instance != null)
        {
            WeaponController.Instance.BackToMain();
        }
    }

    private void OpenRunesPanel()
    {
        PlayConfirmAudio();
        MessageBoxManager.Instance.Open("MechaRunesMessageBox", new MessageBoxManager.MessageBoxArgs { });
    }

    /// <summary>
    /// Passes the skill effect name as a string along with the shown mecha's star level and asset.
    /// </summary>
    private void PreviewSkill()
    {
        PlayConfirmAudio();
        SkillPreviewController.Instance.PreviewSkill(selectItem.StarLevel, selectItem.AssetName,
                selectItem.ActiveSkill.ActiveSkillEffectName.ToString(), false, true);
    }

    /// <summary>
    /// Owned mechas preview at their own star level and unowned ones at MaxStarLevel, with that
    /// value passed in both star-level arguments.
    /// </summary>
    private void PreviewAttack()
    {
        PlayConfirmAudio();
        if (selectItem.IsOwnItem)
        {
            SkillPreviewController.Instance.PreviewNormalAttack(selectItem.StarLevel, selectItem.AssetName, true, false, selectItem.StarLevel, null);
        }
        else
        {
            SkillPreviewController.Instance.PreviewNormalAttack(selectItem.MaxStarLevel, selectItem.AssetName, true, false, selectItem.MaxStarLevel, null);
        }
    }

    /// <summary>
    /// Opens the bundle offer for the shown mecha's character type, using the same
    /// character-to-flag pairing as IsOwnForeverMecha. Any character type not listed opens nothing.
    /// </summary>
    private void ForeverMecha()
    {
        string characterID = selectItem.CharacterID;
        CharacterItemModel character = BagManager.Instance.CharacterItemDic[characterID];

        switch (character.CharacterType)
        {
            case CharacterEnum.RedDragon:
                {
                    PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.RayGuManMechaBundle);
                }
                break;
            case CharacterEnum.GoldDragon:
                {
                    PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.KaweiliMechaBundle);
                }
                break;
            case CharacterEnum.EarthDragon:
                {
                    PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.GiardaMechaBundle);
                }
                break;
            case CharacterEnum.WoodDragon:
                {
                    PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.SammyMechaBundle);
                }
                break;
            case CharacterEnum.WaterDragon:
                {
                    PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.CabenetMechaBundle);
                }
                break;
            case CharacterEnum.LightDragon:
                {
                    PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.SorieMechaBundle);
                }
                break;
        }
    }

    /// <summary>
    /// Each audio helper checks that the audio manager exists before playing; the upgrade sound
    /// uses the interrupting play call.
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
    /// Left and right differ only in the sign of rotateStep around the local up axis: with the
    /// default of 10, left passes 10 and right passes -10.
    /// </summary>
    private void RotateMechaModelLeft()
    {
        CharacterCustomManager.GetInstance().RotateCurrentMecha(Vector3.up, rotateStep, Space.Self);
    }

    private void RotateMechaModeRight()
    {
        CharacterCustomManager.GetInstance().RotateCurrentMecha(Vector3.up, -rotateStep, Space.Self);
    }

    #region Batch Update

    /// <summary>
    /// Set while CollectionViewSource has a view attached for mechaItemList, and null otherwise.
    /// </summary>
    private ICollectionView collectionView = null;

    /// <summary>
    /// A true flag attaches SortItem and keeps the view for RefreshView; false detaches the sorter
    /// and drops the reference.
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
    /// Orders mechas by comparing their characters' models, so the list follows character order.
    /// Both CharacterIDs must be present in CharacterItemDic.
    /// </summary>
    private int SortItem(object lhs, object rhs)
    {
        MechaItemModel mechaItemModelA = lhs as MechaItemModel;
        MechaItemModel mechaItemModelB = rhs as MechaItemModel;
        CharacterItemModel characterModelA = BagManager.Instance.CharacterItemDic[mechaItemModelA.CharacterID];
        CharacterItemModel characterModelB = BagManager.Instance.CharacterItemDic[mechaItemModelB.CharacterID];
        int result = characterModelA.CompareTo(characterModelB);
        return result;
    }

    /// <summary>
    /// No-op when no view is attached.
    /// </summary>
    private void RefreshView()
    {
        if (collectionView != null)
        {
            collectionView.Refresh();
        }
    }

    #endregion

    /*红点相关*/

    private void RegisterFragmentCountChangeEvent()
    {
        // For each mecha, listens to two kinds of count: its current rune stone (isRune true) and
        // each evolve cost fragment (isRune false). Each listener is called once right away with
        // the current count, so red points are correct before any count changes.
        foreach (var model in mechaItemList)
        {
            string itemID = model.CurrentRunesLevelStoneData.ItemID;
            int count = bgm.GetFragmentItemCount(itemID);
            MechaEvolveCosts evoParam = model.EvolveCostFragments;
            var currentItemModel = model;
            // The lambda captures currentItemModel, so each listener updates its own mecha.
            bgm.AddFragmentEventInvoke(itemID, (int amount) => OnFragmentCountChange(amount, currentItemModel, true));
            OnFragmentCountChange(count, currentItemModel, true);
            foreach (MechaFragment f in evoParam.Costs)
            {
                int c = bgm.GetFragmentItemCount(f.ItemID);
                bgm.AddFragmentEventInvoke(f.ItemID, (int amount) => OnFragmentCountChange(amount, currentItemModel, false));
                OnFragmentCountChange(c, currentItemModel, false);
            }
        }
    }

    /// <summary>
    /// Removes listeners by item ID for the same rune stone and fragment IDs registered in Start.
    /// </summary>
    private void UnRegisterFragmentCountChangeEvent()
    {
        foreach (var model in mechaItemList)
        {
            string itemID = model.CurrentRunesLevelStoneData.ItemID;
            MechaEvolveCosts evoParam = model.EvolveCostFragments;
            bgm.RemoveFragmentEventInvoke(itemID);
            foreach (MechaFragment f in evoParam.Costs)
            {
                bgm.RemoveFragmentEventInvoke(f.ItemID);
            }
        }
    }

    /// <summary>
    /// Rune branch: the red point shows when runes are unlocked, not at max level, and the count
    /// reaches the stone price. For example, a price of 20 shows it at a count of 25 and hides it
    /// at 15. Evolve branch: the count argument is not used; every cost fragment is rechecked, so
    /// one short fragment clears the point. For example, with costs A (price 10, have 12) and B
    /// (price 5, have 3) the tip is false.
    /// </summary>
    private void OnFragmentCountChange(int count, MechaItemModel itemModel, bool isRune)
    {
        if (isRune)
        {
            if (!itemModel.IsRunesLevelMax && itemModel.IsRunesUnlocked && count >= itemModel.CurrentRunesLevelStoneData.Price)
            {
                itemModel.ShowRedPoint = true;
                RedPointUtility.AddItem(BaseNodeType.RuneItem, itemModel);
            }
            else
            {
                itemModel.ShowRedPoint = false;
                RedPointUtility.RemoveItem(BaseNodeType.RuneItem, itemModel);
            }
            // Copies the point to the screen property only for the shown mecha.
            if (itemModel == selectItem)
            {
                ShowRuneRedPoint = itemModel.ShowRedPoint;
            }
        }
        else
        {
            bool tip = true;
            foreach (MechaFragment f in itemModel.EvolveCostFragments.Costs)
            {
                int c = bgm.GetFragmentItemCount(f.ItemID);
                if (c < f.Price)
                {
                    tip = false;
                    break;
                }
            }
            // Without a matching character entry, the evolve red point is left untouched.
            if (bgm.CharacterItemDic.ContainsKey(itemModel.CharacterID))
            {
                CharacterItemModel characterModel = bgm.CharacterItemDic[itemModel.CharacterID];
                // Even with enough fragments, the point also requires evolution to be unlocked for
                // this character and the mecha to be below max star level.
                tip = tip && itemModel.IsEvolveUnlocked(characterModel) && !itemModel.IsMaxStarLevel;
                if (tip)
                {
                    RedPointUtility.AddItem(BaseNodeType.EvolutionItem, itemModel);
                }
                else
                {
                    RedPointUtility.RemoveItem(BaseNodeType.EvolutionItem, itemModel);
                }
                characterModel.ShowRedPoint = tip;
                InstanceManager instance = InstanceManager.Instance;
                // Pushes the result to the role screen only when it is showing this same
                // character.
                if (instance != null && instance.roleViewModel.SelectedItem != null && instance.roleViewModel.SelectedItem == characterModel)
                {
                    instance.roleViewModel.ShowEvolveRedPoint = tip;
                }
            }
        }
    }
}
