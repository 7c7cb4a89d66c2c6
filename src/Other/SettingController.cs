using UnityEngine;
using Gravity.IxvoVia;
/// <summary>
/// Settings panel controller: shows or hides the exchange-code entry from SDKManager.IsShowKey each
/// time the panel is enabled, and wires the quit button to an exit confirmation. When SDKManager
/// says to pop a package on quit, that package popup appears first, and the confirmation dialog
/// opens only from the popup's close callback.
/// </summary>
public class SettingController : BaseSingleton<SettingController>
{


    GameObject outGame;
    GameObject exchangeCode;

    void Awake()
    {
        // The base singleton setup runs first, and the child lookups follow. OnEnable comes after
        // Awake, so exchangeCode is already resolved when CheckSDK uses it.
        base.Awake();
        outGame = UITools.RecursiveSearch(transform, "OutGame").gameObject;
        exchangeCode = UITools.RecursiveSearch(transform, "ExchangeCode").gameObject;
    }

    void OnEnable()
    {
        CheckSDK();
    }

    void CheckSDK()
    {
        exchangeCode.SetActive(SDKManager.Instance.IsShowKey);
    }
	
	void Start ()
    {
        UIEventListenerForUGUI.Get(this.outGame).onClick = OpenOutGame;
    }

    


    void OpenOutGame(GameObject go)
    {
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = GameDataSet.GetHintText("GameExit_Title_Text");
        args.messageText = GameDataSet.GetHintText("GameExit_Message");
        // Only a Yes answer quits the application; any other result leaves the game running.
        args.resultCallback = (p) =>
        {
            if (p == MessageBoxResult.Yes)
            {
                Application.Quit();
            }
        };
        if (SDKManager.Instance.IsPopPackageOnQuit)
        {
            // QuitPackage's enum name is used as the lookup key for the matching
            // PackageCategoryFlag, the same conversion the SetAuditPackage* methods use.
            PackageCategoryFlag packageCategory = DataLoader.GetType<PackageCategoryFlag>(SDKManager.Instance.QuitPackage.ToString());
            PopManager.Instance.PopItemWithNoramlState(packageCategory, null, () =>
            {
                OutGame(args);
            });
        }
        else
        {
            OutGame(args);
        }
    }

    static void OutGame(MessageBoxManager.MessageBoxArgs args)
    {
        MessageBoxManager.Instance.Open("GameExitMessagebox", args);
    }
}
