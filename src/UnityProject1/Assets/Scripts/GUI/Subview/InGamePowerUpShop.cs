/*
 * Builds the in-game power-up bar from the bag's power-up items and exposes it to the view through
 * data binding. Start skips the item with ID PowerUp_0, remembers where the shield item lands, and
 * gives each model the pause and resume callbacks. It also listens for ad replies, so a finished
 * FreeMagnet ad grants its rewards and then resumes play.
 */
using System;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using OfflineDataFramework;
using UnityEngine;

public class InGamePowerUpShop : BindableMonoBehaviour
{
    private const string BindName = "InGamePowerUpShop";

    // 开局手的引导图
    private int currentIndex;
    private int shieldIndex;

    // 禁止手的引导图
    public bool disableHand;

    #region Property

    private ObservableList<InGamePowerUpModel> itemList;

    public ObservableList<InGamePowerUpModel> ItemList
    {
        get { return itemList; }
        set
        {
            SetProperty(ref itemList, value, "ItemList");
        }
    }
    #endregion
    
    private void Start()
    {
        ItemList = new ObservableList<InGamePowerUpModel>();
        if (GameData.Instance.UseExternalData)
        {
            foreach (var element in BagManager.Instance.PowerUpItemList)
            {
                if (element.ItemID == "PowerUp_0")
                {
                    continue;
                }
                if (element.NestPowerUpItemData.AbilityType == "ShieldEffect")
                {
                    shieldIndex = ItemList.Count;
                }
                ItemList.Add(new InGamePowerUpModel(element, EnterPackagePanel, ExitPackagePanel));
            }
        }

        ClientService.Instance.ReplyViewAdEvent += Instance_ReplyViewAdEvent;
        BindUtility.AddSource(this, BindName);

        // 随机引导图
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            currentIndex = shieldIndex;
        }

        if (ItemList.Count > 0 && disableHand == false)
        {
            ItemList[currentIndex].EnableHand = true;
        }
    }

    private void Instance_ReplyViewAdEvent(ViewAdResult arg1, ViewAdReplyMessage arg2)
    {
        if (arg1 == ViewAdResult.Finished && arg2.Category == AdCategory.FreeMagnet)
        {
            InstanceManager.Instance.collectReward.CollectRewardItems(arg2.EntryList, ExitPackagePanel);
        }
    }

    private void OnDestroy()
    {
        ClientService.Instance.ReplyViewAdEvent -= Instance_ReplyViewAdEvent;
        BindUtility.RemoveSource(this);
    }

    private void EnterPackagePanel()
    {
        LevelStateMachine.GetInstance().ChangeState("PauseState");
    }
    
    private void ExitPackagePanel()
    {
        LevelStateMachine.GetInstance().ChangeState("NormalState");
    }
}
