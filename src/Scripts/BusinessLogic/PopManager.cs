/*
 * Routes gift-package popup requests through the server and shows the matching bundle view when
 * the reply arrives. Awake indexes every BaseBundleViewModel component on popItemObject by its
 * package category and subscribes to the popup reply event. The request methods store the caller's
 * enter and exit callbacks in shared pending fields and then call ServerService.Popup.
 * OnReplyPopupEvent later reads those fields, hands them to the chosen view and pops it. There is
 * only one pair of pending fields, so a second request made before the first reply overwrites the
 * first request's callbacks. PopItemWithNoramlState skips the server and pops a local view at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using Gravity.IxvoVia;

public class PopManager : MonoBehaviour
{
    /// <summary>
    /// Holder whose BaseBundleViewModel components become the category lookup in Awake. It must
    /// carry at most one component per category, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public GameObject popItemObject;
    /// <summary>
    /// View used only for ClearLevelReward replies; when it is unassigned, those replies are
    /// dropped.
    /// </summary>
    public ClearLevelViewModel clearLevel;

    private Dictionary<PackageCategoryFlag, BaseBundleViewModel> giftPopDictionary;
    private string pendingMessageboxName;
    private int starNumber;

    /// <summary>
    /// Callbacks waiting for the next server reply. Request methods set them, and OnReplyPopupEvent
    /// consumes and clears them.
    /// </summary>
    System.Action pendingEnter;
    System.Action pendingExit;

    private static PopManager instance;
    /// <summary>
    /// Falls back to a scene search when read before Awake has run or after OnDestroy cleared the
    /// field.
    /// </summary>
    public static PopManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PopManager>();
            }
            return instance;
        }
    }


    void Awake()
    {
        instance = this;

        giftPopDictionary = new Dictionary<PackageCategoryFlag, BaseBundleViewModel>();
        BaseBundleViewModel[] popArray = popItemObject.GetComponents<BaseBundleViewModel>();
        foreach (BaseBundleViewModel popItem in popArray)
        {
            popItem.listener = this;
            giftPopDictionary.Add(popItem.packageCategory, popItem);
        }

        // Replies to every Popup request made here arrive through this one handler.
        ClientService.Instance.ReplyPopupEvent += OnReplyPopupEvent;
    }


    void OnDestroy()
    {
        ClientService.Instance.ReplyPopupEvent -= OnReplyPopupEvent;
        instance = null;
    }

    //公开接口  Public Interface
    public void PopClearLevelRewardItem(PopupCondition condition, PackageCategoryFlag category, int starNumber, System.Action enter = null, System.Action exit = null)
    {
        this.starNumber = starNumber;
        pendingEnter = enter;
        pendingExit = exit;

        // The star count is sent as its LevelStarNumber value; the reply, not this call, decides
        // which view opens.
        ClientService.Instance.ServerService.Popup(condition, category, (LevelStarNumber)starNumber);
    }

    //公开接口  Public Interface
    public void PopItem(PopupCondition condition, PackageCategoryFlag category)
    {
        pendingMessageboxName = name;

        BaseBundleViewModel model;
        // An unknown category returns before any server request and leaves the pending callbacks
        // as they were.
        if (!giftPopDictionary.TryGetValue(category, out model))
        {
            //没有查找到对应的Key
            return;
        }

        // This overload sets no callbacks, so whatever pendingEnter and pendingExit still hold
        // from an earlier request are applied to the reply.
        ClientService.Instance.ServerService.Popup(condition, model.packageCategory, LevelStarNumber.None);
    }


    public void NoOperatePopupItem()
    {
        // Sends a NoOperation request; the reply handler shows no popup for a NoOperation reply
        // and may only enable the main-menu package indicator.
        ClientService.Instance.ServerService.Popup(PopupCondition.NoOperation, PackageCategoryFlag.None, LevelStarNumber.None);
    }



    public void PopItemWithNoramlState(PackageCategoryFlag category, System.Action enter = null, System.Action exit = null)
    {
        UnityEngine.Debug.Log(category);
        BaseBundleViewModel model = null;
        if (!giftPopDictionary.TryGetValue(category, out model))
        {
            UnityEngine.Debug.Log(11);
            //没有查找到对应的Key
            return;
        }
        // The view's existing callbacks are replaced only when at least one new callback is given.
        if (enter != null || exit != null)
        {
            model.SetCallback(enter, exit);
        }

        // Pops with normal button styles and no finger hint, without asking the server.
        model.Pop(PopupBuyButtonType.Normal, PopupBuyButtonText.Normal, PopupCloseButtonType.Normal, false);
    }




    /// <summary>
    /// 弹出物品包购买窗口
    /// </summary>
    public void PopItem(PopupCondition condition, PackageCategoryFlag category, System.Action enter, System.Action exit)
    {
        BaseBundleViewModel model;
        if (!giftPopDictionary.TryGetValue(category, out model))
        {
            //没有查找到对应的Key
            return;
        }

        pendingEnter = enter;
        pendingExit = exit;
        // Callbacks go to the view now and also into the pending fields, so the reply handler sets
        // them again and the failure path can still call them.
        model.SetCallback(enter, exit);

        pendingMessageboxName = name;
        ClientService.Instance.ServerService.Popup(condition, model.packageCategory, LevelStarNumber.None);

    }


    /// <summary>
    /// 弹框请求的回调消息   需要打开不同的弹框
    /// </summary>
    private void OnReplyPopupEvent(ReplyPopupResult result, PopupReplyMessage replyMsg)
    {

        // On any non-success result both callbacks run, enter first, so the caller's flow
        // continues without a popup.
        if (result != ReplyPopupResult.Success)
        {
            // Copying before clearing lets a callback that starts a new request keep the pending
            // callbacks that request sets.
            System.Action failedEnter = pendingEnter;
            System.Action failedExit = pendingExit;
            pendingEnter = null;
            pendingExit = null;
            if (failedEnter != null)
            {
                failedEnter();

            }
            if (failedExit != null)
            {
                failedExit();
            }
            return;
        }
        //不弹出弹框的情况下 只弹出红点提示
        if (replyMsg.Condition == PopupCondition.NoOperation)
        {
            // Pending callbacks are neither run nor cleared on this path.
            if (replyMsg.EnableIndicate)
            {
                MainMenuViewModel mainMenu = InstanceManager.Instance.mainMenu;
                mainMenu.EnableCharacterPackageIndicate(replyMsg.IndicateWaitTime);
            }
            return;
        }


        if (replyMsg.PackageType == PackageCategoryFlag.ClearLevelReward)
        {
            // Returning here skips the reset at the end, so the pending callbacks stay for the
            // next reply.
            if (clearLevel == null)
                return;
            if (pendingEnter != null || pendingExit != null)
            {
                clearLevel.SetCallback(pendingEnter, pendingExit);
            }
            // Star level, clear count and bundle from the reply are loaded before Pop, so the view
            // opens with this reply's data.
            clearLevel.ResetParameter(replyMsg.StarLevel, replyMsg.ClearLevelAmount, replyMsg.PopClearLevelBundle);
            clearLevel.Pop(replyMsg.BuyBtnState, replyMsg.BuyBtnText, replyMsg.CloseBtnState, replyMsg.EnableFinger);
        }
        else
        {

            BaseBundleViewModel model;
            // A category the server names but Awake did not index is ignored, again without
            // clearing pending state.
            if (!giftPopDictionary.TryGetValue(replyMsg.PackageType, out model))
            {
                //没有查找到对应的Key
                return;
            }

            if (pendingEnter != null || pendingExit != null)
            {
                model.SetCallback(pendingEnter, pendingExit);
            }
            model.Pop(replyMsg.BuyBtnState, replyMsg.BuyBtnText, replyMsg.CloseBtnState, replyMsg.EnableFinger);
        }

        // Reached only after a view was popped, so a successful popup consumes the callbacks once.
        pendingMessageboxName = string.Empty;
        pendingEnter = null;
        pendingExit = null;
    }


}
