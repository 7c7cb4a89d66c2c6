/*
 * Wraps one chapter star-treasure entry for data binding: the constructor turns each configured
 * reward into a RewardItemModel, and a LevelChapterState is attached later through
 * SetLevelChapterState. CanGetAward, IsGetedAward, UpdateRedPoint and the claim command's
 * can-execute check all dereference that state, so SetLevelChapterState must run before any of
 * them is used. After that, changes to ClaimState or LevelChapterStarNumber re-notify the matching
 * derived property and refresh the red-point entry for the chapter. Claiming plays a confirm sound
 * and sends the entry's MissionID to the server service.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using LitJson;
using UnityEngine;

public class StarTreasureItemModel : BindableObject
{
    //关卡星星宝箱信息
    private LevelChapterStarItemData nestStarItemData;
    //玩家本关卡章信息
    private LevelChapterState nestState;

    //奖励的物品列表
    private ObservableList<RewardItemModel> rewardItemList;
    //领取奖励
    public ICommand ClaimRewardCommand { get; private set; }

    public StarTreasureItemModel(LevelChapterStarItemData data)
    {
        // The can-execute predicate reads CanGetAward, which reads the chapter state, so this
        // command cannot be evaluated until SetLevelChapterState has been called.
        ClaimRewardCommand = new RelayCommand(ClaimRewardAction,()=>{return CanGetAward;});
        rewardItemList = new ObservableList<RewardItemModel>();
        nestStarItemData = data;
        RewardItemModel item = null;
        // One RewardItemModel per configured reward, in the same order; an empty Rewards
        // collection gives an empty list.
        foreach(var reward in nestStarItemData.Rewards)
        {
            item = new RewardItemModel();
            item.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
            rewardItemList.Add(item);
        }
    }
    //获得关卡星星宝箱数据
    public LevelChapterStarItemData NestStarItemData
    {
        get { return nestStarItemData; }
    }
    //目标星星数
    public int TargetStarNumber
    {
        get { return nestStarItemData.TargetStarNumber;}
    }
    //是否可以领取奖励
    public bool CanGetAward
    {
        // Claimable once the chapter's stars reach the target. For example, a target of 15 with 15
        // stars gives true, and 14 stars gives false. Whether the reward has already been claimed
        // is not checked here.
        get { return nestStarItemData.TargetStarNumber <= nestState.LevelChapterStarNumber; }
    }
    //是否已经领取奖励
    public bool IsGetedAward
    {
        // ClaimState is treated as a bit set and ClaimLevel as this entry's mask. For example, a
        // state of 0b011 with a level of 0b010 reads as claimed, and a level of 0b100 reads as
        // unclaimed.
        get { return (nestState.ClaimState & nestStarItemData.ClaimLevel) != 0; }
    }
    //获得物品列表数据
    public ObservableList<RewardItemModel> RewardItemList
    {
        get{ return rewardItemList; }
        set{ SetProperty(ref rewardItemList, value, "RewardItemList"); }
    }
   

    public void SetLevelChapterState(LevelChapterState state)
    {
        nestState = state;
        nestState.PropertyChanged += nestState_PropertyChanged;
    }

    /// <summary>
    /// Property names other than the two below are ignored. Each handled change also refreshes the
    /// red point, because both flags feed into it.
    /// </summary>
    void nestState_PropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "ClaimState")
        {
            NotifyPropertyChanged("IsGetedAward");
            UpdateRedPoint();
        }
        else if (propertyName == "LevelChapterStarNumber")
        {
            NotifyPropertyChanged("CanGetAward");
            UpdateRedPoint();
        }
    }

    //领取奖励
    private void ClaimRewardAction()
    {
        PlayConfirmAudio();
        if(ClientService.Instance != null)
            ClientService.Instance.ServerService.ClaimLevelChapterStarTreasure(nestStarItemData.MissionID);        
    }

    //确认音效
    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
    }
    //更新红点
    public void UpdateRedPoint()
    {
        int chapterID = nestStarItemData.ChapterID;
        // Only chapter IDs 1, 2 and 3 map to red-point nodes. Any other chapter leaves the red
        // points untouched.
        switch(chapterID)
        {
            case 1:
                // Adds the entry while it is claimable and not yet claimed, and removes it once
                // claimed. If it is neither claimable nor claimed, the red point is left as it is.
                if (CanGetAward && !IsGetedAward)
                    RedPointUtility.AddItem(BaseNodeType.StoryLevelTreasureA, this);
                else if (IsGetedAward)
                    RedPointUtility.RemoveItem(BaseNodeType.StoryLevelTreasureA, this);
                break;
            case 2:
                if (CanGetAward && !IsGetedAward)
                    RedPointUtility.AddItem(BaseNodeType.StoryLevelTreasureB, this);
                else if (IsGetedAward)
                    RedPointUtility.RemoveItem(BaseNodeType.StoryLevelTreasureB, this);
                break;
            case 3:
                if (CanGetAward && !IsGetedAward)
                    RedPointUtility.AddItem(BaseNodeType.StoryLevelTreasureC, this);
                else if (IsGetedAward)
                    RedPointUtility.RemoveItem(BaseNodeType.StoryLevelTreasureC, this);
                break;
            default:
                break;
        }
    }
}
