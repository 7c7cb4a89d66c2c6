/*
 * Drives the mecha rune-enchant panel as a data-binding source registered under BindName. Start
 * builds the commands and ties EnterPanel and ExitPanel to the "MechaRunesMessageBox" state.
 * Opening the box loads the current character's mecha, takes its rune effect list and subscribes
 * to the rune-upgrade reply; closing clears the mecha and the subscription. The upgrade commands
 * only send requests. A successful reply renotifies every property, fires the effect, shows the
 * enchant reward and plays a sound. The stone progress bar value is set as a side effect of
 * reading RunesStoneCostDesc.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class MechaRunesViewModel: BindableMonoBehaviour {
    private const string BindName = "MechaRunesViewModel";
    MechaItemModel currentSelectMecha;
    ObservableList<RunesEffectModel> runesEffectList;
    /// <summary>
    /// Only the getter of RunesStoneCostDesc writes this value, so it changes only when that
    /// property is read, for example by NotifyAllPropertiesChanged.
    /// </summary>
    float stoneFillAmount = 0;
    int upgradeButton = 0;
    public MechaRunesViewModel() {

    }

    #region bind value
    public int UpgradeButton {
        get { return upgradeButton; }
        set { SetProperty(ref upgradeButton, value); }
    }
    BooleanEvent upgradeFxEvent = new BooleanEvent();
    public BooleanEvent UpgradeFxEvent {
        get { return upgradeFxEvent; }
        set { SetProperty(ref upgradeFxEvent, value); }
    }
    public float StoneFillAmount {
        get { return stoneFillAmount; }
        // Unlike the SetProperty setters, this notifies on every assignment, even when the value
        // is the same.
        set {
            stoneFillAmount = value;
            NotifyPropertyChanged("StoneFillAmount");
        }
    }
    public ObservableList<RunesEffectModel> RunesEffectList {
        get { return runesEffectList; }
        set { SetProperty(ref runesEffectList, value); }
    }
    /// <summary>
    /// 技能组图标名
    /// </summary>
    public string ActiveSkillIcon {
        get {
            return currentSelectMecha.ActiveSkillIconName;
        }
    }
    /// <summary>
    /// 当前符文石等级
    /// </summary>
    public int CurrentRunesLevel {
        get {
            return currentSelectMecha.RunesLevel;
        }
    }
    /// <summary>
    /// 熔炼最大等级
    /// </summary>
    public int MaxRunesLevel {
        get {
            return currentSelectMecha.RunesMaxLevel;
        }
    }
    public string RunesCostIconName {
        get { return currentSelectMecha.RunesCostIconName; }
    }
    public string RunesCost {
        get {
            var cost = currentSelectMecha.RunesCostPrice;
            return $"{cost}附魔";
        }
    }
    public string FinalRunesCostIconName {
        get { return currentSelectMecha.FinalRunesCostIconName; }
    }
    public string FinalRunesCost {
        get {
            return currentSelectMecha.FinalRunesCostPrice.ToString();
        }
    }
    public string FinalRunesCostFormat{
        get{
            // For CNY the hint text is formatted with the price only; for any other currency it
            // gets the icon name first and then the price.
            if(currentSelectMecha.FinalRunesCostType == CurrencyType.CNY){
                var formart = GameDataSet.GetHintText("FinalRuneMax_CNY_Text");
                return string.Format(formart,FinalRunesCost);
            }
            else {
                var formart = GameDataSet.GetHintText("FinalRuneMaxText");
                return string.Format(formart,FinalRunesCostIconName,FinalRunesCost);
            }
        }
    }
    public bool IsRunesMaxLevel {
        get {
            return currentSelectMecha.IsRunesLevelMax;
        }
    }
    public string NextRunesEffectDesc {
        get {
            return currentSelectMecha.NextRunesEffectDesc;
        }
    }
    /// <summary>
    /// 技能组名称
    /// </summary>
    public string ActiveSkillName {
        get {
            return currentSelectMecha.ActiveSkillName;
        }
    }
    /// <summary>
    /// 升级所需要的符文石描述
    /// </summary>
    public string RunesStoneCostDesc {
        get {
            // At max level this returns an empty string and leaves StoneFillAmount unchanged.
            if (IsRunesMaxLevel) {
                return string.Empty;
            }
            var cost = currentSelectMecha.CurrentRunesLevelStoneData;
            var count = BagManager.Instance.GetFragmentItemCount(cost.ItemID);
            // Short of the price, the count is drawn in red and the bar shows the fraction: 3
            // stones against a price of 5 gives "3/5" and a fill of 0.6.
            if (count < cost.Price) {
                // A zero price is checked before dividing; it sets the bar to empty.
                if (cost.Price == 0) {
                    StoneFillAmount = 0;
                }
                else {
                    StoneFillAmount = Mathf.Clamp01((float)count / cost.Price);
                }
                return $"<color=red>{count}</color>/{cost.Price}";
            }
            // When the count meets or exceeds the price, the bar is full and the count is drawn in
            // green, e.g. 7 against 5 gives "7/5".
            StoneFillAmount = 1;
            return $"<color=green>{count}</color>/{cost.Price}";
        }
    }
    /// <summary>
    /// 魔炉级别
    /// </summary>
    public int CurrentMechaRunesLevel {
        get {
            return currentSelectMecha.RunesLevel;
        }
    }
    #endregion

    #region CommandAction

    public ICommand UpgradeRunesCommand { get; private set; }
    public ICommand FinalUpgradeCommand { get; private set; }

    public ICommand CloseRunesCommand { get; private set; }
    #endregion

    private void Start() {
        UpgradeRunesCommand = new RelayCommand(this.UpgradeMechaRunesAction);
        FinalUpgradeCommand = new RelayCommand(this.UpgradeMechaRunesFinalAction);
        CloseRunesCommand = new RelayCommand(this.CloseRunesPanel);
        MessageBoxManager.Instance.RegisterStateEvent("MechaRunesMessageBox", this.EnterPanel, this.ExitPanel);
        BindUtility.AddSource(this, BindName);
    }

    private void OnDestroy() {
        if (MessageBoxManager.Instance) {
            MessageBoxManager.Instance.UnregisterStateEvent("MechaRunesMessageBox", this.EnterPanel, this.ExitPanel);
        }
        BindUtility.RemoveSource(this);
    }
    private void ExitPanel() {
        currentSelectMecha = null;
        var clientSevice = ClientService.Instance;
        // Only the mecha and the reply handler are cleared here; RunesEffectList keeps the last
        // mecha's list until the next EnterPanel.
        clientSevice.ReplyUpgradeRunesItemEvent -= clientService_ReplyRunesItemEvent;
    }

    private void EnterPanel() {
        var charcter = BagManager.Instance.CurrentCharacterItem;
        currentSelectMecha = BagManager.Instance.MechaItemDic[charcter.MechaID];
        var clientSevice = ClientService.Instance;
        clientSevice.ReplyUpgradeRunesItemEvent += clientService_ReplyRunesItemEvent;
        // The panel binds the mecha's own effect list, assigned through the property, rather than
        // building a new one.
        RunesEffectList = currentSelectMecha.RunesEffectList;
        NotifyAllPropertiesChanged();
    }
    private void UpgradeMechaRunesAction() {
        if (currentSelectMecha.IsOwnItem) {
            UpgradeButton++;
            UpgradeButton = 0;
            // This call passes false; the final action passes true, and that is the only
            // difference between the two requests.
            ClientService.Instance.ServerService.UpgradeRunesItem(currentSelectMecha.ItemID, false);
        }
    }

    private void UpgradeMechaRunesFinalAction() {
        if (currentSelectMecha.IsOwnItem) {
            ClientService.Instance.ServerService.UpgradeRunesItem(currentSelectMecha.ItemID, true);
        }
    }
    private void clientService_ReplyRunesItemEvent(InventoryResult result) {
        switch (result) {
            default:
                break;
            case InventoryResult.Success: {
                    // Renotifying re-reads RunesStoneCostDesc, which refreshes StoneFillAmount;
                    // the reward popup then gets the active skill icon and the current rune effect
                    // text.
                    NotifyAllPropertiesChanged();
                    UpgradeFxEvent.Invoke(true);
                    InstanceManager.Instance.generalReward.EnchantSuccess(currentSelectMecha.ActiveSkill.SkillIconName,currentSelectMecha.CurrentRunesEffectDesc);
                    PlayUpgradeAudio();
                    break;
                }

        }
    }
    private void CloseRunesPanel() {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("MechaRunesMessageBox", true);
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
            GameAudioManager.GetInstance().PlayeInterruptSingleAudio(AudioName.Upgrade);
        }
    }
    #endregion
}
