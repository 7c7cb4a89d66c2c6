/*
 * Drives the mecha star-evolution panel as a data-binding source registered under BindName. Start
 * builds the commands and the fragment list, then ties EnterPanel and ExitPanel to the
 * "MechaEvolutionMessageBox" state. Opening the box loads the current character's mecha,
 * subscribes to the server's star-upgrade reply and switches model groups and cameras; closing
 * undoes all three. The upgrade commands only send a request, and the view changes only when a
 * successful reply arrives: the fragment costs are rebuilt, every property is renotified, the
 * upgrade effect fires and the role and preview models are updated. The preview commands close the
 * box, and it is reopened when the skill preview exits.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class MechaEvolveViewModel : BindableMonoBehaviour
{
    private const string BindName = "MechaEvolveViewModel";
    /// <summary>
    /// EnterPanel looks this mecha up from the current character's MechaID, and ExitPanel sets it
    /// to null. Every computed property below reads it, so those properties only hold values while
    /// the panel is open.
    /// </summary>
    MechaItemModel currentSelectMecha;
    ObservableList<EvolveFragmentItemModel> fragmentsContainer;
    public MechaEvolveViewModel()
    {

    }

    #region bind value

    /// <summary>
    /// The command handlers set these counters to 1 and straight back to 0, so a bound view sees a
    /// brief change on each click.
    /// </summary>
    int upgradeButton = 0;
    int previewNextButton = 0;
    public int PreviewNextButton
    {
        get { return previewNextButton; }
        set { SetProperty(ref previewNextButton, value); }
    }
    public int UpgradeButton
    {
        get { return upgradeButton; }
        set { SetProperty(ref upgradeButton, value); }
    }
    BooleanEvent upgradeFxEvent = new BooleanEvent();
    public BooleanEvent UpgradeFxEvent
    {
        get { return upgradeFxEvent; }
        set { SetProperty(ref upgradeFxEvent, value); }
    }
    public ObservableList<EvolveFragmentItemModel> FragmentsContainer
    {
        get { return fragmentsContainer; }
        set { SetProperty(ref fragmentsContainer, value); }
    }
    public string EvolveBtnDesc
    {
        get {
            var cost = currentSelectMecha.EvolveCurrencyCostPrice;
            return $"{cost}";
        }
    }
    public int StarLevelIndex
    {
        get {
            // Caps the star level to the range 0 to MaxStarLevel, so with MaxStarLevel 5 a level
            // of 7 reads as 5.
            return Mathf.Clamp(currentSelectMecha.StarLevel, 0, currentSelectMecha.MaxStarLevel);
        }
    }
    public int NextStarLevelIndex {
        get {
            // At the top level the next index equals the current one: StarLevel 5 with
            // MaxStarLevel 5 gives 5, not 6.
            return Mathf.Clamp(currentSelectMecha.StarLevel + 1, 0, currentSelectMecha.MaxStarLevel);
        }
    }
    public bool IsMaxStarLevel
    {
        get {
            return currentSelectMecha.IsMaxStarLevel;
        }
    }
    public string EvolveBtnCostIconName
    {
        get { return currentSelectMecha.CostEvolveIconName; }
    }
    public string FianlEvolveBtnCostIconName
    {
        get { return currentSelectMecha.FinalEvolveCostIconName; }
    }
    public string FinalEvolveBtnDesc
    {
        get {
            return currentSelectMecha.FinalEvolveCostPrice.ToString();
        }
    }
    /// <summary>
    /// 当前技能描述
    /// </summary>
    public string CurrentSkillDesc {
        get {
            return currentSelectMecha.AttackDesc;
        }
    }
    /// <summary>
    /// 下一需技能描述
    /// </summary>
    public string NextSkillDesc {
        get {
            return currentSelectMecha.AttackNextDesc;
        }
    }
    /// <summary>
    /// 当前mecha攻击形态描述
    /// </summary>
    public string MechaStateDesc {
        get {
            return currentSelectMecha.AttackSkillName;
        }
    }
    /// <summary>
    /// 下个mecha攻击形态描述
    /// </summary>
    public string NextMechaStateDesc {
        get
        {
            return currentSelectMecha.NextAttackSkillName;
        }
    }

    #endregion

    #region CommandAction

    public ICommand EvolveCommand { get; private set; }
    public ICommand FianlEvolveCommand { get; private set; }
    public ICommand CloseEvolutionCommand { get; private set; }

    public ICommand CurrentAttackPreview { get; private set; }
    public ICommand NextAttackPreview { get; private set; }
    #endregion

    private void Start()
    {
        EvolveCommand = new RelayCommand(this.UpgradeMechaStarLevelAction);
        FianlEvolveCommand = new RelayCommand(this.UpgradeMechaStarLevelFianlAction);
        CloseEvolutionCommand = new RelayCommand(this.CloseEvolutionPanel);
        CurrentAttackPreview = new RelayCommand(PreviewCurrentAttack);
        NextAttackPreview = new RelayCommand(PreviewNextAttack);
        // The list is created before the enter callback is registered, because
        // UpdateEvolveFragmentData in EnterPanel clears it.
        FragmentsContainer = new ObservableList<EvolveFragmentItemModel>();
        MessageBoxManager.Instance.RegisterStateEvent("MechaEvolutionMessageBox", this.EnterPanel, this.ExitPanel);
        BindUtility.AddSource(this, BindName);
    }

    private void OnDestroy()
    {
        // Uses Unity's object truth test, so nothing is unregistered if the manager has already
        // been destroyed during teardown.
        if (MessageBoxManager.Instance)
        {
            MessageBoxManager.Instance.UnregisterStateEvent("MechaEvolutionMessageBox", this.EnterPanel, this.ExitPanel);
        }
        BindUtility.RemoveSource(this);
    }
    private void ExitPanel()
    {
        // Clearing the mecha and removing the reply handler means star-upgrade replies that arrive
        // after the panel closes are not handled here.
        currentSelectMecha = null;
        var clientSevice = ClientService.Instance;
        clientSevice.ReplyUpgradeMechaStarLevelEvent -= clientService_ReplyUpgradeItemStarLevelEvent;
        var gameModelManager = GameMainMenuModelManager.GetInstance();
        // Restores the main-menu view: character models and the CharacterPanel camera on, the
        // preview models and the evolve camera off.
        gameModelManager.ActiveModelGroup("MechaModel", false);
        gameModelManager.ActiveModelGroup("CharacterModel", true);
        gameModelManager.ActiveModelGroup("PreviewModel", false);

        var cameraMgr = MainMenuCameraGroupManager.GetInstance();
        cameraMgr.SetCameraGroupActive("CharacterPanel", true);
        cameraMgr.SetCameraGroupActive("MechaEvolveCamera", false);
    }
    private void EnterPanel()
    {
        var charcter = BagManager.Instance.CurrentCharacterItem;
        // The mecha has to be set before UpdateEvolveFragmentData, because that method reads
        // IsMaxStarLevel from it.
        currentSelectMecha = BagManager.Instance.MechaItemDic[charcter.MechaID];
        UpdateEvolveFragmentData();
        var clientSevice = ClientService.Instance;
        clientSevice.ReplyUpgradeMechaStarLevelEvent += clientService_ReplyUpgradeItemStarLevelEvent;
        var gameModelManager = GameMainMenuModelManager.GetInstance();
        gameModelManager.ActiveModelGroup("MechaModel", false);
        gameModelManager.ActiveModelGroup("CharacterModel", true);
        gameModelManager.ActiveModelGroup("PreviewModel", true);

        var cameraMgr = MainMenuCameraGroupManager.GetInstance();
        cameraMgr.SetCameraGroupActive("CharacterPanel", false);
        cameraMgr.SetCameraGroupActive("MechaEvolveCamera", true);

        // Shows the character at its current star level and the preview at the next one; the max
        // flag goes along so the preview can treat the top level separately.
        CharacterCustomManager.GetInstance().ChangeRoleAvater(charcter.AssetName, currentSelectMecha.StarLevel);
        CharacterCustomManager.GetInstance().UpdatePreviewRole(currentSelectMecha.NextStarLevel, currentSelectMecha.IsMaxStarLevel);
        // Every bound value comes from the newly selected mecha, so all properties are renotified
        // together.
        NotifyAllPropertiesChanged();
    }
    private void clientService_ReplyUpgradeItemStarLevelEvent(InventoryResult result)
    {
        switch (result)
        {
            // Any result other than Success leaves the panel unchanged.
            default:
                break;
            case InventoryResult.Success:
                {
                    // The fragment list is rebuilt from the mecha's evolve costs after the upgrade
                    // and emptied once the mecha reaches max level. Bindings, the effect, the role
                    // models and the sound follow.
                    UpdateEvolveFragmentData();
                    NotifyAllPropertiesChanged();
                    UpgradeFxEvent.Invoke(true);
                    // The character model is found through the mecha's CharacterID, and its asset
                    // is redrawn at the new star level.
                    var currentCharacerItem = BagManager.Instance.CharacterItemDic[currentSelectMecha.CharacterID];
                    CharacterCustomManager.GetInstance().UpdateRoleCharacteristic(currentCharacerItem.AssetName, currentSelectMecha.StarLevel);
                    CharacterCustomManager.GetInstance().UpdatePreviewRole(currentSelectMecha.NextStarLevel, currentSelectMecha.IsMaxStarLevel);
                    PlayUpgradeAudio();
                    break;
                }

        }
    }

    private void UpgradeMechaStarLevelAction()
    {
        // A request is only sent for an owned mecha, and the star level on screen changes only
        // when the reply handler sees Success.
        if (currentSelectMecha.IsOwnItem)
        {
            UpgradeButton++;
            UpgradeButton = 0;
            // This call passes false; the final action passes true, and that is the only
            // difference between the two requests.
            ClientService.Instance.ServerService.UpgradeMechaStarLevel(currentSelectMecha.ItemID, false);
        }
    }

    private void UpgradeMechaStarLevelFianlAction()
    {
        if (currentSelectMecha.IsOwnItem) {
            ClientService.Instance.ServerService.UpgradeMechaStarLevel(currentSelectMecha.ItemID, true);
        }
    }

    private void UpdateEvolveFragmentData()
    {
        // Clearing first stops costs from an earlier level or mecha from staying on screen. At max
        // star level the list stays empty.
        FragmentsContainer.Clear();
        if (IsMaxStarLevel)
        {
            return;
        }

        var mechaEvolveCost = currentSelectMecha.EvolveCostFragments;

        foreach (var cost in mechaEvolveCost.Costs)
        {
            // Each cost entry becomes one item model that holds the fragment data, the required
            // amount and the bag manager's message for that fragment ID.
            var fragment = GameDataSet.Instance.GetFragmentItemData(cost.ItemID);
            EvolveFragmentItemModel evolveFragmentItemModel = new EvolveFragmentItemModel(fragment, cost.Price);
            var msgModel = BagManager.Instance.GetFragmentMessage(cost.ItemID);
            evolveFragmentItemModel.SetFragmentItemMsg(msgModel);
            FragmentsContainer.Add(evolveFragmentItemModel);
        }
    }

    private void CloseEvolutionPanel()
    {
        PlayExitAudio();
        var gameModelManager = GameMainMenuModelManager.GetInstance();
        gameModelManager.ActiveModelGroup("RoleScene", true);
        MessageBoxManager.Instance.Close("MechaEvolutionMessageBox", true);
    }
    private void PreviewCurrentAttack()
    {
        var currentCharacerItem = BagManager.Instance.CharacterItemDic[currentSelectMecha.CharacterID];
        // The character and mecha are read before Close, because closing the box can run
        // ExitPanel, which sets currentSelectMecha to null.
        MechaItemModel previewItem = currentSelectMecha;

        MessageBoxManager.Instance.Close("MechaEvolutionMessageBox", true);
        // Previews the current star level, passed in both level arguments; OnExitPreviewPanel is
        // called when the preview ends.
        SkillPreviewController.Instance.PreviewNormalAttack(previewItem.StarLevel, currentCharacerItem.AssetName, true, true, previewItem.StarLevel, OnExitPreviewPanel);
    }
    private void PreviewNextAttack() {
        PreviewNextButton++;
        PreviewNextButton = 0;
        var currentCharacerItem = BagManager.Instance.CharacterItemDic[currentSelectMecha.CharacterID];
        MechaItemModel previewItem = currentSelectMecha;

        MessageBoxManager.Instance.Close("MechaEvolutionMessageBox", true);

        // Same as the current-attack preview but at NextStarLevel, which the preview receives in
        // both level arguments.
        SkillPreviewController.Instance.PreviewNormalAttack(previewItem.NextStarLevel, currentCharacerItem.AssetName, true, true, previewItem.NextStarLevel, OnExitPreviewPanel);
    }
    void OnExitPreviewPanel() {
        PlayExitAudio();
        // Reopening the box runs its registered state callbacks again, so the mecha and the reply
        // handler cleared on close are loaded back.
        MessageBoxManager.Instance.Open("MechaEvolutionMessageBox", new MessageBoxManager.MessageBoxArgs());
    }
    #region audio
    void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
    void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }
    void PlayUpgradeAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            // The upgrade sound uses the interrupting play call, while the click sounds use the
            // plain single play.
            GameAudioManager.GetInstance().PlayeInterruptSingleAudio(AudioName.Upgrade);
        }
    }
    #endregion
}
