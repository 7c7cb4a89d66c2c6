/*
 * Models one pet (turret) item for UI binding and for stat application. The static config record
 * is fixed at construction, and InitData looks up the upgrade data, the fragment purchase data and
 * the passive skill from GameDataSet. Per-player state lives in a PetItem message that starts at
 * level 1 and star 1 until SetPetItemModelMsg replaces it. Level-driven values such as fighting
 * capacity and the score and coin scales are read from upgrade columns indexed by that message's
 * Level. Modify adds these scales, plus a revive bonus, into a shared GameDataSourceModel, and
 * CompareTo orders owned items first, then higher grade.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.DevTools.MessageSystem;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>
/// 涡轮类
/// </summary>
public class PetItemModel : BindableObject, IComparable, IGrowthUpItemModel, IShowItem, IDataModifier
{
    #region private member

    /// <summary>
    /// Config record, read but never changed by this class.
    /// </summary>
    private PetItemData nestPetItemData;
    /// <summary>
    /// Player's mutable item state; SetPetItemModelMsg replaces it as a whole.
    /// </summary>
    private PetItem nestPetItemMsg;
    private PetItemUpgradeData nestPetItemUpgradeData;
    private FragmentItemData nestBuyFragmentItemData;
    /// <summary>
    /// Built in InitData; its Level is kept equal to the item level by SetPetItemModelMsg and by
    /// the message's Level change handler.
    /// </summary>
    private PetSkillModel petSkillModel;
    private bool isSelect;
    private bool isEquiped;
    private bool showRedPoint;
    private ICommand selectCommand;
    private ICommand upgradeCommand;
    private ICommand upStarCommand;

    #endregion

    #region constructor
    public PetItemModel(PetItemData petItemData)
    {
        nestPetItemData = petItemData;
        nestPetItemMsg = new PetItem();
        // Default level 1 and star 1 give the table lookups a valid row before SetPetItemModelMsg
        // supplies real data.
        nestPetItemMsg.Level = 1;
        nestPetItemMsg.StarLevel = 1;

        // Must run after nestPetItemData is assigned, because every lookup in InitData is keyed by
        // that record.
        this.InitData();
    }
    #endregion
    
    #region public get property

    /// <summary>
    /// 被动技能
    /// </summary>
    public PetSkillModel PetSkillModel
    {
        get { return petSkillModel;}
    }

    /// <summary>
    /// 升级数据
    /// </summary>
    public PetItemUpgradeData NestPetItemUpgradeData
    {
        get {return nestPetItemUpgradeData;}
    }

    /// <summary>
    /// 基础数据（不能修改）
    /// </summary>
    public PetItemData NestPetItemData
    {
        get { return nestPetItemData; }
    }

    /// <summary>
    /// 角色物品 具有可变数据
    /// </summary>
    public PetItem NestPetItemMsg
    {
        get {return nestPetItemMsg;}
    }

    public FragmentItemData NestBuyFragmentItemData
    {
        get { return nestBuyFragmentItemData; }
    }

    public bool IsNew
    {
        get { return nestPetItemMsg.IsNew; }
    }

    public string IconName
    {
        get { return nestPetItemData.IconName; }
    }

    /// <summary>
    /// 是否是拥有的物品
    /// </summary>
    public bool IsOwnItem
    {
        // Ownership is inferred from a non-empty ItemID on the message; IsLock is just its
        // negation.
        get { return !string.IsNullOrEmpty(nestPetItemMsg.ItemID); }
    }

    /// <summary>
    /// 是否还未解锁
    /// </summary>
    public bool IsLock
    {
        get { return !this.IsOwnItem; }
    }

    /// <summary>
    /// 是否被选中
    /// </summary>
    public bool IsSelect
    {
        get {return this.isSelect;}
        set
        {
            this.SetProperty(ref this.isSelect, value, "IsSelect");
        }
    }

    /// <summary>
    /// 是否已经装备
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
    /// GameData文件名称
    /// </summary>
    public string AssetName
    {
        get { return nestPetItemData.AssetName;}
    }

    /// <summary>
    /// 品阶等级
    /// </summary>
    public int StarLevel
    {
        get { return nestPetItemMsg.StarLevel; }
    }

    /// <summary>
    /// 战斗力
    /// </summary>
    public int FightingCapacity
    {
        // Fighting capacity is the upgrade table value at the current level.
        get { return nestPetItemUpgradeData.FightingCapacity.GetValue(this.Level); } //数据来自配表.
    }

    /// <summary>
    /// 当前等级
    /// </summary>
    public int Level
    {
        get { return nestPetItemMsg.Level; }
    }

    /// <summary>
    /// 当前经验
    /// </summary>
    public int Exp
    {
        get { return nestPetItemMsg.Exp; }
    }

    /// <summary>
    /// 下一等级
    /// </summary>
    public int NextLevel
    {
        // Clamped to the table maximum: with MaxLevel 30 and Level 30, Min(31, 30) gives 30.
        get { return Math.Min(Level + 1, NestPetItemUpgradeData.MaxLevel); }
    }
    
    /// <summary>
    /// 是否等级满级
    /// </summary>
    public bool IsMaxLevel
    {
        get { return Level == NestPetItemUpgradeData.MaxLevel; }
    }

    /// <summary>
    /// 当前分数加成
    /// </summary>
    public float ScoreScale
    {
        get { return NestPetItemUpgradeData.ScoreScaleColumn.GetValue(this.Level); }
    }

    /// <summary>
    /// 当前金币加成
    /// </summary>
    public float CoinScale
    {
        get { return NestPetItemUpgradeData.CoinScaleColumn.GetValue(Level); }
    }

    /// <summary>
    /// 下个级别的分数加成(满级返回当前级别的加成)
    /// </summary>
    public float NextScoreScale
    {
        // At max level the lookup repeats the current level, so the next value equals the current
        // value and no gain is shown.
        get { return NestPetItemUpgradeData.ScoreScaleColumn.GetValue(Math.Min(NestPetItemUpgradeData.MaxLevel, Level + 1)); }
    }

    /// <summary>
    /// 下个级别的金币加成(满级返回当前级别的加成)
    /// </summary>
    public float NextCoinScale
    {
        get { return NestPetItemUpgradeData.CoinScaleColumn.GetValue(Math.Min(NestPetItemUpgradeData.MaxLevel, Level + 1)); }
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
    /// 名字
    /// </summary>
    public string Name
    {
        get { return nestPetItemData.Name; }
    }
    
    /// <summary>
    /// 质量底图icon
    /// </summary>
    public string GradeImageName
    {
        get { return PlayerCharacter.GetGradeIconName(NestPetItemData.Grade); }
    }
    
    public ItemType ModelItemType
    {
        get { return NestPetItemData.ItemType; }
    }

    public MechaSlot ItemGrade
    {
        get { return NestPetItemData.Grade; }
    }

    /// <summary>
    /// 选中动作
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

    public ICommand UpgradeCommand
    {
        get
        {
            return this.upgradeCommand;
        }
        set
        {
            this.SetProperty(ref this.upgradeCommand, value, "UpgradeCommand");
        }
    }

    public ICommand UpStarCommand
    {
        get
        {
            return this.upStarCommand;
        }
        set
        {
            this.SetProperty(ref this.upStarCommand, value, "UpStarCommand");
        }
    }

    /// <summary>
    /// Gets the name of the icon bg.
    /// </summary>
    /// <value>The name of the icon bg.</value>
    public string IconBgName
    {
        get { return string.Empty; }
    }

    public string Grade
    {
        get { return PlayerCharacter.GetGradeIconName(NestPetItemData.Grade);}
    }

    #endregion

    #region public interface method

    /// <summary>
    /// 更新属性
    /// </summary>
    /// <param name="msg"></param>
    public void SetPetItemModelMsg(PetItem msg)
    {
        // Swaps in the player's state, tells views that the ownership and new flags may have
        // changed, and then syncs the passive skill level to the new item level.
        nestPetItemMsg = msg;

        this.NotifyPropertyChanged("IsLock");
        this.NotifyPropertyChanged("IsNew");

        petSkillModel.Level = nestPetItemMsg.Level;

        // Subscribes so that later Level and IsNew changes on the message flow into this model.
        nestPetItemMsg.PropertyChanged += nestPetItemMsg_PropertyChanged;
    }

    void nestPetItemMsg_PropertyChanged(object obj, string propertyName)
    {
        // A level change resyncs the skill level and asks GameDataManager to refresh; the instance
        // is tested through its implicit bool conversion, so the refresh is skipped when no
        // manager exists.
        if (propertyName == "Level")
        {
            petSkillModel.Level = nestPetItemMsg.Level;
            if (GameDataManager.GetInstance())
            {
                GameDataManager.GetInstance().Refresh();
            }
        }
        else if (propertyName == "IsNew")
        {
            this.NotifyPropertyChanged("IsNew");
        }
    }

    private void InitData()
    {
        GameDataSet gameDataSet = GameDataSet.Instance;

        // Upgrade data must be fetched before the skill model's MaxLevel is set from it below.
        nestPetItemUpgradeData = gameDataSet.GetPetItemUpgradeData(nestPetItemData.ItemID);
        nestBuyFragmentItemData = gameDataSet.GetFragmentItemData(nestPetItemData.FragmentPayment.ItemID);
        PetSkillData skillData = gameDataSet.GetPetSkillData(nestPetItemData.SkillID);
        // The passive skill shares the pet's level cap, so skill lookups never go past the pet's
        // MaxLevel.
        petSkillModel = new PetSkillModel(skillData);
        petSkillModel.MaxLevel = NestPetItemUpgradeData.MaxLevel;
    }

    /// <summary>
    /// 升级所需经验
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int ExpNeeded(int level)
    {
        // Experience for the given level comes straight from the ExpColumn of the upgrade table.
        return NestPetItemUpgradeData.ExpColumn.GetValue(level);
    }

    /// <summary>
    /// 更改被动技能
    /// </summary>
    /// <param name="sourceModel"></param>
    public void Modify(GameDataSourceModel sourceModel)
    {
        //基础值
        float v = sourceModel.GetFloatParameter(ModifyDataType.ScoreScale);
        // Additive: a base ScoreScale of 0.1 plus this pet's 0.05 leaves 0.15 in the source, so
        // the result stacks with any other modifiers applied to it.
        sourceModel.SetFloatParameter(v + ScoreScale, ModifyDataType.ScoreScale);

        v = sourceModel.GetFloatParameter(ModifyDataType.CoinScale);
        sourceModel.SetFloatParameter(v + CoinScale, ModifyDataType.CoinScale);

        // Only pets whose skill is a revive skill add 1 to DeadBoostTime.
        if (petSkillModel.IsReviveSkill)
        {
            v = sourceModel.GetFloatParameter(ModifyDataType.DeadBoostTime);
            sourceModel.SetFloatParameter(v + 1f, ModifyDataType.DeadBoostTime);
        }
    }
    #endregion

    #region interface IShowItem impl
    
    public System.Collections.Generic.IList<ISkillModel> GetSkillItemList()
    {
        return null;
    }

    #endregion

    #region IComparable impl

    /// <summary>
    /// Owned items come before unowned ones, and then a higher Grade comes first; for example, two
    /// owned pets of grade 2 and grade 3 give 1 when this one is grade 2, so grade 3 sorts ahead.
    /// If obj is not a PetItemModel, anotherPet is null, and the member access throws; that is
    /// rethrown as a plain Exception with the same message.
    /// </summary>
    public int CompareTo(object obj)
    {
        try
        {
            var anotherPet = obj as PetItemModel;
            if (IsOwnItem && !anotherPet.IsOwnItem)
            {
                return -1;
            }
            else if (!IsOwnItem && anotherPet.IsOwnItem)
            {
                return 1;
            }

            if (nestPetItemData.Grade < anotherPet.nestPetItemData.Grade)
            {
                return 1;
            }
            else if (nestPetItemData.Grade > anotherPet.nestPetItemData.Grade)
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
