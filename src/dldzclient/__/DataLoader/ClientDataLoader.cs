/*
 * Turns the rows held by the config helper singletons (actor and ability skills, loading tips,
 * tutorial hints and missions, free star rewards, KPIs, attacks and default popup settings) into
 * client-side data objects. Each Load method reads a helper's Property row list, builds one new
 * item per row, converts string codes to enums through DataLoader.GetType, and in many fields
 * replaces an empty string with null. The Get methods forward a lookup by ID and return the raw
 * row unchanged. The class holds no fields, so the methods can be called in any order, and every
 * call builds new collections.
 */
using System.Collections.Generic;
using UnityEngine;
using Gravity.IxvoVia;
using gamedef;

public class ClientDataLoader : MonoBehaviour
{

    /// <summary>
    /// Returns the object held by Nested. The first read of this property runs Nested's static
    /// initialisation, which creates the object with new, and every later read returns that same
    /// object.
    /// </summary>
    public static ClientDataLoader Instance
    {
        get { return Nested.instance; }
    }

    /// <summary>
    /// Builds one item per actor skill row, in row order. Only SkillDescInfo is turned into null
    /// when empty. BasicDesc, SkillDescName and SkillIconName are copied as they are, so an empty
    /// cell stays an empty string here.
    /// </summary>
    public List<ActiveSkillInfoItemData> LoadActorSkill() {
        List<ActiveSkillInfoItemData> data = new List<ActiveSkillInfoItemData>();
        List<ActorSkillInforDefine> configData = ActorSkillInforConfigHelper.Instance.GetActorSkillData().Property;
        for (int i = 0; i < configData.Count; i++)
        { 
            ActiveSkillInfoItemData itemData = new ActiveSkillInfoItemData();
            ActorSkillInforDefine data1 = configData[i];
            // The row stores the skill type as a string, and DataLoader.GetType converts it to the
            // SkillType enum.
            itemData.SkillType = DataLoader.GetType<SkillType>(data1.SkillType);
            itemData.BasicDesc = data1.BasicDesc;
            itemData.ExtraValue = data1.ExtraValue;
            // A row value of null also fails this test and is copied as null, so both an empty and
            // a null cell end up as null.
            if (data1.SkillDescInfo == string.Empty)
                itemData.SkillDescInfo = null;
            else
                itemData.SkillDescInfo = data1.SkillDescInfo;

            itemData.SkillDescName = data1.SkillDescName;
            itemData.SkillIconName = data1.SkillIconName;

            data.Add(itemData);
        }
        return data;
    }

    /// <summary>
    /// Returns the raw config row for the ID, not the converted ActiveSkillInfoItemData that
    /// LoadActorSkill builds.
    /// </summary>
    public ActorSkillInforDefine GetActorSkill(string ID) {
        return ActorSkillInforConfigHelper.Instance.Get(ID);
    }

    /// <summary>
    /// Works like LoadActorSkill, but the type is parsed as ModifyDataType, there is an extra
    /// ValueFormat field, and all five text fields become null when their cell is empty.
    /// </summary>
    public List<AbilitySkillInfoItemData> LoadAbilitySkill() {
        List<AbilitySkillInfoItemData> data = new List<AbilitySkillInfoItemData>();
        List<AbilitySkillInfoDefine> configData = AbilitySkillInfoConfigHelper.Instance.GetAbilitySkillData().Property;
        for (int i = 0; i < configData.Count; i++)
        {
            AbilitySkillInfoItemData itemData = new AbilitySkillInfoItemData();
            AbilitySkillInfoDefine data1 = configData[i];
            itemData.SkillType = DataLoader.GetType<ModifyDataType>(data1.SkillType);
            itemData.ExtraValue = data1.ExtraValue;
            if (data1.SkillDescInfo == string.Empty)
                itemData.SkillDescInfo = null;
            else
                itemData.SkillDescInfo = data1.SkillDescInfo;

            if (data1.SkillDescName == string.Empty)
                itemData.SkillDescName = null;
            else
                itemData.SkillDescName = data1.SkillDescName;

            if (data1.SkillIconName == string.Empty)
                itemData.SkillIconName = null;
            else
                itemData.SkillIconName = data1.SkillIconName;

            if (data1.BasicDesc == string.Empty)
                itemData.BasicDesc = null;
            else
                itemData.BasicDesc = data1.BasicDesc;

            if (data1.ValueFormat == string.Empty)
                itemData.ValueFormat = null;
            else
                itemData.ValueFormat = data1.ValueFormat;

            data.Add(itemData);
        }
        return data;
    }

    public AbilitySkillInfoDefine GetAbilitySkill(string ID) {
        return AbilitySkillInfoConfigHelper.Instance.Get(ID);
    }

    /// <summary>
    /// Keys each tip by its row ID. When two rows share an ID, the first one is kept and later ones
    /// are skipped, so duplicate IDs do not throw.
    /// </summary>
    public Dictionary<int, SceneLoadTipsItemData> LoadLoadTips() {
        Dictionary<int, SceneLoadTipsItemData> data = new Dictionary<int, SceneLoadTipsItemData>();
        List<LoadingTipsDefine> configData = LoadingTipsConfigHelper.Instance.GetLoadingTipData().Property;
        for (int i = 0; i < configData.Count; i++ )
        {
            SceneLoadTipsItemData itemData = new SceneLoadTipsItemData();
            LoadingTipsDefine data1 = configData[i];
            // Joins the two text cells with a line break and ends with two CRLF pairs. For
            // example, TipsText "A" and Tip "B" give "A\nB\r\n\r\n".
            itemData.tipsText = data1.TipsText + "\n" + data1.Tip + "\r\n" + "\r\n";
            if(!data.ContainsKey(data1.ID))
                data.Add(data1.ID, itemData);
        }

        return data;
    }

    /// <summary>
    /// Keys each hint by its TutorialTrigger enum. Unlike LoadLoadTips, there is no ContainsKey
    /// check, so two rows that parse to the same trigger make Dictionary.Add throw an
    /// ArgumentException.
    /// </summary>
    public Dictionary<TutorialManager.TutorialTrigger, TutorialItemData> LoadTutorialItem() {
        Dictionary<TutorialManager.TutorialTrigger, TutorialItemData> data = new Dictionary<TutorialManager.TutorialTrigger, TutorialItemData>();

        List<TutorialItemDefine> configData = TutorialItemConfigHelper.Instance.GetTutorialItemData().Property;
        for (int i = 0; i < configData.Count; i++)
        {
            TutorialItemData itemData = new TutorialItemData();
            TutorialItemDefine data1 = configData[i];

            // The hint text is the hintDesc cell followed by Desc. A line break is placed between
            // them only when Space is exactly 1. Any other Space value joins the two with nothing
            // in between.
            string hintDesc = null;
            hintDesc = data1.hintDesc;
            if (data1.Space == 1)
            {
                hintDesc += "\n";
                hintDesc += data1.Desc;
            }
            else
            {
                hintDesc += data1.Desc;
            }

            // The colour tag is applied first, and the size tag then wraps around it. For example,
            // text "Hi" with FontColor "#FF0000" and FontSize 30 becomes
            // "<size=30><color=#FF0000>Hi</color></size>". An empty FontColor skips the colour
            // tag, and a FontSize of 0 skips the size tag.
            if (data1.FontColor != string.Empty)
            {
                hintDesc = string.Format("<color={0}>{1}</color>", data1.FontColor, hintDesc);
            }
            if (data1.FontSize != 0)
            {
                hintDesc = string.Format("<size={0}>{1}</size>", data1.FontSize, hintDesc);
            }

            itemData.hintDesc = hintDesc;

            data.Add(DataLoader.GetType<TutorialManager.TutorialTrigger>(data1.TutorialTrigger), itemData);
        }
        return data;
    }

    /// <summary>
    /// Builds one mission per row, copying its ID, its target value and its initial value, and
    /// parsing its type with the same KPIType enum that LoadKPI uses.
    /// </summary>
    public List<TutorialMissionData> LoadTutorialMission() {
        List<TutorialMissionData> data = new List<TutorialMissionData>();
        List<TutorialMissionDefine> configData = TutorialMissionConfigHelper.Instance.GetTutorialMissionData().Property;
        for (int i = 0; i < configData.Count; i++)
        {
            TutorialMissionData itemData = new TutorialMissionData();
            TutorialMissionDefine data1 = configData[i];
            itemData.MissionID = data1.ID;
            itemData.Type = DataLoader.GetType<KPIType>(data1.Type);
            itemData.TargetValue = data1.TargetValue;
            itemData.InitialValue = data1.InitialValue;

            data.Add(itemData);
        }
        return data;
    }

    /// <summary>
    /// Builds one popup entry per star row. Each entry's reward list comes from three '/'-separated
    /// cells that are read side by side.
    /// </summary>
    public List<FreePopUpData> LoadFreeStarReward() {
        List<FreePopUpData> data = new List<FreePopUpData>();
        List<FreeStarRewardDefine> configData = FreeStarRewardConfigHelper.Instance.GetFreeStarRewardData().Property;
        for (int i = 0; i < configData.Count; i++)
        {
            FreePopUpData itemData = new FreePopUpData();
            FreeStarRewardDefine data2 = configData[i];
            itemData.StarNumber = data2.StarID;
            itemData.RewardList = new List<Reward>();
            List<string> RewardIDList = DataLoader.GetSplitList(data2.RewardID, '/');
            List<string> RewardTypeList = DataLoader.GetSplitList(data2.RewardType, '/');
            List<string> RewardCountList = DataLoader.GetSplitList(data2.RewardCount, '/');
            // The loop length comes from the ID list alone. The j-th ID is paired with the j-th
            // type and the j-th count, so the type and count cells must each have at least as many
            // parts as the ID cell. If they have fewer, the indexing throws
            // ArgumentOutOfRangeException.
            for (int j = 0; j < RewardIDList.Count; j++)
            {
                Reward reward = new Reward();
                reward.ItemID = RewardIDList[j];
                reward.ItemType = DataLoader.GetType<ItemType>(RewardTypeList[j]);
                // int.Parse throws when a count is not a whole number or is out of int range. That
                // exception is not caught, so it stops the whole load rather than skipping the bad
                // reward.
                reward.Amount = int.Parse(RewardCountList[j]);
                itemData.RewardList.Add(reward);
            }
            data.Add(itemData);
        }
        return data;
    }

    /// <summary>
    /// Builds one KPIConfig per row, converting five string cells to enums. RelatedType is parsed
    /// with the same KPIType enum as Type. An empty Description becomes null.
    /// </summary>
    public List<KPIConfig> LoadKPI() {
        List<KPIConfig> data = new List<KPIConfig>();
        List<KPIDefine> configData = KPIConfigHelper.Instance.GetKPI().Property;
        for (int i = 0; i < configData.Count; i++)
        {
            KPIConfig itemData = new KPIConfig();
            KPIDefine data1 = configData[i];

            itemData.Type = DataLoader.GetType<KPIType>(data1.KPIType);
            itemData.Operation = DataLoader.GetType<KPIValueOperation>(data1.Operation);
            itemData.Function = DataLoader.GetType<KPICompleteFunction>(data1.Function);

            itemData.Category = DataLoader.GetType<KPICategory>(data1.Category);

            itemData.RelatedType = DataLoader.GetType<KPIType>(data1.RelatedType);

            if (data1.Description != string.Empty)
            {
                itemData.Description = data1.Description;
            }
            else
            {
                itemData.Description = null;
            }
            data.Add(itemData);
        }
        return data;
    }

    /// <summary>
    /// Keys each attack by its AttackType string, which is used as written. Dictionary.Add throws
    /// an ArgumentException if two rows share that string. Title and Description are copied as they
    /// are, and only IconName is turned into null when empty.
    /// </summary>
    public Dictionary<string, AttackData> LoadAttack() {
        Dictionary<string, AttackData> data = new Dictionary<string, AttackData>();
        List<AttackDefine> configData = AttackConfigHelper.Instance.GetAttackData().Property;
        for (int i = 0; i < configData.Count; i++)
        {
            AttackData itemData = new AttackData();
            AttackDefine data1 =  configData[i];
            itemData.Title = data1.Title;
            itemData.Description = data1.Description;
            if (data1.IconName != string.Empty)
            {
                itemData.IconName = data1.IconName;
            }
            else
            {
                itemData.IconName = null;
            }

            data.Add(data1.AttackType, itemData);
        }
        return data;
    }

    /// <summary>
    /// Builds a single CKGamePersonal from eleven rows, looked up by the names of GameDefaultEnum
    /// members, and returns it in a list with exactly one element. The code writes straight into
    /// sub-objects such as ClearLevelSuccess and PetPanel, so constructing CKGamePersonal must
    /// create all of them first.
    /// </summary>
    public List<CKGamePersonal> LoadDefaultGameData()
    {
        List<CKGamePersonal> data = new List<CKGamePersonal>();
        CKGamePersonal itemData = new CKGamePersonal();
        GameDataDefaultDefine data1 = GetGameDefaultData(GameDefaultEnum.ClearLevelSuccess.ToString());
        itemData.ClearLevelSuccess.OneStarCount = data1.OneStarCount;
        itemData.ClearLevelSuccess.TwoStarCount = data1.TwoStarCount;
        itemData.ClearLevelSuccess.ThreeStarCount = data1.ThreeStarCount;
        // Each flag cell is an integer, and only the value 1 gives true. Any other value, such as
        // 0 or 2, gives false.
        itemData.ClearLevelSuccess.isPopClearLevelBundle = data1.IsPopClearLevelBundle == 1 ? true : false;
        itemData.ClearLevelSuccess.Enable = data1.Enable == 1 ? true : false;
        itemData.ClearLevelSuccess.EnableFinger = data1.EnableFinger == 1 ? true : false;
        // The popup sections share the same three button settings. Each is parsed from a string
        // into its own enum: the button type, the button text and the close button.
        itemData.ClearLevelSuccess.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data1.BuyBtn);
        itemData.ClearLevelSuccess.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data1.BuyBtnText);
        itemData.ClearLevelSuccess.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data1.CloseBtn);

        GameDataDefaultDefine data2 = GetGameDefaultData(GameDefaultEnum.ClearLevelFail.ToString());
        itemData.ClearLevelFail.Enable = data2.Enable == 1 ? true : false;
        itemData.ClearLevelFail.EnableFinger = data2.EnableFinger == 1 ? true : false;
        itemData.ClearLevelFail.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data2.BuyBtn);
        itemData.ClearLevelFail.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data2.BuyBtnText);
        itemData.ClearLevelFail.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data2.CloseBtn);

        GameDataDefaultDefine data3 = GetGameDefaultData(GameDefaultEnum.MainMenuPanel.ToString());
        itemData.MainMenuPanel.Enable = data3.Enable == 1 ? true : false;
        // The main menu section reads only Enable and IndicateWaitTime. The finger and button
        // cells of its row are ignored.
        itemData.MainMenuPanel.IndicateWaitTime = data3.IndicateWaitTime;

        GameDataDefaultDefine data4 = GetGameDefaultData(GameDefaultEnum.InLevelDrop.ToString());
        // Only the in-level drop section reads ClearLevelBundleProbability, and it is copied
        // without any range check.
        itemData.InLevelDrop.ClearLevelBundleProbability = data4.ClearLevelBundleProbability;
        itemData.InLevelDrop.Enable = data4.Enable == 1 ? true : false;
        itemData.InLevelDrop.EnableFinger = data4.EnableFinger == 1 ? true : false;
        itemData.InLevelDrop.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data4.BuyBtn);
        itemData.InLevelDrop.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data4.BuyBtnText);
        itemData.InLevelDrop.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data4.CloseBtn);

        GameDataDefaultDefine data5 = GetGameDefaultData(GameDefaultEnum.PetPanel.ToString());
        itemData.PetPanel.Enable = data5.Enable == 1 ? true : false;
        itemData.PetPanel.EnableFinger = data5.EnableFinger == 1 ? true : false;
        itemData.PetPanel.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data5.BuyBtn);
        itemData.PetPanel.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data5.BuyBtnText);
        itemData.PetPanel.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data5.CloseBtn);

        GameDataDefaultDefine data6 = GetGameDefaultData(GameDefaultEnum.RolePanel.ToString());
        itemData.RolePanel.Enable = data6.Enable == 1 ? true : false;
        itemData.RolePanel.EnableFinger = data6.EnableFinger == 1 ? true : false;
        itemData.RolePanel.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data6.BuyBtn);
        itemData.RolePanel.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data6.BuyBtnText);
        itemData.RolePanel.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data6.CloseBtn);

        GameDataDefaultDefine data7 = GetGameDefaultData(GameDefaultEnum.VIPPanel.ToString());
        // Only the VIP section reads DailyCount. Apart from that, it fills the same five fields as
        // the other popup sections.
        itemData.VIPPanel.DailyCount = data7.DailyCount;
        itemData.VIPPanel.Enable = data7.Enable == 1 ? true : false;
        itemData.VIPPanel.EnableFinger = data7.EnableFinger == 1 ? true : false;
        itemData.VIPPanel.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data7.BuyBtn);
        itemData.VIPPanel.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data7.BuyBtnText);
        itemData.VIPPanel.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data7.CloseBtn);

        GameDataDefaultDefine data8 = GetGameDefaultData(GameDefaultEnum.DiamondPanel.ToString());
        itemData.DiamondPanel.Enable = data8.Enable == 1 ? true : false;
        itemData.DiamondPanel.EnableFinger = data8.EnableFinger == 1 ? true : false;
        itemData.DiamondPanel.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data8.BuyBtn);
        itemData.DiamondPanel.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data8.BuyBtnText);
        itemData.DiamondPanel.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data8.CloseBtn);

        GameDataDefaultDefine data9 = GetGameDefaultData(GameDefaultEnum.GoldPanel.ToString());
        itemData.GoldPanel.Enable = data9.Enable == 1 ? true : false;
        itemData.GoldPanel.EnableFinger = data9.EnableFinger == 1 ? true : false;
        itemData.GoldPanel.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data9.BuyBtn);
        itemData.GoldPanel.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data9.BuyBtnText);
        itemData.GoldPanel.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data9.CloseBtn);

        GameDataDefaultDefine data10 = GetGameDefaultData(GameDefaultEnum.Tutorial.ToString());
        itemData.Tutorial.Enable = data10.Enable == 1 ? true : false;
        itemData.Tutorial.EnableFinger = data10.EnableFinger == 1 ? true : false;
        itemData.Tutorial.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data10.BuyBtn);
        itemData.Tutorial.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data10.BuyBtnText);
        itemData.Tutorial.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data10.CloseBtn);

        GameDataDefaultDefine data11 = GetGameDefaultData(GameDefaultEnum.StoryLevelDrop.ToString());
        itemData.StoryLevelDrop.Enable = data11.Enable == 1 ? true : false;
        itemData.StoryLevelDrop.EnableFinger = data11.EnableFinger == 1 ? true : false;
        itemData.StoryLevelDrop.BuyBtn = DataLoader.GetType<PopupBuyButtonType>(data11.BuyBtn);
        itemData.StoryLevelDrop.BuyBtnText = DataLoader.GetType<PopupBuyButtonText>(data11.BuyBtnText);
        itemData.StoryLevelDrop.CloseBtn = DataLoader.GetType<PopupCloseButtonType>(data11.CloseBtn);

        data.Add(itemData);
        return data;
    }

    /// <summary>
    /// Each member's name, taken through ToString, is the row ID that LoadDefaultGameData passes to
    /// GetGameDefaultData. Renaming a member therefore changes which config row is read. The
    /// numeric order of the members is not used in this class.
    /// </summary>
    public enum GameDefaultEnum
    {
        ClearLevelSuccess,
        ClearLevelFail,
        MainMenuPanel,
        InLevelDrop,
        PetPanel,
        RolePanel,
        VIPPanel,
        DiamondPanel,
        GoldPanel,
        Tutorial,
        StoryLevelDrop,
    }

    /// <summary>
    /// Fetches one default-settings row by its ID, which is the text form of a GameDefaultEnum
    /// member.
    /// </summary>
    public GameDataDefaultDefine GetGameDefaultData(string ID)
    {
        return GameDataDefaultConfigHelper.Instance.Get(ID);
    }
	
	/// <summary>
	/// Holds the single instance. Because of the empty static constructor, the runtime runs the
	/// field initialiser when Nested is first used, that is, on the first read of Instance, and not
	/// at some earlier point it might otherwise choose.
	/// </summary>
	class Nested
    {
		static Nested()
        {
        }

		/// <summary>
		/// Created once, during Nested's type initialisation, and returned by every read of
		/// ClientDataLoader.Instance.
		/// </summary>
		internal static readonly ClientDataLoader instance = new ClientDataLoader();
	}
	
}
