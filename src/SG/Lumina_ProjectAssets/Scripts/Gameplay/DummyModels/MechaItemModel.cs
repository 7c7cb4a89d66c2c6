/*
 * View model for a mecha. It joins the static item row, its upgrade, evolve and runes rows from
 * GameDataSet, and the player's MechaItem message, then derives stats, costs and skill texts for
 * the current level, star level and runes level. The constructor builds a message at the item's
 * initial levels. SetMechaItemMsg swaps in the player's message, reloads data, builds the runes
 * effect list and subscribes to changes. When a level changes, the handler re-announces every
 * property, syncs the dependent state and refreshes GameDataManager. Modify adds unlocked runes
 * effects, attack and defense into a GameDataSourceModel.
 */
using System;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class MechaItemModel : BindableObject, IDataModifier, IActiveSkillOwner
{
    Gravity.IxvoVia.MechaItemData nestMechaItemData;
    public Gravity.IxvoVia.MechaItemData NestMechaItemData
    {
        get { return nestMechaItemData; }
    }

    Gravity.IxvoVia.MechaItemUpgradeData nestMechaUpgradeItemData;
    public Gravity.IxvoVia.MechaItemUpgradeData NestMechaUpgradeItemData
    {
        get { return nestMechaUpgradeItemData; }
    }

    Gravity.IxvoVia.MechaEvolveUpgradeData nestMechaEvolveItemData;
    public Gravity.IxvoVia.MechaEvolveUpgradeData NestMechaEvolveItemData
    {
        get { return nestMechaEvolveItemData; }
    }

    Gravity.IxvoVia.MechaRunesData nestMechaRunesItemData;
    public Gravity.IxvoVia.MechaRunesData NestMechaRunesItemData
    {
        get { return nestMechaRunesItemData; }
    }

    Gravity.IxvoVia.ActiveSkillItemData nestActiveSkillData;
    public Gravity.IxvoVia.ActiveSkillItemData NestActiveSkillData
    {
        get { return nestActiveSkillData; }
    }

    ActiveSkillModel nestActiveSkillModel;
    public ActiveSkillModel NestActiveSkillModel
    {
        get { return nestActiveSkillModel; }
    }

    AbilitySkillModel nestRunesSkillModel;
    public AbilitySkillModel NestRunesSkillModel
    {
        get { return nestRunesSkillModel; }
    }

    /// <summary>
    /// Level, star and runes getters all read this message, so after SetMechaItemMsg they follow
    /// the player's state.
    /// </summary>
    Gravity.IxvoVia.MechaItem nestMechaItemMsg;
    public Gravity.IxvoVia.MechaItem NestMechaItemMsg
    {
        get { return nestMechaItemMsg; }
    }

    public ActiveSkillModel ActiveSkill
    {
        get { return nestActiveSkillModel; }
    }

    bool showRedPoint;
    public bool ShowRedPoint
    {
        get { return showRedPoint; }
        set { SetProperty(ref showRedPoint, value, "ShowRedPoint"); }
    }

    public bool IsNew
    {
        get { return nestMechaItemMsg.IsNew; }
    }

    public int Level
    {
        get { return nestMechaItemMsg.Level; }
    }
    public int MaxLevel
    {
        get { return nestMechaUpgradeItemData.MaxLevel; }
    }
    /// <summary>
    /// Exact integer equality with the upgrade row's MaxLevel.
    /// </summary>
    public bool IsMaxLevel
    {
        get { return Level == MaxLevel; }
    }

    public int InitLevel 
    { 
        get 
        { 
            return nestMechaItemData.InitLevel; 
        } 
    }

    /// <summary>
    /// Reads the attack column at the current level. NextAttack and IsAttackMax build on this
    /// value.
    /// </summary>
    public float Attack 
    { 
        get 
        { 
            return nestMechaUpgradeItemData.Attack.GetValue(Level);
        } 
    }
    public float MaxAttack
    {
        get { return nestMechaUpgradeItemData.MaxAttack; }
    }

    /// <summary>
    /// Uses a tolerance of 0.001, so small float rounding in the column still counts as reaching
    /// the cap.
    /// </summary>
    public bool IsAttackMax
    {
        get { return MathUtility.Approximately(Attack, MaxAttack, 0.001f); }
    }

    /// <summary>
    /// Returns the value one level up, or the current value once attack matches MaxAttack, so the
    /// UI shows no gain at the cap. For example, at Level 4 below the cap it reads GetValue(5).
    /// </summary>
    public float NextAttack
    {
        get
        {
            int nextLevel = Level + 1;
            if (IsAttackMax)
            {
                return nestMechaUpgradeItemData.Attack.GetValue(Level);
            }
            else
            {
                return nestMechaUpgradeItemData.Attack.GetValue(nextLevel);
            }
        }
    }

    public float Defense 
    {
        get
        {
            return nestMechaUpgradeItemData.Defense.GetValue(Level);
        }
    }

    public int MaxDefense
    {
        get { return nestMechaUpgradeItemData.MaxDefense; }
    }

    /// <summary>
    /// MaxDefense is an int and is compared with the float Defense within 0.001.
    /// </summary>
    public bool IsDefenseMax
    {
        get { return MathUtility.Approximately(Defense, MaxDefense, 0.001f); }
    }

    /// <summary>
    /// Same rule as NextAttack, applied to the defense column.
    /// </summary>
    public float NextDefense
    {
        get
        {
            int nextLevel = Level + 1;
            if (IsDefenseMax)
            {
                return nestMechaUpgradeItemData.Defense.GetValue(Level);
            }
            else
            {
                return nestMechaUpgradeItemData.Defense.GetValue(nextLevel);
            }
        }
    }

    public string MechaName
    {
        get { return nestMechaItemData.Name; }
    }

    public string IconName
    {
        get { return nestMechaItemData.IconName; }
    }

    public string GradeImageName
    {
        get { return PlayerCharacter.GetGradeIconName(nestMechaItemData.Grade); }
    }

    public int FightingCapacity
    {
        get { 
            return nestMechaUpgradeItemData.FightingCapacity.GetValue(Level);
        }
    }

    public string ActiveSkillType
    {
        get { return nestMechaItemData.ActiveSkillID; }
    }

    public string ActiveSkillName 
    {
        get { return nestActiveSkillModel.SkillDescName; }
    }
    public string ActiveSkillIconName
    {
        get { return nestActiveSkillModel.SkillIconName; }
    }

    public float ActiveSkillCoolDown
    {
        get { return nestActiveSkillModel.Value; }
    }

    public float NextSkillCoolDown
    {
        get { return nestActiveSkillModel.NextValue; }
    }

    public bool IsCoolDownTimeMax
    {
        get { return nestActiveSkillModel.IsCoolDownTimeMax; }
    }

    public string ActiveSkillBasieDesc {
        get { return nestActiveSkillModel.BasicSkillDesc;}
    }

    /// <summary>
    /// AttackIDs is indexed by the number of stars gained above the initial star level. With
    /// InitStarLevel 2 and StarLevel 4 the index is 2, the third entry. A missing attack row gives
    /// an empty string.
    /// </summary>
    public string AttackDesc
    {
        get {
            int starIndex = this.StarLevel - this.InitStarLevel;

            string attackID = NestMechaEvolveItemData.AttackIDs[starIndex];

            AttackData attackData = GameDataSet.Instance.GetAttackData(attackID);

            return attackData != null ? attackData.Description : string.Empty;
        }
    }

    /// <summary>
    /// Looks one star ahead, but clamps the index at MaxStarLevel − InitStarLevel. With init 1, max
    /// 5 and star 5, index 5 is clamped to 4, so the result matches AttackDesc.
    /// </summary>
    public string AttackNextDesc
    {
        get {

            int starIndex = this.StarLevel - this.InitStarLevel + 1;

            if (starIndex > this.MaxStarLevel - InitStarLevel) {
                starIndex = MaxStarLevel - InitStarLevel;
            }

            string attackID = NestMechaEvolveItemData.AttackIDs[starIndex];

            AttackData attackData = GameDataSet.Instance.GetAttackData(attackID);

            return attackData != null ? attackData.Description : string.Empty;
        }

    }

    public string AttackSkillName
    {
        get {

            int starIndex = this.StarLevel - this.InitStarLevel;

            string attackID = NestMechaEvolveItemData.AttackIDs[starIndex];

            AttackData attackData = GameDataSet.Instance.GetAttackData(attackID);

            return attackData != null ? attackData.Title : string.Empty;
        }
    }

    public string NextAttackSkillName
    {
        get {

            // NextStarLevel is already capped at MaxStarLevel, so at the top star this names the
            // current attack.
            int starIndex = this.NextStarLevel - this.InitStarLevel;

            string attackID = NestMechaEvolveItemData.AttackIDs[starIndex];

            AttackData attackData = GameDataSet.Instance.GetAttackData(attackID);

            return attackData != null ? attackData.Title : string.Empty;
        }
    }

    public string AttackSkillIconName
    {
        get {

            int starIndex = this.StarLevel - this.InitStarLevel;

            string attackID = NestMechaEvolveItemData.AttackIDs[starIndex];

            AttackData attackData = GameDataSet.Instance.GetAttackData(attackID);

            return attackData != null ? attackData.IconName : string.Empty;
        }
    }

  
    public string ItemID
    {
        get { return nestMechaItemData.ItemID; }
    }

    public ItemType ItemType
    {
        get { return nestMechaItemData.ItemType; }
    }

    public string CharacterID
    {
        get { return nestMechaItemData.CharacterID; }
    }

    /// <summary>
    /// An item counts as owned when its message carries a non-empty ItemID. IsLock, IsRunesUnlocked
    /// and IsEvolveUnlocked all depend on this.
    /// </summary>
    public bool IsOwnItem
    {
        get { return !string.IsNullOrEmpty(nestMechaItemMsg.ItemID); }
    }

    public string AssetName
    {
        get { return nestMechaItemData.AssetName; }
    }

    /// <summary>
    /// Uses the first payment in the character's purchase row, cast to int.
    /// BuyCharacterCurrencyIcon reads the currency from that same payment.
    /// </summary>
    public int BuyCharacterCost
    {
        get {

            CharacterItemData characterItemData = GameDataSet.Instance.GetCharacterItemData(CharacterID);

            int price = (int)characterItemData.Payments[0].Price;
            return price;
        }
    }

    public string BuyCharacterCurrencyIcon
    {
        get {

            CharacterItemData characterItemData = GameDataSet.Instance.GetCharacterItemData(CharacterID);

            CurrencyType currencyType = characterItemData.Payments[0].Currency;

            return PlayerCharacter.ConvertMoneyTypeToIconName(currencyType);
        }
    }


    /// <summary>
    /// The upgrade currency and UpgradeCostPrice both come from the CurrencyColumn entry for the
    /// current level.
    /// </summary>
    public CurrencyType UpgradeCostType
    {
        get { return nestMechaUpgradeItemData.CurrencyColumn.GetValue(Level).Currency; }
    }

    public string UpgradeCostIconName
    {
        get {
            return PlayerCharacter.ConvertMoneyTypeToIconName(UpgradeCostType);
        }
    }

    public int UpgradeCostPrice
    {
        get { return (int)nestMechaUpgradeItemData.CurrencyColumn.GetValue(Level).Price; }
    }


    public int StarLevel
    {
        get { return nestMechaItemMsg.StarLevel; }
    }
    public int NextStarLevel
    {
        get { return Math.Min(nestMechaItemMsg.StarLevel + 1, MaxStarLevel); }
    }
    public int MaxStarLevel
    {
        get { return nestMechaEvolveItemData.MaxStarLevel; }
    }
    public int InitStarLevel
    {
        get { return nestMechaItemData.InitStarLevel; }
    }
    public bool IsMaxStarLevel
    {
        get { return StarLevel == MaxStarLevel; }
    }

    public int UnlockEvolveLevel
    {
        get { return nestMechaItemData.UnlockEvoleLevel; }
    }

    public int UnlockRunesLevel
    {
        get 
        {
            return nestMechaItemData.UnlockRunesLevel; 
        }
    }

    /// <summary>
    /// Evolve costs use the same star index as AttackDesc, StarLevel − InitStarLevel.
    /// EvolveCurrencyCostPrice and EvolveCostFragments share it.
    /// </summary>
    public CurrencyType EvolveCurrencyCostType
    {
        get
        {
            int starIndex = this.StarLevel - this.InitStarLevel;
            return nestMechaEvolveItemData.CostColumn[starIndex].Currency;
        }
    }

    public string CostEvolveIconName
    {
        get
        {
            return PlayerCharacter.ConvertMoneyTypeToIconName(EvolveCurrencyCostType);
        }
    }

    public int EvolveCurrencyCostPrice
    {
        get
        {
            int starIndex = this.StarLevel - this.InitStarLevel;
            return (int)nestMechaEvolveItemData.CostColumn[starIndex].Price;
        }
    }

    public MechaEvolveCosts EvolveCostFragments
    {
        get
        {
            int starIndex = this.StarLevel - this.InitStarLevel;
            return nestMechaEvolveItemData.CostFramentColumn[starIndex];
        }
    }

    public CurrencyType FinalEvolveCostType
    {
        get { return nestMechaEvolveItemData.FinalEvolvePayment.Currency; }
    }

    public string FinalEvolveCostIconName
    {
        get
        {
            return PlayerCharacter.ConvertMoneyTypeToIconName(FinalEvolveCostType);
        }
    }

    public int FinalEvolveCostPrice
    {
        get { return (int)nestMechaEvolveItemData.FinalEvolvePayment.Price; }
    }

    public int RunesLevel
    {
        get { return nestMechaItemMsg.RunesLevel; }
    }

    public int RunesMaxLevel
    {
        get { return nestMechaRunesItemData.MaxRunesLevel; }
    }

    public int RunesInitLevel
    {
        get { return nestMechaItemData.InitRunesLevel; }
    }

    public bool IsRunesLevelMax
    {
        get { return RunesLevel == RunesMaxLevel; }
    }

    /// <summary>
    /// Requires ownership and Level ≥ UnlockRunesLevel. For example, Level 19 with an unlock level
    /// of 20 gives false.
    /// </summary>
    public bool IsRunesUnlocked
    {
        get
        {
            bool isUnlocked = false;
            if (IsOwnItem)
            {
                if(Level >= nestMechaItemData.UnlockRunesLevel)
                {
                    isUnlocked = true;
                }
            }

            return isUnlocked;
        }
    }

    /// <summary>
    /// At max runes level there is no next step, so the type falls back to Gold and RunesCostPrice
    /// returns 0. Otherwise the cost comes from CostColumn at RunesLevel − RunesInitLevel.
    /// </summary>
    public CurrencyType RunesCostType
    {
        get
        {
            if (RunesMaxLevel == RunesLevel)
            {
                return CurrencyType.Gold;
            }
            int starIndex = this.RunesLevel - RunesInitLevel;
            return nestMechaRunesItemData.CostColumn[starIndex].Currency;
        }
    }

    public string RunesCostIconName
    {
        get
        {
            return PlayerCharacter.ConvertMoneyTypeToIconName(RunesCostType);
        }
    }

    public int RunesCostPrice
    {
        get
        {
            if (RunesLevel == RunesMaxLevel)
            {
                return 0;
            }
            int starIndex = RunesLevel - RunesInitLevel;
            return (int)nestMechaRunesItemData.CostColumn[starIndex].Price;
        }
    }

    public CurrencyType FinalRunesCostType
    {
        get { return nestMechaRunesItemData.FinalRunesPayment.Currency; }
    }

    public string FinalRunesCostIconName
    {
        get
        {
            return PlayerCharacter.ConvertMoneyTypeToIconName(FinalRunesCostType);
        }
    }

    /// <summary>
    /// Returns 0 once runes are at max level; the final payment's Currency is still reported by
    /// FinalRunesCostType.
    /// </summary>
    public int FinalRunesCostPrice
    {
        get {
            if (RunesLevel == RunesMaxLevel)
            {
                return 0;
            }
            return (int)nestMechaRunesItemData.FinalRunesPayment.Price;

        }
    }

    /// <summary>
    /// Matches only the effect whose unlockLevel equals RunesLevel exactly. It returns empty when
    /// no effect unlocks at that level, even if earlier ones are owned. RunesEffectList is built
    /// only by SetMechaItemMsg.
    /// </summary>
    public string CurrentRunesEffectDesc
    {
        get
        {
            foreach (var item in this.RunesEffectList)
            {
                if (item.unlockLevel == this.RunesLevel)
                {
                    return item.SkillDescInfo;
                }

            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Like CurrentRunesEffectDesc, but for the effect that unlocks at RunesLevel + 1.
    /// </summary>
    public string NextRunesEffectDesc
    {
        get
        {
            foreach (var item in this.RunesEffectList)
            {
                if (item.unlockLevel == this.RunesLevel+1)
                {
                    return item.SkillDescInfo;
                }
            }

            return string.Empty;
        }
    }
        
    /// <summary>
    /// Fragment cost for the current runes step, using the same index as RunesCostPrice but with no
    /// max-level guard.
    /// </summary>
    public MechaFragment CurrentRunesLevelStoneData
    {
        get
        {
            int runesIndex = this.RunesLevel - this.RunesInitLevel;
            return this.NestMechaRunesItemData.CostFragmentColumn[runesIndex];
        }
    }

    ObservableList<RunesEffectModel> runesEffectList;
    public ObservableList<RunesEffectModel> RunesEffectList
    {
        get { return runesEffectList; }
        set { SetProperty(ref runesEffectList, value, "RunesEffectList"); }
    }

    public bool IsLock
    {
        get { return !IsOwnItem; }
    }

    ICommand selectCommand;
    public ICommand SelectCommand
    {
        get { return selectCommand; }
        set { SetProperty(ref selectCommand, value, "SelectCommand"); }
    }
    bool isSelect = false;
    public bool IsSelect
    {
        get { return isSelect; }
        set { SetProperty(ref isSelect, value, "IsSelect"); }
    }

    public bool isEquiped = false;
    public bool IsEquiped
    {
        get { return isEquiped; }
        set { SetProperty(ref isEquiped, value, "IsEquiped"); }
    }

    /// <summary>
    /// The message starts at the item's initial runes, star and level, so derived indexes such as
    /// StarLevel − InitStarLevel start at 0.
    /// </summary>
    public MechaItemModel(Gravity.IxvoVia.MechaItemData mechaItemData)
    {
        nestMechaItemData = mechaItemData;
        nestMechaItemMsg = new MechaItem();
        nestMechaItemMsg.RunesLevel = mechaItemData.InitRunesLevel;
        nestMechaItemMsg.StarLevel = mechaItemData.InitStarLevel;
        nestMechaItemMsg.Level = mechaItemData.InitLevel;

        InitData();
    }

    /// <summary>
    /// Replaces the passed-in row with the table's row for its ID before loading the upgrade,
    /// evolve and runes rows. The active skill is then resolved in three steps: the skill row by
    /// ActiveSkillID, the info row by that skill's type, and a new model capped at this mecha's
    /// MaxLevel. Each call creates a fresh ActiveSkillModel.
    /// </summary>
    void InitData()
    {
        GameDataSet gameDataSet = GameDataSet.Instance;
        nestMechaItemData = gameDataSet.GetMechaItemData(nestMechaItemData.ItemID);
        nestMechaUpgradeItemData = gameDataSet.GetMechaItemUpgradeData(nestMechaItemData.ItemID);
        nestMechaEvolveItemData = gameDataSet.GetMechaEvolveUpgradeData(nestMechaItemData.ItemID);
        nestMechaRunesItemData = gameDataSet.GetMechaRunesUpgradeData(nestMechaItemData.ItemID);

        NotifyPropertyChanged("StarLevel");
        NotifyPropertyChanged("AttackType");
        NotifyPropertyChanged("AttackNextType");

        // 主动技能
        nestActiveSkillData = gameDataSet.GetActiveSkillItemData(nestMechaItemData.ActiveSkillID);
        ActiveSkillInfoItemData activeSkillInfoItemData = gameDataSet.GetActiveSkillInfoItemData(nestActiveSkillData.ActiveSkillType);
        nestActiveSkillModel = new ActiveSkillModel(activeSkillInfoItemData, nestActiveSkillData);
        nestActiveSkillModel.MaxLevel = this.MaxLevel;

        NotifyPropertyChanged("EvolveCostFragments");
    }

    /// <summary>
    /// The new message is assigned before InitRunesEffect, which reads RunesLevel from it. After
    /// all properties are announced, the rebuilt skill model is set to the message's level.
    /// </summary>
    public void SetMechaItemMsg(Gravity.IxvoVia.MechaItem msg)
    {
        nestMechaItemMsg = msg;
        InitData();
        nestMechaItemMsg.PropertyChanged += nestMechaItemMsg_PropertyChanged;
        InitRunesEffect();
        NotifyAllPropertiesChanged();
        ActiveSkill.Level = msg.Level;
    }

    /// <summary>
    /// Evolve unlock checks the owning character's level, not the mecha's. For example, a character
    /// at level 30 with UnlockEvoleLevel 30 unlocks evolve on an owned mecha.
    /// </summary>
    public bool IsEvolveUnlocked(CharacterItemModel character)
    {
        bool isUnlocked = false;
        if (IsOwnItem)
        {
            if (character.Level >= nestMechaItemData.UnlockEvoleLevel)
            {
                isUnlocked = true;
            }
        }

        return isUnlocked;
    }

    /// <summary>
    /// A Level change also syncs the active skill's level. A RunesLevel change re-evaluates runes
    /// effect states, and UpdateRunesEffectState refreshes GameDataManager itself as well. An IsNew
    /// change is only raised again under this model's name.
    /// </summary>
    void nestMechaItemMsg_PropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "Level")
        {
            NotifyAllPropertiesChanged();
            ActiveSkill.Level = this.Level;
            GameDataManager.GetInstance().Refresh();
        }

        if (propertyName == "StarLevel")
        {
            NotifyAllPropertiesChanged();
            GameDataManager.GetInstance().Refresh();
        }

        if (propertyName == "RunesLevel")
        {
            NotifyAllPropertiesChanged();
            UpdateRunesEffectState();
            GameDataManager.GetInstance().Refresh();
        }
        else if (propertyName == "IsNew")
        {
            NotifyPropertyChanged("IsNew");
        }
    }

    /// <summary>
    /// Builds one entry per MechaRunesEffect row, in table order. At runes level 2, effects
    /// unlocking at 1 and 2 are CurrentOwn, at 3 NextEffect, and at 4 Locked. IsLocked is true for
    /// both NextEffect and Locked entries.
    /// </summary>
    void InitRunesEffect()
    {

        RunesEffectList = new ObservableList<RunesEffectModel>();

        int runesLevel = RunesLevel;

        for (int i = 0; i < nestMechaRunesItemData.MechaRunesEffect.Count; i++)
        {
            var runesEffect = nestMechaRunesItemData.MechaRunesEffect[i];
            RunesEffectState state = RunesEffectState.Locked;

            if (runesEffect.UnlockLevel <= runesLevel)
            {
                state = RunesEffectState.CurrentOwn;
            }
            else if (runesEffect.UnlockLevel == runesLevel + 1)
            {
                state = RunesEffectState.NextEffect;
            }

            bool isLocked = runesEffect.UnlockLevel > runesLevel;

            var passiveSkillInfo = GameDataSet.Instance.GetAbilitySkillInfoItemData(runesEffect.EffectType);

            RunesEffectModel item = new RunesEffectModel(passiveSkillInfo, state);
            item.Value = runesEffect.Value;
            item.IsLocked = isLocked;
            item.unlockLevel = runesEffect.UnlockLevel;
            runesEffectList.Add(item);
        }
    }

    /// <summary>
    /// Applies the same state rules to the existing entries in place, so bound items update without
    /// the list being rebuilt.
    /// </summary>
    void UpdateRunesEffectState()
    {
        int runesLevel = RunesLevel;

        for (int i = 0; i < runesEffectList.Count; i++)
        {
            var item = runesEffectList[i];
            RunesEffectState state = RunesEffectState.Locked;

            if (item.unlockLevel <= runesLevel)
            {
                state = RunesEffectState.CurrentOwn;
            }
            else if (item.unlockLevel == runesLevel + 1)
            {
                state = RunesEffectState.NextEffect;
            }

            bool isLocked = item.unlockLevel > runesLevel;

            runesEffectList[i].EffectState = state;
            runesEffectList[i].IsLocked = isLocked;
        }

        GameDataManager.GetInstance().Refresh();
    }

    /// <summary>
    /// Adds onto whatever the source already holds: each unlocked effect's Value goes to its
    /// skill-type parameter, current Attack to MechaAttackScale, and current Defense to
    /// TransformExtraDuration. Calling it twice therefore adds everything twice.
    /// </summary>
    public void Modify(GameDataSourceModel sourceModel)
    {
        foreach (var item in runesEffectList)
        {
            if (item.IsLocked == false)
            {
                var value = sourceModel.GetFloatParameter(item.PassiveSkillType);
                sourceModel.SetFloatParameter(value + item.Value, item.PassiveSkillType);
            }
        }

        var attackEffect = sourceModel.GetFloatParameter(ModifyDataType.MechaAttackScale);
        sourceModel.SetFloatParameter(attackEffect + this.Attack, ModifyDataType.MechaAttackScale);

        var defense = sourceModel.GetFloatParameter(ModifyDataType.TransformExtraDuration);
        sourceModel.SetFloatParameter((defense + this.Defense), ModifyDataType.TransformExtraDuration);
    }

}
