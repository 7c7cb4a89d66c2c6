/*
 * Wraps one mecha item for the bag and equipment UI. It joins the static MechaItemData row, the
 * player's MechaItem message (level, star level, new flag) and the upgrade and evolve rows looked
 * up in GameDataSet.Instance by item ID. The data-only constructor makes a level-1, star-1
 * message. SetEquipmentItemMsg swaps in a real message, reloads the static rows for its item ID
 * and listens for its changes; ResetEquipmentItemMsg returns to a fresh level-1 message. Most
 * interface members read straight through to these records. CompareTo orders items by grade,
 * highest first.
 */
using System;
using System.Collections.Generic;
using Gravity;
using Gravity.IxvoVia;
using Gravity.DataBinding;

public class EquipmentItemModel : BindableObject, IComparable, IItem, IBagItemCollect, IShowItem, IActiveSkillOwner
{
    /// <summary>
    /// Per-player state. SetEquipmentItemMsg and ResetEquipmentItemMsg replace it, and IsNew, Level
    /// and StarLevel read it on every call, so they always reflect the current message.
    /// </summary>
    Gravity.IxvoVia.MechaItem nestEquipmentItemMsg;
    public Gravity.IxvoVia.MechaItem NestEquipmentItemMsg
    {
        get { return nestEquipmentItemMsg; }
    }

    Gravity.IxvoVia.MechaItemData nestMechaItemData;
    public Gravity.IxvoVia.MechaItemData NestMechaItemData
    {
        get { return nestMechaItemData; }
    }

    Gravity.IxvoVia.MechaItemUpgradeData nestMechaItemUpgradeData;
    public Gravity.IxvoVia.MechaItemUpgradeData NestMechaItemUpgradeData
    {
        get { return nestMechaItemUpgradeData; }
    }

    Gravity.IxvoVia.MechaEvolveUpgradeData nestMechaEvolveUpgradeData;
    public Gravity.IxvoVia.MechaEvolveUpgradeData NestMechaEvolveUpgradeData
    {
        get { return nestMechaEvolveUpgradeData; }
    }

    Gravity.IxvoVia.MechaRunesData nestMechaRunesData;
    public Gravity.IxvoVia.MechaRunesData NestMechaRunesData
    {
        get { return nestMechaRunesData; }
    }

    private Gravity.IxvoVia.FragmentItemData nestFragmentItemData;
    public Gravity.IxvoVia.FragmentItemData NestFragmentItemData
    {
        get { return nestFragmentItemData; }
    }

    Gravity.IxvoVia.ActiveSkillItemData nestActiveSkillItemData;
    public Gravity.IxvoVia.ActiveSkillItemData NestActiveSkillItemData
    {
        get { return nestActiveSkillItemData; }
    }

    ActiveSkillModel nestActiveSkillModel;
    public ActiveSkillModel NestActiveSkillModel
    {
        get { return nestActiveSkillModel; }
    }

    Gravity.IxvoVia.PassivitySkillItemData nestSuitSkillItemData;
    public Gravity.IxvoVia.PassivitySkillItemData NestSuitSkillItemData
    {
        get { return nestSuitSkillItemData; }
    }

    AbilitySkillModel nestSuitSkillModel;
    public AbilitySkillModel NestSuitSkillModel
    {
        get { return nestSuitSkillModel; }
    }

    public bool IsNew
    {
        get { return nestEquipmentItemMsg.IsNew; }
    }

    bool isEquiped = false;
    public bool IsEquiped
    {
        get { return isEquiped; }
        set { SetProperty(ref isEquiped, value, "IsEquiped"); }
    }

    bool isSelect = false;
    public bool IsSelect
    {
        get { return isSelect; }
        set { SetProperty(ref isSelect, value, "IsSelect"); }
    }

    /// <summary>
    /// Both compare against the rows loaded by InitData, so a row must exist for the item ID. For
    /// example, Level 10 with MaxLevel 10 gives true.
    /// </summary>
    public bool IsLevelMax { get { return Level == nestMechaItemUpgradeData.MaxLevel; } }
    public bool IsMaxStarLevel { get { return StarLevel == nestMechaEvolveUpgradeData.MaxStarLevel; } }

    ICommand selectCommond;
    public ICommand SelectCommond
    {
        get { return selectCommond; }
        set { SetProperty(ref selectCommond, value, "SelectCommond"); }
    }

    ICommand upgradeCommond;
    public ICommand UpgradeCommond
    {
        get { return upgradeCommond; }
        set { SetProperty(ref upgradeCommond, value, "UpgradeCommond"); }
    }

    ICommand upStarCommand;
    public ICommand UpStarCommand
    {
        get { return upStarCommand; }
        set { SetProperty(ref upStarCommand, value, "UpStarCommand"); }
    }

    /// <summary>
    /// Level and star level start at 1 before InitData looks up the rows for the given item.
    /// </summary>
    public EquipmentItemModel(Gravity.IxvoVia.MechaItemData equipmentItemData)
    {

        nestMechaItemData = equipmentItemData;
        nestEquipmentItemMsg = new MechaItem();
        nestEquipmentItemMsg.Level = 1;
        nestEquipmentItemMsg.StarLevel = 1;

        InitData();
    }

    /// <summary>
    /// Looks up rows by the static row's ItemID, so nestMechaItemData must be set first, as both
    /// callers ensure.
    /// </summary>
    void InitData()
    {
        GameDataSet gameDataSet = GameDataSet.Instance;
        nestMechaItemUpgradeData = gameDataSet.GetMechaItemUpgradeData(nestMechaItemData.ItemID);
        nestMechaEvolveUpgradeData = gameDataSet.GetMechaEvolveUpgradeData(nestMechaItemData.ItemID);
    }

    public ItemType ItemType
    {
        get { return nestMechaItemData.ItemType; }
    }

    public string ItemID
    {
        get { return nestMechaItemData.ItemID; }
    }

    ICommand clickIconCommand;
    public ICommand ClickIconCommand
    {
        get { return clickIconCommand; }
        set { SetProperty(ref clickIconCommand, value, "ClickIconCommand"); }
    }

    public string IconName
    {
        get { return nestMechaItemData.IconName; }
    }

    public string AssetName
    {
        get
        {
            return string.Empty;
        }
    }

    public int StarLevel
    {
        get { return nestEquipmentItemMsg.StarLevel; }
    }

    public int Level
    {
        get { return nestEquipmentItemMsg.Level; }
    }



    public string Name
    {
        get
        {
            return nestMechaItemData.Name;
        }
    }

    /// <summary>
    /// GradeImageName, GradeIconName and Grade all return the same icon name derived from the
    /// item's grade.
    /// </summary>
    public string GradeImageName
    {
        get
        {
            return PlayerCharacter.GetGradeIconName(nestMechaItemData.Grade);
        }
    }

    public ItemType ModelItemType
    {
        get
        {
            return nestMechaItemData.ItemType;
        }
    }

    public MechaSlot ItemGrade
    {
        get
        {
            return nestMechaItemData.Grade;
        }
    }

    public string IconBgName
    {
        get
        {
            return "bg_t";
        }
    }

    public string Desc
    {
        get
        {
            return nestActiveSkillModel.SkillDescInfo;
        }
    }

    public string BagDesc
    {
        get
        {
            return nestMechaItemData.BagDescription;
        }
    }

    /// <summary>
    /// Each model stands for a single piece, so the bag count is fixed at 1.
    /// </summary>
    public int Count
    {
        get
        {
            return 1;
        }
    }

    public bool IsUseGradeIcon
    {
        get
        {
            return true;
        }
    }

    public string GradeIconName
    {
        get
        {
            return PlayerCharacter.GetGradeIconName(nestMechaItemData.Grade);
        }
    }

    //不可出售
    public int SellPrices
    {
        get
        {
            return 0;
        }
    }

    public string GotoLotteryTitle
    {
        get
        {
            return string.Empty;
        }
    }

    public string GotoLotteryDesc
    {
        get
        {
            return string.Empty;
        }
    }

    public string GotoStoryModelTitle
    {
        get
        {
            return string.Empty;
        }
    }

    public string GotoStoryModelDesc
    {
        get
        {
            return string.Empty;
        }
    }

    ICommand gotoCommand;
    public ICommand GotoCommand
    {
        get { return gotoCommand; }
        set { SetProperty(ref gotoCommand, value, "GotoCommand"); }
    }

    ICommand clickCommand;
    public ICommand ClickCommand
    {
        get { return clickCommand; }
        set { SetProperty(ref clickCommand, value, "ClickCommand"); }
    }

    public string Grade
    {
        get { return PlayerCharacter.GetGradeIconName(nestMechaItemData.Grade); }
    }

    public ActiveSkillModel ActiveSkill
    {
        get { return nestActiveSkillModel; }
    }

    /// <summary>
    /// The static row is reloaded from msg.ItemID before InitData runs, so the upgrade and evolve
    /// rows match the new message's item. The handler is attached to the new message. IsNew is
    /// announced because it now reads from a different message.
    /// </summary>
    public void SetEquipmentItemMsg(Gravity.IxvoVia.MechaItem msg)
    {
        nestEquipmentItemMsg = msg;
        nestMechaItemData = GameDataSet.Instance.GetMechaItemData(msg.ItemID);
        InitData();
        nestEquipmentItemMsg.PropertyChanged += nestEquipmentItemMsg_PropertyChanged;
        NotifyPropertyChanged("IsNew");
    }

    /// <summary>
    /// Swaps in a new level-1, star-1 message. nestMechaItemData is left as it is, so InitData
    /// reloads the same rows. No change handler is attached to the new message.
    /// </summary>
    public void ResetEquipmentItemMsg()
    {
        nestEquipmentItemMsg = null;
        nestEquipmentItemMsg = new MechaItem();
        nestEquipmentItemMsg.StarLevel = 1;
        nestEquipmentItemMsg.Level = 1;

        InitData();

    }

 

    /// <summary>
    /// A StarLevel or Level change asks GameDataManager to refresh, but only when GetInstance()
    /// yields an instance. An IsNew change is raised again under this model's own IsNew name, so
    /// bindings on the model update.
    /// </summary>
    void nestEquipmentItemMsg_PropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "StarLevel")
        {
            if (BagManager.Instance != null)
            {
            }

            if (GameDataManager.GetInstance())
            {
                GameDataManager.GetInstance().Refresh();
            }
        }
        else if (propertyName == "Level")
        {
            if (GameDataManager.GetInstance())
            {
                GameDataManager.GetInstance().Refresh();
            }
        }
        else if (propertyName == "IsNew")
        {
            NotifyPropertyChanged("IsNew");
        }
    }

    /// <summary>
    /// Builds a new list on each call, with the active skill first and the suit skill second,
    /// skipping any that is null. The list is empty when neither is set.
    /// </summary>
    public IList<ISkillModel> GetSkillItemList()
    {
        List<ISkillModel> skillList = new List<ISkillModel>();

        if (nestActiveSkillModel != null)
        {
            skillList.Add(nestActiveSkillModel);
        }

        if (nestSuitSkillModel != null)
        {
            skillList.Add(nestSuitSkillModel);
        }


        return skillList;
    }

    #region IComparable

    /// <summary>
    /// Sorts by descending grade. Comparing grade 3 with grade 1 gives -1, so the higher grade
    /// comes first, and equal grades give 0. Any exception, including the one from a null or
    /// non-EquipmentItemModel argument after the as-cast, is rethrown as a new Exception with the
    /// same message.
    /// </summary>
    public int CompareTo (object obj)
    {
        try {

            EquipmentItemModel equipmentItem = obj as EquipmentItemModel;

            if (nestMechaItemData.Grade > equipmentItem.nestMechaItemData.Grade)
            {
                return -1;
            }
            else if (nestMechaItemData.Grade < equipmentItem.nestMechaItemData.Grade)
            {
                return 1;
            }

            return 0;

        } catch (Exception e) {

            throw new Exception(e.Message);
        }
    }
        
    #endregion
}
