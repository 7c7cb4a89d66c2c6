/*
 * Holds the name of the current screen, starts loading the config table as a coroutine, and routes
 * the end-of-level and in-level package pop-ups through PopManager with the caller's callbacks.
 */
using System;
using UnityEngine;
using Gravity.IxvoVia;

/// <summary>
/// 游戏主控: 加载配置表, 记录当前所在的界面, 以及进入无尽模式、结算和关卡掉落礼包时的流程。
/// </summary>
public class GameMain : BaseSingleton<GameMain>
{
    /// <summary>
    /// 配置表文件名(StreamingAssets 下)。
    /// </summary>
    public string configName = "config.pbb";

    /// <summary>
    /// 当前所在的界面。
    /// </summary>
    public string CurrentView { get; private set; }

    /// <summary>
    /// 开始加载配置表; 完成时 ConfigLoader.ConfigLoadFinish 触发。
    /// </summary>
    public void LoadConfig()
    {
        // The coroutine runs on this component, so the load stops if its GameObject is deactivated
        // or destroyed.
        StartCoroutine(ConfigLoader.LoadConfig(configName));
    }

    public void EnterMainView()
    {
        EnterView("MainMenuPanel");
    }

    public void EnterGameStory()
    {
        EnterView("GameStoryPanel");
    }

    public void EnterRoleView()
    {
        EnterView("RolePanel");
    }

    public void EnterPetView()
    {
        EnterView("PetPanel");
    }

    private void EnterView(string view)
    {
        // Only records and logs the name; no screen is opened here.
        CurrentView = view;
        Debug.LogFormat("Enter view {0}", view);
    }

    /// <summary>
    /// 开始无尽模式: 没有需要先确认的计费或渠道流程, 直接进入。
    /// </summary>
    public void StartEndlessGame(Action startCallback)
    {
        // The view is set before startCallback runs, so the callback already sees "EndlessLevel".
        CurrentView = "EndlessLevel";
        if (startCallback != null)
        {
            startCallback();
        }
    }

    /// <summary>
    /// 结算后的兑换: 弹出通关礼包, 关闭后执行 exitCallback。
    /// </summary>
    public void GameOverExchange(Action exitCallback)
    {
        PopManager popManager = PopManager.Instance;
        // Without a PopManager, the exit callback runs at once so the game-over flow still
        // continues.
        if (popManager == null)
        {
            if (exitCallback != null)
            {
                exitCallback();
            }
            return;
        }

        // No enter callback is passed; exitCallback goes to PopManager to run when the bundle
        // pop-up closes.
        popManager.PopItemWithNoramlState(PackageCategoryFlag.ClearLevelBundle, null, exitCallback);
    }

    /// <summary>
    /// 关卡中拾取礼包: 按关卡掉落的配置弹出礼包; enterCallback 在弹出时执行, exitCallback 在关闭时执行。
    /// </summary>
    public void GameDropPackage(Action enterCallback, Action exitCallback)
    {
        PopManager.Instance.PopItem(PopupCondition.InGame, PackageCategoryFlag.ClearLevelBundle, enterCallback, exitCallback);
    }
}
