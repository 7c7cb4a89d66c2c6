/*
 * View model for the star-treasure popup. Start registers it as binding source
 * "StarTreasureViewModel" and subscribes to server claim replies, and OnDestroy undoes both.
 * ShowStarTreasureBox fills the bound list and opens the "StarDropsMessageBox", while ExitAction
 * closes it. A successful claim reply looks the treasure up in game data, hands its rewards to the
 * collect-reward flow and rechecks chapter red points.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System.Collections.Generic;
using UnityEngine;
public class StarTreasureViewModel : BindableMonoBehaviour
{

    private string description; 
    public string Description
    {
        get { return description; }
        set { this.SetProperty(ref description, value,"Description"); }
    }
    
    private ObservableList<StarTreasureItemModel> starTreasureItemList; 
    public ObservableList<StarTreasureItemModel> StarTreasureItemList
    {
        get { return starTreasureItemList; }
        set { this.SetProperty(ref starTreasureItemList, value, "StarTreasureItemList"); }
    }
    public ICommand ExitCommand { get; private set; }

    //绑定数据
    private const string BindingName = "StarTreasureViewModel";
    #region MonoBehaviour Method
    void Start()
    {
        // The list exists only after Start, so ShowStarTreasureBox must not be called before this
        // component has started.
        starTreasureItemList = new ObservableList<StarTreasureItemModel>();
        ExitCommand = new RelayCommand(ExitAction);
        if (BindingManager.Instance != null)
            BindingManager.Instance.AddSource(this,BindingName);
        if (ClientService.Instance != null)
            ClientService.Instance.ReplyClaimLevelChapterStarTreasureEvent += OnReplyClaimLevelChapterStarTreasureEvent;
    }
    void OnDestroy()
    {
        if(BindingManager.Instance != null)
            BindingManager.Instance.RemoveSource(this);
        if (ClientService.Instance != null)
            ClientService.Instance.ReplyClaimLevelChapterStarTreasureEvent -= OnReplyClaimLevelChapterStarTreasureEvent;
    }
    #endregion

    //退出弹窗
    private void ExitAction()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("StarDropsMessageBox", true);
    }
    //显示星星宝箱
    public void ShowStarTreasureBox(string description,List<StarTreasureItemModel> itemList)
    {
        // An empty list does nothing: the previous contents stay and the popup is not opened.
        if (itemList.Count < 1)
            return;
        // The existing list instance is refilled rather than replaced through the setter, so views
        // bound to it keep the same list.
        starTreasureItemList.Clear();
        starTreasureItemList.AddRange(itemList);
        Description = description;
        MessageBoxManager.Instance.Open("StarDropsMessageBox", new MessageBoxManager.MessageBoxArgs());
    }
    //领取奖励返回
    private void OnReplyClaimLevelChapterStarTreasureEvent(MissionResult result, int treasureID)
    {
        // A failed result, a missing InstanceManager, or a treasure ID not found in the dictionary
        // all end silently with nothing collected.
        if (result != MissionResult.Success)
            return;
        if (InstanceManager.Instance == null)
            return;
        GameDataSet gameDataSet = GameDataSet.Instance;
        LevelChapterStarItemData treasureItemData = null;
        // The treasure ID from the reply is the key into levelChapterStarItemDataDictionary.
        if (!gameDataSet.levelChapterStarItemDataDictionary.TryGetValue(treasureID, out treasureItemData))
            return;
        InstanceManager.Instance.collectReward.CollectRewardItems(treasureItemData.Rewards,null);
        InstanceManager.Instance.levelNode.CheckChapterRedPoint();
    }

    //退出音效
    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
    }
}
