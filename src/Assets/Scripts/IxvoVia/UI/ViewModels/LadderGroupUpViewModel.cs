/*
 * Shows the player's move from one ladder group to another, along with its reward. Start registers
 * this object as a binding source and subscribes to two ClientService reply events. It then waits
 * one frame before asking the server for the group-up state. When that reply reports a change and
 * endless mode is unlocked, the handler loads the group data and rewards, refreshes every bound
 * property and queues "LadderUpMessageBox". Claiming the reward sends a request to the server, and
 * the claim reply hands the rewards to the shared collect-reward view model and closes the pending
 * box.
 */
using UnityEngine;
using System.Collections;

using Gravity.DataBinding;
using Gravity.IxvoVia;

public class LadderGroupUpViewModel : BindableMonoBehaviour
{
    private const string BindingName = "LadderGroupUpViewModel";

    private PlayerCharacter player;
    private LadderTournamentGroup lastLadderGroup;
    private LadderTournamentGroup currentLadderGroup;

    private ObservableList<RewardItemModel> rewardItemList;
    public ObservableList<RewardItemModel> RewardItemList
    {
        get { return rewardItemList; }
        set { SetProperty<ObservableList<RewardItemModel>>(ref rewardItemList, value, "RewardItemList"); }
    }

    /// <summary>
    /// These four getters compute their values from the loaded ladder data and raise no change
    /// notice of their own. NotifyAllPropertiesChanged refreshes them, and each returns an empty
    /// string until LoadData has run.
    /// </summary>
    public string LastLadderIcon
    {
        get
        {
            if (lastLadderData == null)
            {
                return string.Empty;
            }
            return lastLadderData.IconName;
        }
    }
    
    public string LastLadderName
    {
        get
        {
            if (lastLadderData == null)
            {
                return string.Empty;
            }
            return lastLadderData.Name;
        }
    }

    public string CurrentLadderIcon
    {
        get
        {
            if (currentLadderData == null)
            {
                return string.Empty;
            }
            return currentLadderData.IconName;
        }
    }

    public string CurrentLadderName
    {
        get
        {
            if (currentLadderData == null)
            {
                return string.Empty;
            }
            return currentLadderData.Name;
        }
    }

    private LadderGroupData lastLadderData;
    private LadderGroupData currentLadderData;

    public ICommand GetLadderMissionRewardCommand { get; private set; }

    private IEnumerator Start()
    {
        player = PlayerCharacter.Instance;
        // Taken from the player at start, then replaced by the value from the state reply.
        lastLadderGroup = player.LastLadderGroup;

        rewardItemList = new ObservableList<RewardItemModel>();

        GetLadderMissionRewardCommand = new RelayCommand(GetLadderMissionRewardAction);

        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.AddSource(this, BindingName);
        }

        ClientService.Instance.ReplyGetLadderGroupUpStateEvent += Instance_ReplyGetLadderGroupUpStateEvent;
        ClientService.Instance.ReplyClaimLadderGroupUpRewardEvent += Instance_ReplyClaimLadderGroupUpRewardEvent;
        

        // The event handlers are attached before the one-frame wait, so they are already in place
        // when GetLadderGroupUpState sends its request.
        yield return null;

        GetLadderGroupUpState();
    }

    void OnDestroy()
    {
        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.RemoveSource(this);
        }

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplyGetLadderGroupUpStateEvent -= Instance_ReplyGetLadderGroupUpStateEvent;
            ClientService.Instance.ReplyClaimLadderGroupUpRewardEvent -= Instance_ReplyClaimLadderGroupUpRewardEvent;
        }

        player = null;
    }

    private void GetLadderGroupUpState()
    {
        ClientService.Instance.ServerService.GetLadderGroupUpState();
    }

    private void Instance_ReplyGetLadderGroupUpStateEvent(LadderTournamentGroup last, LadderTournamentGroup current)
    {
        bool isUnlocked = TutorialGuideManagerIxvoVia.Instance.CheckIsUnlocked(ConditionTutorialStage.UnlockEndlessMode);

        // With endless mode still locked, the reply is dropped and nothing changes.
        if (isUnlocked == false)
        {
            return;
        }

        // When the last and current groups are equal, there was no move, so no popup is shown.
        if (last == current)
        {
            return;
        }

        lastLadderGroup = last;
        currentLadderGroup = current;

        LoadData();

        // Refreshes bound views after LoadData, because the icon and name getters depend on the
        // new data.
        NotifyAllPropertiesChanged();

        MessageBoxManager.Instance.PendingOpen("LadderUpMessageBox", new MessageBoxManager.MessageBoxArgs(), 0);
    }

    private void Instance_ReplyClaimLadderGroupUpRewardEvent(LadderGroupUpResult result, RewardReplyMessage msg)
    {
        if (result == LadderGroupUpResult.Success)
        {
            InstanceManager.Instance.collectReward.CollectRewardItems(msg.Rewards, null);
        }
        
        // Closes the pending box whatever the result. Rewards go out only on Success.
        MessageBoxManager.Instance.ClosePending("LadderUpMessageBox", true);
    }

    private void GetLadderMissionRewardAction()
    {
        ClientService.Instance.ServerService.ClaimLadderGroupUpReward();
    }

    private void LoadData()
    {
        GameDataSet gds = GameDataSet.Instance;

        lastLadderData = gds.GetLadderGroupData(lastLadderGroup);
        currentLadderData = gds.GetLadderGroupData(currentLadderGroup);

        // The reward shown comes from the mission of the last group, the one being left, not the
        // new one.
        LadderMissionData ladderReward = gds.GetLadderMissionData(lastLadderData.MissionID);

        RewardItemModel rewardItem = null;

        // The list is cleared first, so a second reply replaces the rewards instead of adding to
        // them.
        rewardItemList.Clear();

        foreach (Reward reward in ladderReward.Rewards)
        {
            rewardItem = new RewardItemModel();
            rewardItem.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
            rewardItemList.Add(rewardItem);
        }
    }


}
