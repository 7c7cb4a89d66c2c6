/*
 * Holds the string keys for every panel and message box, and wraps the screen and message-box
 * managers so callers can register state handlers and open standard text prompts. Registering and
 * unregistering are passed to ScreenManager only when its instance exists. Each of the three Pop
 * methods builds a fresh MessageBoxArgs, fills in the title, message, button text and a result
 * callback, then opens the shared GeneralTextMessagebox. The callbacks come from the static
 * delegates, so a box opened here never gets a null callback. Only the heart-shortage level prompt
 * leads anywhere: it switches the shop to its heart page and enters the shop panel.
 */
using UnityEngine;
using System;
using Gravity.IxvoVia;
using Gravity.Platform;

/// <summary>
/// Every member is either a constant or static, so the class is used without creating an instance.
/// </summary>
public class ScreenStates
{
    /// <summary>
    /// Panels
    /// </summary>
    public const string MainMenuPanel = "MainMenuPanel";
    /// <summary>
    /// Panel keys are passed to ScreenManager.EnterMenu, as ShopPanel is below. The string value
    /// reaches the manager, not the constant's name.
    /// </summary>
    public const string ShopPanel = "ShopPanel";
    public const string RolePanel = "RolePanel";
    public const string MissionPanel = "MissionPanel";
    public const string ImprintPanel = "ImprintPanel";
    /// <summary>
    /// MechaPanel holds the same string as WeaponPanel, so both constants give the same screen key.
    /// </summary>
    public const string MechaPanel = "WeaponPanel";
    public const string LuckDrawPanel = "LuckDrawPanel";
    public const string PetPanel = "PetPanel";
    public const string GameStoryPanel = "GameStoryPanel";
    public const string TimerDropsPanel = "TimerDropsPanel";
    public const string EndlessPanel = "EndlessPanel";
    public const string RankPanel = "RankPanel";
    public const string VIPPanel = "VIPPanel";
    public const string WeaponPanel = "WeaponPanel";
    /// <summary>
    /// MessageBoxs
    /// </summary>
    public const string MechaEvolutionMessageBox = "MechaEvolutionMessageBox";
    /// <summary>
    /// Message-box keys are passed to MessageBoxManager.Open and Close. The values mix the casings
    /// Messagebox and MessageBox, so copy a value exactly as it is written.
    /// </summary>
    public const string MechaRunesMessageBox = "MechaRunesMessageBox";
    public const string StoryModeBeginMessageBox = "StoryModeBeginMessageBox";
    public const string StarDropsMessageBox = "StarDropsMessageBox";
    public const string SettingMessageBox = "SettingMessageBox";
    public const string SignMessageBox = "SignMessageBox";
    public const string TimeGachaboxMessageBox = "TimeGachaboxMessageBox";
    public const string PetGachaboxMessageBox = "PetGachaboxMessageBox";
    public const string CollectFragmentMessagebox = "CollectFragmentMessagebox";
    public const string CurrencyMessagebox = "CurrencyMessagebox";
    public const string CollectRewardMessagebox = "CollectRewardMessagebox";
    public const string PlayerInfoMessageBox = "PlayerInfoMessageBox";
    public const string PlayerChangeNameMessageBox = "PlayerChangeNameMessageBox";
    public const string SkillPreviewMessageBox = "SkillPreviewMessageBox";
    public const string MailBoxMessageBox = "MailBoxMessageBox";
    public const string MailInfoMessageBox = "MailInfoMessageBox";
    public const string NoticeboardMessageBox = "NoticeboardMessageBox";
    public const string RuleMessageBox = "RuleMessageBox";
    public const string GeneralRewardMessagebox = "GeneralRewardMessagebox";
    public const string ItemInfoMessageBox = "ItemInfoMessageBox";
    public const string GeneralTextMessagebox = "GeneralTextMessagebox";
    public const string NetworkMessageBox = "NetworkMessageBox";
    public const string LadderToEndlessMessageBox = "LadderToEndlessMessageBox";
    public const string AboutUsMessageBox = "AboutUsMessageBox";
    public const string FeedbackMessageBox = "FeedbackMessageBox";
    public const string ExchangeCodeMessageBox = "ExchangeCodeMessageBox";
    public const string GameExitMessageBox = "GameExitMessagebox";
    public const string MaskMessageBox = "MaskMessageBox";

    public const string BenefitsBundleMessagebox = "BenefitsBundleMessagebox";
    public const string BigDiamondBundleMessagebox = "BigDiamondBundleMessagebox";
    public const string ClearLevelBundleMessagebox = "ClearLevelBundleMessagebox";
    public const string ClearLevelMessagebox = "ClearLevelMessagebox";

    public const string CoinBundleMessagebox = "CoinBundleMessagebox";
    public const string HugeDiamondBundleMessagebox = "HugeDiamondBundleMessagebox";
    public const string ImprintBundleMessagebox = "ImprintBundleMessagebox";
    public const string NewPlayerBundleMessagebox = "NewPlayerBundleMessagebox";
    public const string PetBundleMessagebox = "PetBundleMessagebox";
    public const string SmallDiamondBundleMessagebox = "SmallDiamondBundleMessagebox";

    public const string AllDragonMessagebox = "AllDragonMessagebox";
    public const string RayGuManMechaMessagebox = "RayGuManMechaMessagebox";
    public const string KaweiliMechaMessagebox = "KaweiliMechaMessagebox";
    public const string GiardaMechaMessagebox = "GiardaMechaMessagebox";
    public const string SammyMechaMessagebox = "SammyMechaMessagebox";
    public const string SorieMechaMessagebox = "SorieMechaMessagebox";
    public const string CabenetMechaMessagebox = "CabenetMechaMessagebox";

    public const string LadderUpMessageBox = "LadderUpMessageBox";

    #region 弹出框的委托函数
    /// <summary>
    /// No-op result handler for prompts that need no follow-up, so resultCallback is never left
    /// null.
    /// </summary>
    static Action<MessageBoxResult> push_extitC = new Action<MessageBoxResult>((MessageBoxResult MessageBoxResult) => { });
    /// <summary>
    /// Follow-up for the heart-shortage prompt. Only a Yes answer does anything; any other result
    /// is ignored.
    /// </summary>
    static Action<MessageBoxResult> push_LevelResult = new Action<MessageBoxResult>((mbResult) =>
    {
        if (mbResult == MessageBoxResult.Yes)
        {
            //Enter Gotoshop Panel
            InstanceManager.Instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopHeart;
            // The shop page type is set on the line before this one, so it is already in place
            // when the shop panel is entered.
            ScreenManager.Instance.EnterMenu(ScreenStates.ShopPanel);
        }
    });
    /// <summary>
    /// A separate no-op handler for the gacha result prompt; it does exactly what push_extitC does.
    /// </summary>
    static Action<MessageBoxResult> push_Gachabox = new Action<MessageBoxResult>((MessageBoxResult mbResult) => { });
    #endregion
    /// <summary>
    /// 注册游戏状态
    /// </summary>
    /// <param name="name">状态名</param>
    /// <param name="enter">进入事件</param>
    /// <param name="exit">退出事件</param>
    public static void RegisterStateEvent(string name, System.Action enter, System.Action exit)
    {
        // When no ScreenManager exists, the registration is dropped silently and no error is
        // raised.
        if (ScreenManager.Instance != null)
        {
            ScreenManager.Instance.RegisterStateEvent(name, enter, exit);
        }
    }
    /// <summary>
    /// 注销游戏状态
    /// </summary>
    /// <param name="name">状态名</param>
    /// <param name="enter">进入事件</param>
    /// <param name="exit">退出事件</param>
    public static void UnregisterStateEvent(string name, System.Action enter, System.Action exit)
    {
        // Uses the same guard as registration. Pass the name and the handlers that were
        // registered.
        if (ScreenManager.Instance != null)
        {
            ScreenManager.Instance.UnregisterStateEvent(name, enter, exit);
        }
    }

    /// <summary>
    /// 弹出普通文本框
    /// </summary>
    public static void PopGeneralTextMessagebox(string title, string message, Action<MessageBoxResult> callback)
    {
        // A new args object is made on each call, so settings from an earlier prompt never carry
        // over.
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = title;
        // A null or empty title falls back to the fixed default title, which the other two prompts
        // also use.
        if (string.IsNullOrEmpty(title))
        {
            args.titleText = "提 示";
        }
        args.messageText = message;
        args.resultCallback = callback;
        // A null callback is replaced by the no-op handler.
        if (callback == null)
        {
            args.resultCallback = push_extitC;
        }
        MessageBoxManager.Instance.Open(GeneralTextMessagebox, args);
    }

    /// <summary>
    /// 弹出提示框
    /// </summary>
    public static void PopLevelResultMessagebox(LevelResult result)
    {
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = "提 示";
        args.messageText = GameDataSet.Instance.GetLevelResultHintText(result);
        // The confirm label is the default button text; only NotEnoughHeart overrides it.
        args.yesText = GameDataSet.GetHintText("Btn_Text_Confirm");
        // Example: NotEnoughHeart gets the go-to label and push_LevelResult, so Yes opens the shop
        // on its heart page. Every other result keeps the confirm label and the no-op handler.
        if (result == LevelResult.NotEnoughHeart)
        {
            args.yesText = GameDataSet.GetHintText("Btn_Text_Goto");
            args.resultCallback = push_LevelResult;
        }
        else
        {
            args.resultCallback = push_extitC;
        }
        MessageBoxManager.Instance.Open(GeneralTextMessagebox, args);
    }

    /// <summary>
    /// 弹出结果框
    /// </summary>
    public static void PopGachaboxResultMessagebox(GachaboxResult result)
    {
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = "提 示";
        args.yesText = GameDataSet.GetHintText("Btn_Text_Confirm");
        args.messageText = GameDataSet.Instance.GetGachaboxResultHintText(result);
        // The gacha prompt always uses the no-op handler, whatever the result.
        args.resultCallback = push_Gachabox;
        MessageBoxManager.Instance.Open(GeneralTextMessagebox, args);
    }
}
