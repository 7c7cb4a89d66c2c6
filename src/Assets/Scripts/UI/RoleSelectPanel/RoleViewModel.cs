/*
 * Drives the character-selection panel through data binding. It exposes the selected character's
 * stats, costs and texts as bindable properties, and its buttons as commands that send select, buy
 * and upgrade requests to the server service. Start copies the bag's character list, wires each
 * item's SelectCommand to ClickGrothItem, creates the commands, registers the binding source and
 * hooks EnterPanel and ExitPanel to the "RolePanel" screen state. EnterPanel picks the current
 * character, or the first in the list, and subscribes to buy and upgrade replies; ExitPanel
 * unsubscribes and clears the selection. Server replies update equipItem, CommandState and the
 * list view, and NotifyAllPropertiesChanged then refreshes the bound getters.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>
/// 角色藍圖
/// </summary>
public class RoleViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// 角色按鈕枚舉
    /// </summary>
    public enum SelectCommandState
    {
        /// <summary>
        /// 购买
        /// </summary>
        Buy,

        /// <summary>
        /// 升级
        /// </summary>
        Upgrade,

        /// <summary>
        /// 满级
        /// </summary>
        MaxLevel
    }

    /// <summary>
    /// 绑定名
    /// </summary>
    private const string bindName = "RoleViewModel";

    /// <summary>
    /// 背包管理器
    /// </summary>
    private BagManager bgm;

    /// <summary>
    /// 角色物品列表
    /// </summary>
    private ObservableList<CharacterItemModel> characterItemList;

    /// <summary>
    /// 被選取的物項
    /// </summary>
    private CharacterItemModel selectedItem = null;

    /// <summary>
    /// 穿戴的装备
    /// </summary>
    private CharacterItemModel equipItem = null;

    /// <summary>
    /// 選取的指令狀態
    /// </summary>
    private SelectCommandState commandState;

    /// <summary>
    /// 收藏視圖
    /// </summary>
    private Gravity.DataBinding.ICollectionView collectionView;

    /// <summary>
    /// 升級按鈕特效
    /// </summary>
    private int upgradeButton;

    /// <summary>
    /// 离开按钮特效
    /// </summary>
    private int exitButton;

    /// <summary>
    /// 角色模型每次旋转角度
    /// </summary>
    public float rotateStep = 10f;

    /// <summary>
    /// 上一個進化狀態
    /// </summary>
    private bool previousEvolveState = false;

    /// <summary>
    /// Set to true after a successful upgrade reply so bound views can start the upgrade effect;
    /// the setter replaces the event object itself through SetProperty.
    /// </summary>
    private BooleanEvent upgradeFxEvent = new BooleanEvent();

    /// <summary>
    /// 開啟對話視窗
    /// </summary>
    private bool enableTalkView;

    /// <summary>
    /// 可以突破
    /// </summary>
    private bool showEvolveRedPoint;

    /// <summary>
    /// 谈话按钮
    /// </summary>
    public bool EnableTalkView
    {
        get { return enableTalkView; }
        set { this.SetProperty(ref enableTalkView, value, "EnableTalkView"); }
    }

    /// <summary>
    /// 离开按钮
    /// </summary>
    public int ExitButton
    {
        get
        {
            return exitButton;
        }
        // BackPanel pulses this value: it goes to 1 and then back to 0, giving two changes through
        // SetProperty and leaving 0 ready for the next press.
        set
        {
            this.SetProperty(ref exitButton, value, "ExitButton");
        }
    }

    /// <summary>
    /// 升级按鈕
    /// </summary>
    public int UpgradeButton
    {
        // UpgradeCharacterAction pulses this value the same way BackPanel pulses ExitButton.
        get { return upgradeButton; }
        set { this.SetProperty(ref upgradeButton, value, "UpgradeButton"); }
    }

    /// <summary>
    /// 是否啟動升級特效
    /// </summary>
    public BooleanEvent UpgradeFxEvent
    {
        get { return upgradeFxEvent; }
        set { this.SetProperty(ref upgradeFxEvent, value, "UpgradeFxEvent"); }
    }

    /// <summary>
    /// 返回
    /// </summary>
    public ICommand BackCommand { get; private set; }

    /// <summary>
    /// 装备角色
    /// </summary>
    public ICommand EquipCommand { get; private set; }

    /// <summary>
    /// 购买角色
    /// </summary>
    public ICommand BuyCommand { get; private set; }

    /// <summary>
    /// 升级角色
    /// </summary>
    public ICommand UpgradeCommand { get; private set; }

    /// <summary>
    /// 进化机甲
    /// </summary>
    public ICommand EvolutionCommand { get; private set; }

    /// <summary>
    /// 技能预览指令
    /// </summary>
    public ICommand SkillPreviewCommand { get; private set; }

    /// <summary>
    /// 攻擊預覽指令
    /// </summary>
    public ICommand AttackPreviewCommand { get; private set; }

    /// <summary>
    /// 角色模型往左旋轉
    /// </summary>
    public ICommand LeftRotateModelCommand { get; private set; }

    /// <summary>
    /// 角色模型往右旋轉
    /// </summary>
    public ICommand RightRotateModelCommand { get; private set; }

    /// <summary>
    /// 角色物品列表
    /// </summary>
    public ObservableList<CharacterItemModel> CharacterItemList
    {
        get
        {
            return this.characterItemList;
        }
        set
        {
            // Assigned once in Start. Start and OnDestroy pass this same instance to
            // CollectionViewSource, so the callback is removed from whichever list the field holds
            // at destroy time.
            this.SetProperty(ref this.characterItemList, value, "CharacterItemList");
        }
    }

    /// <summary>
    /// 被选择对象
    /// </summary>
    public CharacterItemModel SelectedItem
    {
        get
        {
            return selectedItem;
        }
    }

    /// <summary>
    /// 选择穿戴对象
    /// </summary>
    public CharacterItemModel EquipItem
    {
        get
        {
            return equipItem;
        }
    }

    /// <summary>
    /// 選取的指令狀態
    /// </summary>
    public SelectCommandState CommandState
    {
        get
        {
            return commandState;
        }
        set
        {
            this.SetProperty(ref commandState, value, "CommandState");
        }
    }

    /// <summary>
    /// 角色名稱
    /// </summary>
    public string RoleName
    {
        // This getter and the other stat getters dereference selectedItem directly. They may only
        // be read while a character is selected, which is between EnterPanel and ExitPanel;
        // outside that window selectedItem is null.
        get { return selectedItem.Name; }
    }

    /// <summary>
    /// 階級圖片名稱
    /// </summary>
    public string GradeImageName
    {
        get { return selectedItem.Grade; }
    }

    /// <summary>
    /// 技能圖片
    /// </summary>
    public string SkillIcon
    {
        get { return selectedItem.SkillIconName; }
    }

    /// <summary>
    /// 技能名稱
    /// </summary>
    public string SkillName
    {
        get { return selectedItem.SkillName; }
    }

    /// <summary>
    /// 技能描述
    /// </summary>
    public string SkillDesc
    {
        get { return selectedItem.SkillBasicDesc; }
    }

    /// <summary>
    /// 角色最大等級
    /// </summary>
    public int RoleMaxLevel
    {
        get { return selectedItem.MaxLevel; }
    }

    /// <summary>
    /// 等級
    /// </summary>
    public int Level
    {
        get
        {
            // Unowned characters are previewed at their maximum. For example, an unowned item with
            // MaxLevel 30 reports Level 30, and LevelInfo then reads "30/30".
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.Level;
            }
            else
            {
                return selectedItem.MaxLevel;
            }

        }
    }

    /// <summary>
    /// 战力
    /// </summary>
    public int FightingCapacity
    {
        get
        {
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.FightingCapacity;
            }
            else
            {
                // For unowned items the value comes from the upgrade data's MaxFightingCapacity,
                // matching the max-value preview used by Level, HP and Attack.
                return selectedItem.NestCharacterItemUpgradeData.MaxFightingCapacity;
            }
        }
    }

    /// <summary>
    /// 血量
    /// </summary>
    public int HP
    {
        get
        {
            if (selectedItem.IsOwnItem)
            {
                return selectedItem.HP;
            }
            else
            {
                return selectedItem.MaxHP;
            }
        }
    }

    /// <summary>
    /// 最大血量
    /// </summary>
    public int MaxHP
    {
        get { return selectedItem.MaxHP; }
    }

    /// <summary>
    /// 最大攻击值
    /// </summary>
    public int MaxAttack
    {
        get { return selectedItem.MaxAttack; }
    }

    /// <summary>
    /// 攻击值
    /// </summary>
    public int Attack
    {
        get
        {
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.Attack;
            }
            else
            {
                return selectedItem.MaxAttack;
            }
        }
    }

    /// <summary>
    /// 攻擊圖片名稱
    /// </summary>
    public string AttackIconName
    {
        get { return selectedItem.AttackIconName; }
    }

    /// <summary>
    /// 攻擊名稱
    /// </summary>
    public string AttackName
    {
        get { return selectedItem.AttackName; }
    }

    /// <summary>
    /// 攻擊描述
    /// </summary>
    public string AttackDesc
    {
        get { return selectedItem.AttackDesc; }
    }

    /// <summary>
    /// 实战机甲已解锁
    /// </summary>
    public bool IsMechaEvolveUnlocked
    {
        get
        {
            // The mecha lookup by MechaID runs before the ownership check. Every selected item,
            // owned or not, therefore needs its MechaID present in MechaItemDic, and an unowned
            // item always reports false.
            var mechaItem = BagManager.Instance.MechaItemDic[selectedItem.MechaID];

            if (selectedItem.IsOwnItem == false)
            {
                return false;
            }
            else
            {
                // Owned items defer to the mecha's own evolve rule for this character.
                // UpgradeCharacterAction samples this value before an upgrade, and the upgrade
                // reply reads it again afterwards to detect a new unlock.
                return mechaItem.IsEvolveUnlocked(selectedItem);
            }
        }
    }

    /// <summary>
    /// 解鎖描述
    /// </summary>
    public string UnlockDescription
    {
        get
        {
            MechaItemModel mechaItem = BagManager.Instance.MechaItemDic[selectedItem.MechaID];
            int unlockLevel = mechaItem.NestMechaItemData.UnlockEvoleLevel;
            // With an UnlockEvoleLevel of 20, the text is "角色20级" followed by a line break and
            // "解锁".
            string des = string.Format("角色{0}级\n解锁", unlockLevel);
            return des;
        }
    }

    /// <summary>
    /// 購買角色圖示名稱
    /// </summary>
    public string BuyCharacterIconName
    {
        get { return selectedItem.BuyCharacterIconName; }
    }

    /// <summary>
    /// 購買角色花費價格
    /// </summary>
    public string BuyCharacterCost
    {
        get
        {
            int price = selectedItem.BuyCostPrice;
            // Formats the integer with no group separators, so a price of 1500 gives "1500".
            return string.Format("{0}", price);
        }
    }

    /// <summary>
    /// 升級角色花費圖示名稱
    /// </summary>
    public string UpgradeCostIconName
    {
        get { return selectedItem.UpgradeLevelCostIconName; }
    }

    /// <summary>
    /// 升級角色花費價格
    /// </summary>
    public string UpgradeCost
    {
        get
        {
            int cost = selectedItem.UpgradeLevelCost;
            // Uses the same plain integer formatting as BuyCharacterCost.
            return string.Format("{0}", cost);
        }
    }

    /// <summary>
    /// 名言
    /// </summary>
    public string Phrase
    {
        get { return selectedItem.Phrase; }
    }

    /// <summary>
    /// 已經滿等級
    /// </summary>
    public bool IsLevelMax
    {
        get
        {
            // An unowned item counts as maxed, consistent with its stats being shown at maximum.
            // EnterPanel and the reply handlers read selectedItem.IsLevelMax directly instead of
            // this property.
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.IsLevelMax;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// 已经满血值
    /// </summary>
    public bool IsHPMax
    {
        get
        {
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.IsHPMax;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// 已經滿攻擊力
    /// </summary>
    public bool IsAttackMax
    {
        get
        {
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.IsAttackMax;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// 是否顯示進化紅點
    /// </summary>
    public bool ShowEvolveRedPoint
    {
        get
        {
            return showEvolveRedPoint;
        }
        set
        {
            this.SetProperty(ref showEvolveRedPoint, value, "ShowEvolveRedPoint");
        }
    }

    /// <summary>
    /// 技能攻擊比例
    /// </summary>
    public float SkillAttackScale
    {
        get
        {
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.SkillAttackScale;
            }
            else
            {
                // Unowned items show the active skill's maximum parameter. NextSkillAttackScale
                // has no ownership branch and always reads the item.
                return selectedItem.ActiveSkill.MaxSkillPara;
            }
        }
    }

    /// <summary>
    /// 下一個階段的技能攻防比例
    /// </summary>
    public float NextSkillAttackScale
    {
        get { return selectedItem.NextSkillAttackScale; }
    }

    /// <summary>
    /// 冷卻時間
    /// </summary>
    public float CoolDownTime
    {
        get
        {
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.CoolDownTime;
            }
            else
            {
                return selectedItem.ActiveSkill.MaxCoolDownTime;
            }
        }
    }

    /// <summary>
    /// 下一個階度的冷卻時間
    /// </summary>
    public float NextCoolDownTime
    {
        get { return selectedItem.NextCoolDownTime; }
    }

    /// <summary>
    /// 技能攻擊力是否已經滿等級
    /// </summary>
    public bool IsSkillAttackScaleMax
    {
        get
        {
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.IsSkillAttackScaleMax;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// 技能冷卻時間是否已經滿等級
    /// </summary>
    public bool IsCoolDownTimeMax
    {
        get
        {
            if(selectedItem.IsOwnItem)
            {
                return selectedItem.IsCoolDownTimeMax;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// 等級資訊
    /// </summary>
    public string LevelInfo
    {
        // Built from the Level and RoleMaxLevel properties, so it follows the same ownership rule;
        // an owned item at level 7 of 30 gives "7/30".
        get { return string.Format("{0}/{1}", Level, RoleMaxLevel); }
    }

    /// <summary>
    /// 下一階段的血量
    /// </summary>
    public int NextHP
    {
        get { return selectedItem.NextHP; }
    }

    /// <summary>
    /// 下一階段的攻擊力
    /// </summary>
    public int NextAttack
    {
        get { return selectedItem.NextAttack; }
    }

    /// <summary>
    /// 是否解鎖
    /// </summary>
    public bool IsUnlock
    {
        // True once the character is owned. ClickGrothItem and the buy reply use the separate
        // IsLock flag to choose the Buy command state.
        get { return selectedItem.IsOwnItem; }
    }

    private void Start()
    {
        // The cached bgm field is later read by LoadData and SelectCharacter, so both rely on this
        // assignment having run first.
        bgm = BagManager.Instance;
        // The bound list is a new ObservableList filled with the bag's items. The items are shared
        // references, so the IsSelect and SelectCommand values that LoadData sets on them also
        // show through this list.
        CharacterItemList = new ObservableList<CharacterItemModel>();
        CharacterItemList.AddRange(bgm.CharacterItemList);
        LoadData();
        RegisterClientService();
        // Commands are created before the object is registered with BindUtility under bindName, so
        // the command properties already hold instances when the source is added.
        RegisterCommand();
        BindUtility.AddSource(this, bindName);

        // Panel entry and exit are driven by this screen state rather than by Start; the buy and
        // upgrade reply handlers are subscribed only between these two callbacks.
        ScreenStates.RegisterStateEvent("RolePanel", EnterPanel, ExitPanel);

        // Registers OnCollectionView for this list so that any view over it gets SortItem
        // attached; OnDestroy removes the same callback.
        Gravity.DataBinding.CollectionViewSource.Instance.AddCallback(characterItemList, OnCollectionView);
    }

    private void OnDestroy()
    {
        Gravity.DataBinding.CollectionViewSource.Instance.RemoveCallback(characterItemList, OnCollectionView);
        // Also detaches the buy and upgrade handlers, which covers destruction while the panel is
        // still entered.
        UnregisterClientService();
        BindUtility.RemoveSource(this);

        ScreenStates.UnregisterStateEvent("RolePanel", EnterPanel, ExitPanel);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    private void LoadData()
    {
        // Iterates the bag's list rather than the bound copy; both hold the same item objects, so
        // the effect is the same.
        foreach (CharacterItemModel ch in bgm.CharacterItemList)
        {
            ch.IsSelect = false;

            //設置點擊預設
            CharacterItemModel curItem = ch;
            // Copying the loop variable into curItem gives each lambda its own captured item, so
            // clicking an entry passes exactly that entry to ClickGrothItem.
            curItem.SelectCommand = new RelayCommand(() => { ClickGrothItem(curItem); });
        }
    }

    /// <summary>
    /// 進入面板
    /// </summary>
    private void EnterPanel()
    {
        GameMainMenuModelManager modelManager = GameMainMenuModelManager.GetInstance();
        // Shows the character model and role scene and hides the mecha, pet, main menu and mecha
        // scene groups; the camera groups below are switched the same way.
        modelManager.ActiveModelGroup("CharacterModel", true);
        modelManager.ActiveModelGroup("MechaModel", false);
        modelManager.ActiveModelGroup("PetModel", false);
        modelManager.ActiveModelGroup("MainMenuScene", false);
        modelManager.ActiveModelGroup("RoleScene", true);
        modelManager.ActiveModelGroup("MechaScene", false);

        MainMenuCameraGroupManager.GetInstance().SetCameraGroupActive("CharacterPanel", true);
        MainMenuCameraGroupManager.GetInstance().SetCameraGroupActive("MainMenuCharacter", false);
        MainMenuCameraGroupManager.GetInstance().SetCameraGroupActive("MechaPanel", false);

        // equipItem is set only when the bag has a current character. Otherwise it stays null, and
        // ClickEquipButtonAction returns early for every request.
        if (bgm.CurrentCharacterItem != null)
        {
            selectedItem = bgm.CurrentCharacterItem;
            equipItem = bgm.CurrentCharacterItem;
            selectedItem.IsSelect = true;
        }

        ClientService cs = ClientService.Instance;
        // Reply handlers are added on each entry and removed in ExitPanel, so each entry and exit
        // pair leaves no duplicate subscriptions.
        if (cs != null)
        {
            cs.ReplyBuyItemEvent += OnReplyBuyItemEvent;
            cs.ReplyUpgradeItemLevelEvent += clientService_ReplyUpgradeItemLevelEvent;
        }

        //激活角色选择控制器
        CharacterCustomManager.GetInstance().canChoseRole = true;

        // Falls back to the first listed character when the bag has no current one; in that case
        // IsSelect is not set on that item.
        SelectCurrentRole();

        //設置選取的指令按鈕
        CommandState = selectedItem.IsLevelMax ? SelectCommandState.MaxLevel : SelectCommandState.Upgrade;
        // Entry never chooses Buy: the state is MaxLevel or Upgrade, based on the item's own
        // IsLevelMax. The notification then refreshes every bound getter now that selectedItem is
        // set.
        NotifyAllPropertiesChanged();

        PlayPersonalityAudio();

        EnableTalkView = false;

        // The red-point state is copied from the item on entry and again on each selection change.
        ShowEvolveRedPoint = selectedItem.ShowRedPoint;
    }

    /// <summary>
    /// 退出面板
    /// </summary>
    private void ExitPanel()
    {
        ClientService cs = ClientService.Instance;
        if (cs != null)
        {
            cs.ReplyBuyItemEvent -= OnReplyBuyItemEvent;
            cs.ReplyUpgradeItemLevelEvent -= clientService_ReplyUpgradeItemLevelEvent;
        }

        //禁止角色可選擇旋轉
        CharacterCustomManager.GetInstance().canChoseRole = false;
        // After these steps selectedItem and equipItem are null. The stat getters and the commands
        // that read them must not run until the next EnterPanel.
        CharacterCustomManager.GetInstance().ResetCurrentRoleRotation();
        selectedItem.IsSelect = false;
        selectedItem = null;
        equipItem = null;
    }

    /// <summary>
    /// 註冊指令
    /// </summary>
    private void RegisterCommand()
    {
        BackCommand = new RelayCommand(BackPanel);
        // These lambdas read selectedItem when the command runs, not when it is created, so they
        // act on whichever item is selected at click time.
        EquipCommand = new RelayCommand(() => { ClickEquipButtonAction(selectedItem); });
        BuyCommand = new RelayCommand(() => { BuyCharacterAction(selectedItem); });
        UpgradeCommand = new RelayCommand(() => { UpgradeCharacterAction(selectedItem); });
        EvolutionCommand = new RelayCommand(OpenEvolution);
        SkillPreviewCommand = new RelayCommand(PreviewSkill);
        AttackPreviewCommand = new RelayCommand(PreviewAttack);
        LeftRotateModelCommand = new RelayCommand(RotateRoleModelLeft);
        RightRotateModelCommand = new RelayCommand(RotateRoleModeRight);
    }

    /// <summary>
    /// 選取使用中的角色
    /// </summary>
    private void SelectCurrentRole()
    {
        BagManager bgm = BagManager.Instance;

        if (bgm.CurrentCharacterItem != null)
        {
            selectedItem = bgm.CurrentCharacterItem;
        }
        else
        {
            // Requires a non-empty CharacterItemList when no current character exists. The local
            // bgm shadows the field and reads BagManager.Instance again.
            selectedItem = bgm.CharacterItemList[0];
        }
    }

    /// <summary>
    /// 返回面板
    /// </summary>
    private void BackPanel()
    {
        PlayExitAudio();
        // Starting from 0, this goes to 1 and then back to 0, raising two changes for the exit
        // binding.
        ExitButton++;
        ExitButton = 0;
        ScreenManager.Instance.ExitCurrentMenu();
    }

    /// <summary>
    /// 装备角色项目
    /// </summary>
    /// <param name="item"></param>
    private void ClickEquipButtonAction(CharacterItemModel item)
    {
        //未解鎖角色時記錄錯誤
        if (item.IsLock || equipItem == null || selectedItem == null)
        {
            // The guard also returns when nothing is equipped or selected. Selecting a locked item
            // through ClickGrothItem reaches this branch and logs the message.
            Debug.LogError("需解锁");
            return;
        }

        //如果該角色已經裝備，直接返回
        if (equipItem == item)
        {
            return;
        }

        // equipItem changes before the server replies; a successful select reply then sets it
        // again from bgm.CurrentCharacterItem in SelectCharacter.
        equipItem = item;

        ClientService.Instance.ServerService.SelectCharacter(item.ItemID);
    }

    /// <summary>
    /// 购买角色
    /// </summary>
    /// <param name="item"></param>
    private void BuyCharacterAction(CharacterItemModel item)
    {
        PlayConfirmAudio();

        // Sends the item's type and ID; the result arrives in OnReplyBuyItemEvent while the panel
        // is entered.
        ClientService.Instance.ServerService.BuyItem(item.ItemType, item.ItemID, 0);
    }

    /// <summary>
    /// 升级角色
    /// </summary>
    /// <param name="item"></param>
    private void UpgradeCharacterAction(CharacterItemModel item)
    {
        if (item.IsOwnItem)
        {
            // Recorded before the request so the upgrade reply can tell whether this upgrade newly
            // unlocked evolution, meaning false before and true after.
            previousEvolveState = IsMechaEvolveUnlocked;
            ClientService.Instance.ServerService.UpgradeItemLevel(item.ItemType, item.ItemID);

            // Pulses UpgradeButton from 0 to 1 and back to 0. Unowned items send no request and
            // cause no pulse.
            UpgradeButton++;
            UpgradeButton = 0;
        }
    }

    /// <summary>
    /// 注册客户端事件
    /// </summary>
    private void RegisterClientService()
    {
        ClientService cs = Gravity.IxvoVia.ClientService.Instance;
        if (cs != null)
        {
            // The select reply is subscribed for the object's whole lifetime, unlike the buy and
            // upgrade replies, which are tied to panel entry.
            cs.ReplySelectCharacterEvent += clientService_ReplySelectCharacterEvent;
        }
    }

    private void UnregisterClientService()
    {
        ClientService cs = ClientService.Instance;
        if (cs != null)
        {
            cs.ReplySelectCharacterEvent -= clientService_ReplySelectCharacterEvent;
            cs.ReplyBuyItemEvent -= OnReplyBuyItemEvent;
            cs.ReplyUpgradeItemLevelEvent -= clientService_ReplyUpgradeItemLevelEvent;
        }
    }

    /// <summary>
    /// 點擊成長物品
    /// </summary>
    /// <param name="item">物品資料</param>
    private void ClickGrothItem(CharacterItemModel item)
    {

        // Clicking the already selected entry does nothing, so it neither replays audio nor sends
        // another equip request.
        if (item == selectedItem)
        {
            return;
        }

        //取消選取
        if (selectedItem != null)
        {
            // The previous item is unmarked and its audio is stopped while selectedItem still
            // points to it. StopPersonalityAudio reads selectedItem, so it must run before the
            // reassignment below.
            selectedItem.IsSelect = false;
        }

        //取消前一个播放的声音
        StopPersonalityAudio();

        //設置選取項目
        selectedItem = item;
        // The new selection is also published to LocalMode as the current actor.
        LocalMode.Instance.CurrentActor = selectedItem;
        selectedItem.IsSelect = true;

        // Properties are refreshed before the avatar and command state change; CommandState raises
        // its own change through its setter.
        UpdateProperty();

        //播放轉盤上被選取的角色性格音效
        PlayPersonalityAudio();

        //移除新版本标记
        if(SelectedItem.IsNew)
        {
            // Clears the new flag on the server using the item's ModelItemType and the data's
            // ItemID.
            ClientService.Instance.ServerService.RemoveItemNewFlag(SelectedItem.ModelItemType, SelectedItem.NestCharacterItemData.ItemID);
        }

        //改變角色
        var mechaItem = BagManager.Instance.MechaItemDic[selectedItem.MechaID];
        // Swaps the displayed avatar using the paired mecha's current StarLevel, so the mecha must
        // exist in MechaItemDic.
        CharacterCustomManager.GetInstance().ChangeRoleAvater(selectedItem.AssetName, mechaItem.StarLevel);      
        // Selecting an entry also requests equipping it. For a locked item, the guard in
        // ClickEquipButtonAction logs an error and sends nothing.
        ClickEquipButtonAction(selectedItem);

        //設置選取的指令按鈕
        if (selectedItem.IsLock)
        {
            // Locked items show Buy; owned ones show MaxLevel or Upgrade based on the item's
            // IsLevelMax. The buy reply repeats this same choice.
            CommandState = SelectCommandState.Buy;
        }
        else if (selectedItem.IsLevelMax)
        {
            CommandState = SelectCommandState.MaxLevel;
        }
        else
        {
            CommandState = SelectCommandState.Upgrade;
        }

        //谈话弹窗不会显示
        EnableTalkView = false;

        ShowEvolveRedPoint = selectedItem.ShowRedPoint;

        //選擇角色按鈕事件埋點
        DCEventRoleView();
    }

    /// <summary>
    /// 更新所有属性
    /// </summary>
    private void UpdateProperty()
    {
        // The single refresh point used after selection and upgrade changes.
        NotifyAllPropertiesChanged();
    }

    private void clientService_ReplySelectCharacterEvent(SelectionResult result)
    {
        // Success syncs equipItem with the bag. Any other result shows its hint text as a toast,
        // which is skipped when no InstanceManager exists.
        switch (result)
        {
            case SelectionResult.Success:
                SelectCharacter();
                break;

            default:
                InstanceManager instanceManager = InstanceManager.Instance;
                if (instanceManager)
                {
                    instanceManager.toast.ShowGeneralText(GameDataSet.Instance.GetSelectionResultHintText(result));
                }

                break;
        }
    }

    private void clientService_ReplyUpgradeItemLevelEvent(InventoryResult result)
    {
        switch (result)
        {
            case InventoryResult.Success:
                // Only moves to MaxLevel; an upgrade that leaves the item below max keeps the
                // Upgrade state.
                if (selectedItem.IsLevelMax)
                {
                    CommandState = SelectCommandState.MaxLevel;
                }
                UpdateProperty();
                // Bound views receive true through UpgradeFxEvent to start the upgrade effect.
                UpgradeFxEvent.Invoke(true);
                BagManager.Instance.UpdateFighting();

                //角色模型角色升級特效
                GameMainMenuModelManager.GetInstance().SetModelAnimatorTrigger("CharacterModel", "Upgrade");

                //播放升级文字特效
                InstanceManager.Instance.toast.ShowLevelUpgrade();

                // Only the change from locked to unlocked triggers the unlock sequence:
                // previousEvolveState was false before the request, and IsMechaEvolveUnlocked is
                // now true. The role scene is hidden before the sequence plays.
                if (IsMechaEvolveUnlocked && !previousEvolveState)
                {
                    GameMainMenuModelManager modelManager = GameMainMenuModelManager.GetInstance();
                    //关闭角色模型组
                    modelManager.ActiveModelGroup("RoleScene", false);

                    //演出机甲进化解锁
                    InstanceManager.Instance.generalReward.UnlockEvolveSystem();
                }

                PlayUpgradeAudio();
                break;

            // Upgrades that fail for lack of gold or ruble, and any other unlisted result, change
            // nothing here.
            case InventoryResult.NotEnoughGold:
                break;

            case InventoryResult.NotEnoughRuble:
                break;
        }
    }

    /// <summary>
    /// 購買角色回應
    /// </summary>
    /// <param name="result"></param>
    private void OnReplyBuyItemEvent(Gravity.IxvoVia.InventoryResult result)
    {
        switch (result)
        {
            case Gravity.IxvoVia.InventoryResult.Success:
                // A successful buy immediately requests equipping the bought character, which goes
                // through the same guards as a manual equip.
                ClickEquipButtonAction(selectedItem);

                //設置選取的指令按鈕
                if (selectedItem.IsLock)
                {
                    CommandState = SelectCommandState.Buy;
                }
                else if (selectedItem.IsLevelMax)
                {
                    CommandState = SelectCommandState.MaxLevel;
                }
                else
                {
                    CommandState = SelectCommandState.Upgrade;
                }

                //播放获得角色特效
                InstanceManager.Instance.generalReward.ClaimNewCharacter(selectedItem);

                // Re-runs the attached sort so the list reflects the bought item's new state, then
                // refreshes all bound properties.
                RefreshView();
                NotifyAllPropertiesChanged();
                break;
        }
    }

    /// <summary>
    /// 选择角色
    /// </summary>
    private void SelectCharacter()
    {
        BagManager.Instance.UpdateFighting();
        // Reads the bag's current character after the server has confirmed the selection.
        equipItem = bgm.CurrentCharacterItem;
    }

    /// <summary>
    /// 播放角色性格音效
    /// </summary>
    private void PlayPersonalityAudio()
    {
        // Does nothing when there is no selection or no audio manager.
        if (selectedItem == null)
        {
            return;
        }

        if (!GameAudioManager.GetInstance())
        {
            return;
        }

        switch (selectedItem.CharacterType)
        {
            case CharacterEnum.EarthDragon:
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.EarthDragon);
                break;

            case CharacterEnum.GoldDragon:
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.GoldDragon);
                break;

            case CharacterEnum.LightDragon:
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.LightDragon);
                break;

            case CharacterEnum.RedDragon:
                // RedDragon maps to AudioName.FireDragon; character types without a case play
                // nothing.
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.FireDragon);
                break;

            case CharacterEnum.WaterDragon:
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.WaterDragon);
                break;

            case CharacterEnum.WoodDragon:
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.WoodDragon);
                break;
        }
    }

    /// <summary>
    /// 角色按鈕事件DC埋點
    /// </summary>
    private void DCEventRoleView()
    {
        if (selectedItem == null)
        {
            return;
        }

        // Only EarthDragon, GoldDragon, LightDragon, WaterDragon and WoodDragon send an event,
        // named by the enum value's text; other types send none.
        switch (selectedItem.CharacterType)
        {
            case CharacterEnum.EarthDragon:
                DCEvent.onEvent(DataEyeEventType.EarthDragon_View_Btn.ToString());
                break;

            case CharacterEnum.GoldDragon:
                DCEvent.onEvent(DataEyeEventType.GoldDragon_View_Btn.ToString());
                break;

            case CharacterEnum.LightDragon:
                DCEvent.onEvent(DataEyeEventType.LightDragon_View_Btn.ToString());
                break;

            case CharacterEnum.WaterDragon:
                DCEvent.onEvent(DataEyeEventType.WaterDragon_View_Btn.ToString());
                break;

            case CharacterEnum.WoodDragon:
                DCEvent.onEvent(DataEyeEventType.WoodDragon_View_Btn.ToString());
                break;
        }
    }

    /// <summary>
    /// 停止角色性格音效
    /// </summary>
    private void StopPersonalityAudio()
    {
        if (selectedItem == null)
        {
            return;
        }

        if (!GameAudioManager.GetInstance())
        {
            return;
        }

        // Mirrors PlayPersonalityAudio case for case, so the clip stopped is the one that was
        // started for the same type.
        switch (selectedItem.CharacterType)
        {
            case CharacterEnum.EarthDragon:
                GameAudioManager.GetInstance().StopSingleAudio(AudioName.EarthDragon);
                break;

            case CharacterEnum.GoldDragon:
                GameAudioManager.GetInstance().StopSingleAudio(AudioName.GoldDragon);
                break;

            case CharacterEnum.LightDragon:
                GameAudioManager.GetInstance().StopSingleAudio(AudioName.LightDragon);
                break;

            case CharacterEnum.RedDragon:
                GameAudioManager.GetInstance().StopSingleAudio(AudioName.FireDragon);
                break;

            case CharacterEnum.WaterDragon:
                GameAudioManager.GetInstance().StopSingleAudio(AudioName.WaterDragon);
                break;

            case CharacterEnum.WoodDragon:
                GameAudioManager.GetInstance().StopSingleAudio(AudioName.WoodDragon);
                break;
        }
    }

    /// <summary>
    /// 开启机甲进化
    /// </summary>
    private void OpenEvolution()
    {
        PlayConfirmAudio();
        GameMainMenuModelManager modelManager = GameMainMenuModelManager.GetInstance();
        // The role scene group is hidden before the evolution message box opens; nothing in this
        // method shows it again.
        modelManager.ActiveModelGroup("RoleScene", false);
        MessageBoxManager.Instance.Open("MechaEvolutionMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    /// <summary>
    /// 角色技能預覽
    /// </summary>
    private void PreviewSkill()
    {
        PlayConfirmAudio();
        MechaItemModel mechaItem = BagManager.Instance.MechaItemDic[selectedItem.MechaID];
        // Always previews at the mecha's current StarLevel, passing the active skill's effect name
        // as text.
        SkillPreviewController.Instance.PreviewSkill(mechaItem.StarLevel, selectedItem.AssetName, selectedItem.ActiveSkill.ActiveSkillEffectName.ToString(), true, true);
    }

    /// <summary>
    /// 角色攻擊預覽
    /// </summary>
    private void PreviewAttack()
    {
        PlayConfirmAudio();
        MechaItemModel mechaItem = BagManager.Instance.MechaItemDic[selectedItem.MechaID];

        // Owned characters preview at the mecha's current star level and unowned ones at
        // MaxStarLevel, matching the max-value preview of the stat getters.
        if (selectedItem.IsOwnItem)
        {
            SkillPreviewController.Instance.PreviewNormalAttack(mechaItem.StarLevel, selectedItem.AssetName, true, true, mechaItem.StarLevel, null);
        }
        else
        {
            SkillPreviewController.Instance.PreviewNormalAttack(mechaItem.MaxStarLevel, selectedItem.AssetName, true, true, mechaItem.MaxStarLevel, null);
        }
    }

    /// <summary>
    /// 收藏視圖
    /// </summary>
    /// <param name="collectionView"></param>
    /// <param name="flag"></param>
    private void OnCollectionView(ICollectionView collectionView, bool flag)
    {
        // When flag is true, the view gets SortItem and is kept for RefreshView. When flag is
        // false, the sort is removed and the reference dropped, which makes RefreshView do
        // nothing.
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

    private int SortItem(object lhs, object rhs)
    {
        CharacterItemModel lhsItem = lhs as CharacterItemModel;
        CharacterItemModel rhsItem = rhs as CharacterItemModel;
        // Ordering is delegated to CharacterItemModel.CompareTo. The as-casts give null for any
        // other type, so both arguments must be CharacterItemModel instances.
        int result = lhsItem.CompareTo(rhsItem);
        return result;
    }

    /// <summary>
    /// 重新刷新畫面
    /// </summary>
    private void RefreshView()
    {
        // The refresh is skipped when no view is attached.
        if (collectionView != null)
        {
            collectionView.Refresh();
        }
    }

    /// <summary>
    /// 播放确认音效
    /// </summary>
    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    /// <summary>
    /// 播放离开音效
    /// </summary>
    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    /// <summary>
    /// 播放升級音效
    /// </summary>
    private void PlayUpgradeAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            // Uses the interrupting play call, unlike the confirm and exit sounds.
            GameAudioManager.GetInstance().PlayeInterruptSingleAudio(AudioName.Upgrade);
        }
    }

    /// <summary>
    /// 角色模型往左旋轉
    /// </summary>
    private void RotateRoleModelLeft()
    {
        // Left turns by +rotateStep around the local up axis and right by -rotateStep; with the
        // default of 10, each press turns 10 in opposite directions.
        CharacterCustomManager.GetInstance().RotateCurrentRoleModel(Vector3.up, rotateStep, Space.Self);
    }

    /// <summary>
    /// 角色模型往右旋轉
    /// </summary>
    private void RotateRoleModeRight()
    {
        // Negating rotateStep makes this the exact inverse of RotateRoleModelLeft, so one left and
        // one right press cancel out.
        CharacterCustomManager.GetInstance().RotateCurrentRoleModel(Vector3.up, -rotateStep, Space.Self);
    }
}
