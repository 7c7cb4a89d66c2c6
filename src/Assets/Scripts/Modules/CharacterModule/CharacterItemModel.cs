/*
 * Models one playable character for UI binding and for stat application. The constructor pulls the
 * upgrade data, the active skill records and the attack data from GameDataSet using keys from the
 * config record. It then builds an ActiveSkillModel capped at the character's MaxLevel and starts
 * with a level-1 CharacterItem. Nearly every stat shown is a lookup in the upgrade tables at the
 * current Level. So when SetCharacterItemModelMsg installs real player state, or that message's
 * Level changes, the handler re-raises change notices for the derived properties, refreshes
 * GameDataManager and syncs the skill level. Modify adds HP, attack and skill attack scale into a
 * shared GameDataSourceModel, and CompareTo sorts owned characters first, then higher grade.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.DevTools.MessageSystem;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>
/// 角色类
/// </summary>
public class CharacterItemModel : BindableObject, IComparable, IGrowthUpItemModel, IShowItem, IDataModifier, IActiveSkillOwner
{
    #region private member

    private CharacterItemData nestCharacterItemData;
    private CharacterItemUpgradeData nestCharacterItemUpgradeData;
    private ActiveSkillItemData nestActiveSkillItemData;
    /// <summary>
    /// Player's mutable state; replaced as a whole by SetCharacterItemModelMsg, and its Level
    /// drives every table lookup below.
    /// </summary>
    private CharacterItem nestCharacterItemMsg;
    private ActiveSkillModel nestSkillModel;

    private AttackData nestAttackData;

    //升级红点
    private bool showRedPoint;

    // 增加次数相应属性
    private int maxHpUpgradeTimes = 1; //最大生命值升级次数
    private int maxReloadSpeedUpgradeTimes = 1; //最大射速升级次数
    private int maxAmmoCountUpgradeTimes = 1; //最大子弹刷新度升级次数
    /// <summary>
    /// These upgrade counts start at 1 and are exposed only through getters; nothing in this class
    /// writes them afterward.
    /// </summary>
    private int curHpUpgradeTimes = 1; //当前显示生命值剩余次数
    private int nextHpUpgradeTimes = 1; //下个等级的生命值剩余次数
    private int curReloadSpeedUpgradeTimes = 1; //当前显示射速剩余次数
    private int nextReloadSpeedUpgradeTimes = 1; //下个等级的射速剩余次数
    private int curAmmoCountUpgradeTimes = 1; //当前显示子弹刷新度剩余次数
    private int nextAmmoCountUpgradeTimes = 1; //下个等级的子弹刷新度剩余次数

    private bool isSelect;
    private bool isEquiped;

    private ICommand selectCommand;

    #endregion

    #region constructor

    public CharacterItemModel(CharacterItemData characterItemData)
    {
        nestCharacterItemData = characterItemData;

        // Upgrade data must be loaded before the skill model is capped, because MaxLevel reads it.
        nestCharacterItemUpgradeData = GameDataSet.Instance.GetCharacterItemUpgradeData(nestCharacterItemData.ItemID);
        nestCharacterItemMsg = new CharacterItem();
        // Level 1 gives the table lookups a valid row before real player data arrives.
        nestCharacterItemMsg.Level = 1;
        
        nestActiveSkillItemData = GameDataSet.Instance.GetActiveSkillItemData(nestCharacterItemData.SkillID);
        // The skill info is looked up by the skill data's ActiveSkillType, so the skill data has
        // to be fetched first.
        ActiveSkillInfoItemData skillData = GameDataSet.Instance.GetActiveSkillInfoItemData(nestActiveSkillItemData.ActiveSkillType);
        nestSkillModel = new ActiveSkillModel(skillData, nestActiveSkillItemData);
        // Caps the skill's next-level lookups at the character's own max level.
        nestSkillModel.MaxLevel = MaxLevel;

        nestAttackData = GameDataSet.Instance.GetAttackData(nestCharacterItemData.AttackID);
    }
    #endregion
    
    #region public get property
    
    public ActiveSkillModel ActiveSkill
    {
        get { return nestSkillModel; }
    }

    /// <summary>
    /// 物品数据
    /// </summary>
    public CharacterItemData NestCharacterItemData
    {
        get { return nestCharacterItemData; }
    }

    /// <summary>
    /// 升级物品数据
    /// </summary>
    public CharacterItemUpgradeData NestCharacterItemUpgradeData
    {
        get { return nestCharacterItemUpgradeData; }
    }

    /// <summary>
    /// 技能数据
    /// </summary>
    public ActiveSkillItemData NestActiveSkillItemData
    {
        get { return nestActiveSkillItemData; }
    }

    /// <summary>
    /// 角色拥有数据
    /// </summary>
    public CharacterItem NestCharacterItemMsg
    {
        get { return nestCharacterItemMsg; }
    }

    /// <summary>
    /// 攻击方式数据
    /// </summary>
    public AttackData NestAttackData
    {
        get { return nestAttackData; }
    }

    /// <summary>
    /// 显示红点
    /// </summary>
    public bool ShowRedPoint
    {
        get
        {
            return this.showRedPoint;
        }
        set
        {
            this.SetProperty(ref this.showRedPoint, value, "ShowRedPoint");
        }
    }

    /// <summary>
    /// 质量底图icon
    /// </summary>
    public string IconBgName
    {
        get { return string.Empty; }
    }

    public string Grade
    {
        get { return PlayerCharacter.GetGradeIconName(nestCharacterItemData.Grade); }
    }

    /// <summary>
    /// 物品品质的spirit图片名称
    /// </summary>
    public string GradeImageName
    {
        get { return PlayerCharacter.GetGradeIconName(nestCharacterItemData.Grade); }
    }

    /// <summary>
    /// 星级 , 角色无星级概念
    /// </summary>
    public int StarLevel
    {
        get { return 0; }
    }

    /// <summary>
    /// 最大生命值升级次数
    /// </summary>
    public int MaxHpUpgradeTimes
    {
        get { return maxHpUpgradeTimes; }
    }
    /// <summary>
    /// 最大射速升级次数
    /// </summary>
    public int MaxReloadSpeedUpgradeTimes
    {
        get { return maxReloadSpeedUpgradeTimes; }
    }
    /// <summary>
    /// 最大子弹刷新度升级次数
    /// </summary>
    public int MaxAmmoCountUpgradeTimes
    {
        get { return maxAmmoCountUpgradeTimes; }
    }
    /// <summary>
    /// 当前显示生命值剩余次数
    /// </summary>
    public int CurHpUpgradeTimes
    {
        get { return curHpUpgradeTimes; }
    }
    /// <summary>
    /// 下个等级的生命值剩余次数
    /// </summary>
    public int NextHpUpgradeTimes
    {
        get { return nextHpUpgradeTimes; }
    }
    /// <summary>
    /// 当前显示射速剩余次数
    /// </summary>
    public int CurReloadSpeedUpgradeTimes
    {
        get { return curReloadSpeedUpgradeTimes; }
    }
    /// <summary>
    /// 下个等级的射速剩余次数
    /// </summary>
    public int NextReloadSpeedUpgradeTimes
    {
        get { return nextReloadSpeedUpgradeTimes; }
    }
    /// <summary>
    /// 当前显示子弹刷新度剩余次数
    /// </summary>
    public int CurAmmoCountUpgradeTimes
    {
        get { return curAmmoCountUpgradeTimes; }
    }
    /// <summary>
    /// 下个等级的子弹刷新度剩余次数
    /// </summary>
    public int NextAmmoCountUpgradeTimes
    {
        get { return nextAmmoCountUpgradeTimes; }
    }
    #endregion

    #region public propertis
    
    public bool IsNew
    {
        get { return nestCharacterItemMsg.IsNew;}
    }

    public int Level
    {
        get { return nestCharacterItemMsg.Level; }
    }

    public int MaxLevel
    {
        get { return nestCharacterItemUpgradeData.MaxLevel; }
    }

    public bool IsLevelMax
    {
        // Exact match with the table maximum; the next-level stats rely on their own max checks
        // instead of on this.
        get { return Level == MaxLevel; }
    }

    public int FightingCapacity
    {
        get { return nestCharacterItemUpgradeData.FightingCapacity.GetValue(Level); }
    }

    public int HP
    {
        get { return  nestCharacterItemUpgradeData.HP.GetValue(Level); }
    }

    public int MaxHP
    {
        get { return nestCharacterItemUpgradeData.MaxHP; }
    }

    public bool IsHPMax
    {
        // Full when the table HP at the current level equals MaxHP, using an exact integer
        // compare.
        get { return HP == MaxHP; }
    }

    public int NextHP
    {
        get
        {
            int level = this.Level + 1;

            // At full HP it returns the current level's HP, so the display shows no gain and the
            // row past the last level is not read; for example, if level 5 HP already equals
            // MaxHP, the level 5 value is returned rather than level 6.
            if (IsHPMax)
            {
                return nestCharacterItemUpgradeData.HP.GetValue(Level);
            }

            return nestCharacterItemUpgradeData.HP.GetValue(level); 
        }
    }

    public int Attack
    {
        get { return nestCharacterItemUpgradeData.Attack.GetValue(Level); }
    }

    public int MaxAttack
    {
        get { return nestCharacterItemUpgradeData.MaxAttack; }
    }

    /// <summary>
    /// 攻击力是否加满了
    /// </summary>
    public bool IsAttackMax
    {
        get { return Attack == MaxAttack; }
    }

    /// <summary>
    /// 下一级攻击力 (如果为最大值，返回值为自身)
    /// </summary>
    public int NextAttack
    {
        get
        {
            int level = Level + 1;
            // Same rule as NextHP: once Attack equals MaxAttack, the current level's value is
            // returned instead of reading the next row.
            if (IsAttackMax)
            {
                return nestCharacterItemUpgradeData.Attack.GetValue(Level);
            }

            return nestCharacterItemUpgradeData.Attack.GetValue(level);
        }
    }

    public string Name
    {
        get { return nestCharacterItemData.Name; }
    }

    public string IconName
    {
        get { return nestCharacterItemData.IconName; }
    }

    public string SkillType
    {
        get { return nestCharacterItemData.SkillID; }
    }

    public string SkillIconName
    {
        get { return nestSkillModel.SkillIconName; }
    }

    public string SkillName
    {
        get { return nestSkillModel.SkillDescName; }
    }

    public string SkillBasicDesc
    {
        get { return nestSkillModel.BasicSkillDesc; }
    }

    public string SkillDesc
    {
        get { return nestSkillModel.SkillDescInfo; }
    }

    public string Phrase
    {
        get { return nestCharacterItemData.Phrase; }
    }

    public string AttackIconName
    {
        get { return nestAttackData.IconName; }
    }

    public string AttackName
    {
        get { return nestAttackData.Title; }
    }

    public string AttackDesc
    {
        get { return nestAttackData.Description; }
    }

    public string AssetName
    {
        get { return nestCharacterItemData.AssetName; }
    }
	
	public ItemType ModelItemType
    {
        get { return nestCharacterItemData.ItemType; }
    }

    public string ItemID
    {
        get { return nestCharacterItemData.ItemID; }
    }

    public CharacterEnum CharacterType
    {
        get { return nestCharacterItemData.Character; }
    }

    public ItemType ItemType 
    {
        get { return nestCharacterItemData.ItemType; }
    }

    public string MechaID 
    {
        get { return nestCharacterItemData.MechaID; }
    }

    /// <summary>
    /// 是否是拥有的物品
    /// </summary>
    public bool IsOwnItem
    {
        get { return !string.IsNullOrEmpty(nestCharacterItemMsg.ItemID); }
    }

    #region 购买

    /// <summary>
    /// 购买的代价类型（目前只有）
    /// </summary>
    public CurrencyType BuyCharacterCostType
    {
        // Only the first payment entry supplies the buy currency and price, so Payments must hold
        // at least one entry.
        get { return nestCharacterItemData.Payments[0].Currency; }
    }

    /// <summary>
    /// 购买代价对应的icon
    /// </summary>
    public string BuyCharacterIconName
    {
        get 
        {
            return PlayerCharacter.ConvertMoneyTypeToIconName(BuyCharacterCostType);
        }
    }

    /// <summary>
    /// 购买的价格
    /// </summary>
    public int BuyCostPrice
    {
        get { return nestCharacterItemData.Payments[0].Price; }
    }

    #endregion 

    #region 升级

    /// <summary>
    /// 下一级跳转消耗的类型
    /// </summary>
    public CurrencyType UpgradeCostType
    {
        get
        {
            // The cost to rise from the current level is stored in the current level's row, so at
            // level 4 the row for 4 gives the price of reaching 5.
            return nestCharacterItemUpgradeData.Payments.GetValue(Level).Currency;
        }
    }
    
    public string UpgradeLevelCostIconName
    {
        get { return PlayerCharacter.ConvertMoneyTypeToIconName(UpgradeCostType); }
    }

    /// <summary>
    /// 升级当前等级的消耗金额
    /// </summary>
    public int UpgradeLevelCost
    {
        get 
        {
            return nestCharacterItemUpgradeData.Payments.GetValue(Level).Price;
        }
    }

    #endregion

    #endregion

    #region 角色技能
    public float SkillAttackScale
    {
        get
        {
            // Skill figures are forwarded from the active skill, whose level is kept equal to the
            // character level, so they track character upgrades.
            return ActiveSkill.ExtraValue;
        }
    }

    public float NextSkillAttackScale
    {
        get { return ActiveSkill.NextExtraValue; }
    }

    /// <summary>
    /// 冷却时间
    /// </summary>
    public float CoolDownTime
    {
        get { return ActiveSkill.Value; }
    }

    /// <summary>
    /// 下一级冷却时间
    /// </summary>
    public float NextCoolDownTime
    {
        get { return ActiveSkill.NextValue; }
    }

    /// <summary>
    /// 技能攻击值是否加满了
    /// </summary>
    public bool IsSkillAttackScaleMax
    {
        get { return ActiveSkill.IsParaMax;}
    }

    /// <summary>
    /// 冷却时间是否加满了
    /// </summary>
    public bool IsCoolDownTimeMax
    {
        get { return ActiveSkill.IsCoolDownTimeMax; }
    }
    #endregion
    
    #region public set property
    
    /// <summary>
    /// 是否被选中
    /// </summary>
    public bool IsSelect
    {
        get { return this.isSelect; }
        set
        {
            this.SetProperty(ref this.isSelect, value, "IsSelect");
        }
    }

    /// <summary>
    /// 是否已经装备上了
    /// </summary>
    public bool IsEquiped
    {
        get { return this.isEquiped; }
        set
        {
            this.SetProperty(ref this.isEquiped, value, "IsEquiped");
        }
    }

    /// <summary>
    /// 未拥有该角色（未开启）
    /// </summary>
    public bool IsLock
    {
        get { return !this.IsOwnItem; }
    }

    /// <summary>
    /// 角色选中命令
    /// </summary>
    public ICommand SelectCommand
    {
        get
        {
            return this.selectCommand;
        }

        set
        {
            this.SetProperty(ref this.selectCommand, value, "SelectCommand");
        }
    }

    #endregion
    
    #region method
    public void SetCharacterItemModelMsg(CharacterItem msg)
    {
        // A null message is ignored and the current state is kept.
        if (msg == null)
        {
            return;
        }

        // The old level is read before the swap so that a level jump goes through the same handler
        // as later changes; for example, replacing the level-1 default with a level-7 message runs
        // the handler with "Level".
        int oldLevel = this.nestCharacterItemMsg.Level;
        this.nestCharacterItemMsg = msg;

        if (oldLevel != msg.Level)
        {
            nestCharacterItemMsg_PropertyChanged(msg, "Level");
        }

        // Ownership and the new flag come from the new message, so views are told to re-read them.
        this.NotifyPropertyChanged("IsLock");
        this.NotifyPropertyChanged("IsNew");

        // Later Level and IsNew changes on the new message flow into this model.
        nestCharacterItemMsg.PropertyChanged += nestCharacterItemMsg_PropertyChanged;

        // Syncs the skill level even when the level did not change, so a fresh skill follows the
        // new message.
        ActiveSkill.Level = msg.Level;
    }

    void nestCharacterItemMsg_PropertyChanged(object obj, string propertyName)
    {
        // Every property derived from Level must be named here, or bound views keep showing the
        // old value; a new level-based property needs its own notice.
        if(propertyName == "Level")
        {
            NotifyPropertyChanged("Level");
            NotifyPropertyChanged("IsLevelMax");
            NotifyPropertyChanged("Attack");
            NotifyPropertyChanged("IsAttackMax");
            NotifyPropertyChanged("NextAttack");

            NotifyPropertyChanged("HP");
            NotifyPropertyChanged("IsHPMax");
            NotifyPropertyChanged("NextHP");

            NotifyPropertyChanged("FightingCapacity");

            NotifyPropertyChanged("UpgradeCostType");
            NotifyPropertyChanged("UpgradeLevelCost");

            // The manager instance is tested through its implicit bool conversion, so the refresh
            // is skipped when none exists.
            if (GameDataManager.GetInstance())
            {
                GameDataManager.GetInstance().Refresh();
            }

            // Keeps the skill's cooldown and extra value lookups on the same level as the
            // character.
            ActiveSkill.Level = Level;
        }
        else if (propertyName == "IsNew")
        {
            this.NotifyPropertyChanged("IsNew");
        }
    }

    #endregion

    #region interface ISkillItem implement

    /// <summary>
    /// 获取技能物品列表，一个物品可以有多个技能(CharacterItemModel 角色只有一个, TurretItemModel 涡轮可以有多个)
    /// </summary>
    /// <returns>The skill item list.</returns>
    public IList<ISkillModel> GetSkillItemList()
    {
        // Capacity of 1 because a character has one active skill; the list comes back empty if
        // there is no skill model.
        List<ISkillModel> abilitySkillModelList = new List<ISkillModel>(1);

        if (this.nestSkillModel != null)
            abilitySkillModelList.Add(this.nestSkillModel);

        return abilitySkillModelList;
    }

    public void Modify(GameDataSourceModel sourceModel)
    {
        //基础值
        float v = sourceModel.GetFloatParameter(ModifyDataType.Hp);
        // Additive, like the pet's Modify: the character's HP at its current level is added to
        // whatever the source already holds.
        sourceModel.SetFloatParameter(v + HP, ModifyDataType.Hp);

        v = sourceModel.GetFloatParameter(ModifyDataType.AttackPoint);
        sourceModel.SetFloatParameter(v + Attack, ModifyDataType.AttackPoint);
                    
        v = sourceModel.GetFloatParameter(ModifyDataType.SkillAttackScale);
        // Skill attack scale adds the active skill's ExtraValue at its current level.
        sourceModel.SetFloatParameter(v + ActiveSkill.ExtraValue, ModifyDataType.SkillAttackScale);
    }

    #endregion

    #region IComparable impl

    /// <summary>
    /// 已拥有的排前, 品质高的排前
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public int CompareTo(object obj)
    {
        // Owned characters sort before unowned ones, and then a higher Grade comes first; two
        // owned characters of equal grade return 0. If obj is not a CharacterItemModel, the cast
        // gives null and the member access throws, which is rethrown as a plain Exception with the
        // same message.
        try
        {
            var anotherCharacter = obj as CharacterItemModel;

            if (IsOwnItem && !anotherCharacter.IsOwnItem)
            {
                return -1;
            }
            else if (!IsOwnItem && anotherCharacter.IsOwnItem)
            {
                return 1;
            }

            if (this.nestCharacterItemData.Grade < anotherCharacter.nestCharacterItemData.Grade)
            {
                return 1;
            }
            else if (this.nestCharacterItemData.Grade > anotherCharacter.nestCharacterItemData.Grade)
            {
                return -1;
            }

            return 0;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    #endregion
}
