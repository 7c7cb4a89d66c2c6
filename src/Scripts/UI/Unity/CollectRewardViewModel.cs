/*
 * Shows a batch of reward items in a message box, animates them in one at a time, and lets the
 * player collect them or exit. All three CollectRewardItems overloads lead to the IList form,
 * which copies the models into the bound list and opens the box. A non-empty list marks a batch in
 * progress, so new batches are ignored until ConfirmCollectItems or FinishCollect clears it. An
 * optional action passed with Reward data runs once when FinishCollect closes the box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gravity.IxvoVia;
using Gravity.DataBinding;

using UnityEngine;

public class CollectRewardViewModel : BindableMonoBehaviour {

    /// <summary>
    /// Seconds between the start of one item's scale animation and the next.
    /// </summary>
    public float intervalTime;

    private System.Action exitAction;

    private ObservableList<RewardItemModel> rewardItemList;
    public ObservableList<RewardItemModel> RewardItemList
    {
        get { return rewardItemList; }
        set { this.SetProperty(ref rewardItemList, value, "RewardItemList"); }
    }

    private string BindName = "CollectRewardViewModel";

    public ICommand CollectCommand { get; private set; }

    public ICommand ExitCommand { get; private set; }

    #region MonoBehaviour

    void Start()
    {
        rewardItemList = new ObservableList<RewardItemModel>();

        CollectCommand = new RelayCommand(ConfirmCollectItems);
        ExitCommand = new RelayCommand(FinishCollect);

        BindUtility.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    #endregion

    public void CollectRewardItems(RewardItemModel item)
    {
        var list = new List<RewardItemModel>();
        list.Add(item);

        CollectRewardItems(list);
    }

    public void CollectRewardItems(IList<RewardItemModel> otherList)
    {
        // While a batch is on screen, a new one is dropped, not queued.
        if (rewardItemList.Count > 0) return;

        SetRewardItemList(otherList);

        MessageBoxManager.Instance.Open("CollectRewardMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    public void CollectRewardItems(List<Reward> rewards, System.Action action = null)
    {
        if (rewardItemList.Count > 0)
            return;

        var list = new List<RewardItemModel>();
        foreach (var reward in rewards)
        {
            RewardItemModel item = new RewardItemModel();
            item.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
            list.Add(item);
        }

        if(list.Count > 0)
            CollectRewardItems(list);

        // Stored even when rewards is empty and no box opens, so it then waits for the next
        // FinishCollect.
        exitAction = action;
    }

    private void ConfirmCollectItems()
    {
        if (rewardItemList.Count < 1)
            return;

        foreach (var item in rewardItemList)
        {
            item.FlyEvent.Invoke(true);
        }

        // The list is emptied one frame after every FlyEvent fires, so the handlers run while the
        // items are still in the list.
        StartCoroutine(SkipOneFrame(() =>
            {
                rewardItemList.Clear();
            }));
    }

    private void FinishCollect()
    {
        PlayGetRewardAudio();
        rewardItemList.Clear();
        MessageBoxManager.Instance.Close("CollectRewardMessagebox", true);
        if (exitAction != null)
        {
            exitAction();
        }
        // Reset so the action runs at most once per batch.
        exitAction = null;

        GlobleEvent.DispatchPackageClose();
    }

    private void SetRewardItemList(IList<RewardItemModel> otherList)
    {
        if (otherList.Count < 1)
            return;

        if (rewardItemList.Count > 0)
            return;

        RewardItemModel itemModel = null;
        foreach (var item in otherList)
        {
        itemModel = new RewardItemModel();
            itemModel.SetRewardItemInfo(item);
            rewardItemList.Add(itemModel);
        }

        // After the loop, itemModel holds the last copied item (the guard ensures there is at
        // least one). So only the last item's fly finish triggers FinishCollect.
        itemModel.FlyFinishCommand = new RelayCommand(FinishCollect);

        StartCoroutine(WaitSecondAdditem(rewardItemList));
    }

    /// <summary>
    /// Starts the items in order, with intervalTime between them. For example, three items and 0.2
    /// give starts at 0, 0.2 and 0.4 seconds.
    /// </summary>
    private IEnumerator WaitSecondAdditem(ObservableList<RewardItemModel> otherList)
    {
        foreach (var item in otherList)
        {
            item.IsScaleAnimate.Invoke(true);
            yield return new WaitForSeconds(intervalTime);
        }
    }

    private IEnumerator SkipOneFrame(System.Action callBack)
    {
        yield return null;
        if (callBack != null)
        {
            callBack();
        }
    }

    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    private void PlayGetRewardAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Acquire);
        }
    }
}
