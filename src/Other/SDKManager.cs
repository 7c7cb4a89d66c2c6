/*
 * Scene-wide store for the package and pay settings that arrive as strings through the public Set*
 * methods. It also bridges payment calls to the Android activity through AndroidJavaClass. Pay
 * stores a single result callback, and OnPayFinish later maps the returned code string onto it.
 * The static CheckSDK and CheckDropSDK run up to three package popups one after another through
 * PopManager. While a popup is open, they record it in LocalMode.Instance.CurrentPackage.
 */
using UnityEngine;
using Gravity.IxvoVia;
using System;

public class SDKManager : MonoBehaviour
{

    private static SDKManager instance = null;
    /// <summary>
    /// Lazily finds the first SDKManager in the loaded scenes and caches it. If none exists, it
    /// logs and returns null, and the search is retried on the next access.
    /// </summary>
    public static SDKManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(SDKManager)) as SDKManager;
                if (!instance)
                    Debug.Log("Can not find SDKManager instance");
            }
            return instance;
        }
    }
    void OnStart()
    {
        this.name = "GameSystem";
    }
    /// <summary>
    /// 支付按钮入口类型
    /// 0 为不显示
    /// 1 为购买
    /// 2 为领取福利
    /// </summary>
    public enum PayButtonTypeEnum
    {
        None,
        Buy,
        Reward,
        Select
    }

    /// <summary>
    /// The numeric values matter because the Set* methods cast parsed integers straight to this
    /// enum. 5 has no named member, so a value of 5 formats as "5" rather than a name.
    /// </summary>
    public enum PackageType
    {
        None = 0,

        /// <summary>
        /// 累充礼包
        /// </summary>
        HHClearLevelBundle,

        /// <summary>
        /// 宠物礼包
        /// </summary>
        PetBundle,

        /// <summary>
        /// 角色礼包
        /// </summary>
        ActorBundle,

        /// <summary>
        /// 章节礼包
        /// </summary>
        ClearLevelRewardBundle,

        /// <summary>
        /// 印卡礼包
        /// </summary>
        ImprintBundle = 6,

        /// <summary>
        /// 寻宝礼包
        /// </summary>
        BenefitsBundle,

        /// <summary>
        /// 首通礼包关卡礼包
        /// </summary>
        ClearLevelBundle,

        /// <summary>
        /// 关卡最高记录礼包
        /// </summary>
        MaxClearLevelBundle,

        /// <summary>
        /// 全部角色礼包
        /// </summary>
        AllCharacterBundle,

        /// <summary>
        /// 全部宠物礼包
        /// </summary>
        SPetBundle,
    }

    public SDKManager.PayButtonTypeEnum ButtonType
    {
        get
        {
            return this.buttonType;
        }
    }

    PayButtonTypeEnum buttonType;

    /// <summary>
    /// Alpha on a 0–255 scale, read by PackageItemController; 255 is the only value that keeps the
    /// normal close icon.
    /// </summary>
    public int PriceOpactiy
    {
        get
        {
            return priceOpacity;
        }
    }
    int priceOpacity;

    public bool IsSmallPriceSize
    {
        get
        {
            return isSmallPriceSize;
        }
    }
    bool isSmallPriceSize;

    public bool IsBigButton
    {
        get
        {
            return isBigButton;
        }
    }
    bool isBigButton;

    public bool IsPopPackageOnQuit
    {
        get
        {
            return isPopPackageOnQuit;
        }
    }
    bool isPopPackageOnQuit;

    public PackageType QuitPackage
    {
        get
        {
            return quitPackage;
        }
    }
    PackageType quitPackage;

    public bool IsShowReward
    {
        get
        {
            return isShowReward;
        }
    }
    bool isShowReward;

    public bool IsShowKey
    {
        get
        {
            return isShowKey;
        }
    }
    bool isShowKey;

    public string AboutString
    {
        get
        {
            return aboutString;
        }
    }
    string aboutString;

    public bool IsShowMoreGames
    {
        get
        {
            return isShowMoreGames;
        }
    }
    bool isShowMoreGames;

    public OperatorTypeEnum OperatorType
    {
        get
        {
            return operatorType;
        }
    }
    OperatorTypeEnum operatorType;


    public PackageCategoryFlag PackageA1 { get; set; }
    public PackageCategoryFlag PackageA2 { get; set; }
    public PackageCategoryFlag PackageA3 { get; set; }
    public PackageCategoryFlag PackageB1 { get; set; }
    public PackageCategoryFlag PackageB2 { get; set; }
    public PackageCategoryFlag PackageC1 { get; set; }
    public PackageCategoryFlag PackageC2 { get; set; }
    public PackageCategoryFlag PackageD1 { get; set; }
    public PackageCategoryFlag PackageD2 { get; set; }
    public PackageCategoryFlag PackageE1 { get; set; }
    public PackageCategoryFlag PackageE2 { get; set; }
    public PackageCategoryFlag PackageF1 { get; set; }
    public PackageCategoryFlag PackageF2 { get; set; }
    public PackageCategoryFlag PackageG1 { get; set; }
    public PackageCategoryFlag PackageG2 { get; set; }
    public PackageCategoryFlag PackageH1 { get; set; }
    public PackageCategoryFlag PackageH2 { get; set; }
    public PackageCategoryFlag PackageH3 { get; set; }

    /// <summary>
    /// The string must parse as an int, or int.Parse throws. The number is cast to PackageType, and
    /// the member's name is handed to DataLoader to get the matching PackageCategoryFlag. For
    /// example, "6" gives ImprintBundle and looks up "ImprintBundle". All the SetAuditPackage*
    /// methods below work the same way, each for its own property.
    /// </summary>
    public void SetAuditPackageA1(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageA1 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageA2(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageA2 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageA3(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageA3 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageB1(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageB1 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageB2(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageB2 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageC1(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageC1 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageC2(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageC2 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageD1(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageD1 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageD2(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageD2 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageE1(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageE1 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageE2(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageE2 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageF1(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageF1 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageF2(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageF2 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageG1(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageG1 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageG2(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageG2 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageH1(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageH1 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageH2(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageH2 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    public void SetAuditPackageH3(string value)
    {
        PackageType type = (PackageType)int.Parse(value);
        this.PackageH3 = DataLoader.GetType<PackageCategoryFlag>(type.ToString());
    }

    /// <summary>
    /// int.Parse and bool.Parse in these setters throw on text that does not parse, for example
    /// "yes" for a bool.
    /// </summary>
    public void SetButtonType(string value)
    {
        this.buttonType = (PayButtonTypeEnum)int.Parse(value);
    }

    public void SetPriceOpacity(string value)
    {
        this.priceOpacity = int.Parse(value);
    }

    public void SetPriceSize(string value)
    {
        this.isSmallPriceSize = bool.Parse(value);
    }

    public void SetButtonSize(string value)
    {
        this.isBigButton = bool.Parse(value);
    }

    public void SetQuitPackage(string packageID)
    {
        // The flag comes from an exact string comparison, so only the literal "0" turns the quit
        // popup off.
        this.isPopPackageOnQuit = packageID != "0";
        this.quitPackage = (PackageType)int.Parse(packageID);
    }

    public void SetReward(string value)
    {
        this.isShowReward = bool.Parse(value);
    }

    public void SetKey(string value)
    {
        this.isShowKey = bool.Parse(value);
    }

    public void SetAboutString(string str)
    {
        this.aboutString = str;
    }

    public void SetShowMoreGames(string value)
    {
        this.isShowMoreGames = bool.Parse(value);
    }

    public void MoreGames()
    {
        CallToAndroid("MoreGames");
    }
    public enum OperatorTypeEnum
    {
        None,
        CM,
        CU,
        CT
    }
    public void SetOperators(string Operators)
    {
        this.operatorType = (OperatorTypeEnum)int.Parse(Operators);
    }


    public enum PayResultEnum
    {
        Success = 0,
        Faild = 1,
        Cancel = 2,
    }

    /// <summary>
    /// Holds only the most recent Pay callback. A new Pay call replaces it before an earlier result
    /// arrives.
    /// </summary>
    Action<PayResultEnum> PayFinishEvent;


    //成功
    void orderSuccess()
    {
        PayFinishEvent(PayResultEnum.Success);
    }

    //失败
    void orderFaild()
    {
        PayFinishEvent(PayResultEnum.Faild);
    }

    //取消
    void orderCancel()
    {
        PayFinishEvent(PayResultEnum.Cancel);
    }

    /// <summary>
    /// The incoming codes do not follow PayResultEnum's numbers: "0" means failure, "1" success and
    /// "2" cancel. Any other string is ignored and the callback is not invoked.
    /// </summary>
    public void OnPayFinish(string result)  
    {
        switch (result)
        {
            case "0":
                orderFaild();
                break;
            case "1":
                orderSuccess();
                break;
            case "2":
                orderCancel();
                break;
        }
    }

    /// <summary>
    /// Shows p1, then p2, then p3. Each step after a shown popup is stored in
    /// GlobleEvent.packageCloseCall, so it waits for that popup to close. A None entry is skipped
    /// and the chain moves straight on. For example, with (None, X, None), X is shown at once, and
    /// when it closes p3 is skipped, exitCall runs, and the shared state is reset.
    /// </summary>
    public static void CheckSDK(Gravity.IxvoVia.PackageCategoryFlag p1,Gravity.IxvoVia.PackageCategoryFlag p2,Gravity.IxvoVia.PackageCategoryFlag p3 = Gravity.IxvoVia.PackageCategoryFlag.None,System.Action exitCall=null)
    {
        if (p1 != PackageCategoryFlag.None)
        {
            PopManager.Instance.PopItem(PopupCondition.Other,p1);
            LocalMode.Instance.CurrentPackage = p1;
            GlobleEvent.packageCloseCall = () =>
            {
                OpenPackage1(p2,p3,() =>
                {
                    OpenPackage2(p3, exitCall);
                });
            };
        }
        else
        {
            OpenPackage1(p2, p3, () =>
            {
                OpenPackage2(p3, exitCall);
            });
        }
    } 

    /// <summary>
    /// Shows p2 and stores call as the close step. If p2 is None, call runs immediately.
    /// </summary>
    static void OpenPackage1(PackageCategoryFlag p2,PackageCategoryFlag p3, System.Action call)
    {
        if (p2 != PackageCategoryFlag.None)
        {
            PopManager.Instance.PopItem(PopupCondition.Other, p2);
            LocalMode.Instance.CurrentPackage = p2;
            GlobleEvent.packageCloseCall = call;
        }
        else
        {
            if (call != null)
                call();
        }
    }

    /// <summary>
    /// Last link in the chain. Whether p3 is shown or skipped, exitCall runs and then
    /// packageCloseCall and CurrentPackage are cleared, so no later close re-runs the chain.
    /// </summary>
    static void OpenPackage2(PackageCategoryFlag p3,System.Action call = null)
    {
        if (p3 != PackageCategoryFlag.None)
        {
            PopManager.Instance.PopItem(PopupCondition.Other, p3);
            LocalMode.Instance.CurrentPackage = p3;
            GlobleEvent.packageCloseCall = () =>
            {
                if (call != null)
                    call();
                GlobleEvent.packageCloseCall = null;
                LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
            };
        }
        else
        {
            if (call != null)
                call();
            GlobleEvent.packageCloseCall = null;
            LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
        }
    }

    /// <summary>
    /// Unlike CheckSDK, this passes the enter and exit callbacks straight to PopManager.PopItem
    /// instead of using packageCloseCall. When p1 is shown, exitCall runs after p1 closes and again
    /// after the follow-up popup chosen by OpenPackage closes.
    /// </summary>
    public static void CheckDropSDK(Gravity.IxvoVia.PackageCategoryFlag p1, Gravity.IxvoVia.PackageCategoryFlag p2, Gravity.IxvoVia.PackageCategoryFlag p3,System.Action enterCall = null ,System.Action exitCall = null)
    {
        Debug.Log(p1);
        if (p1 != PackageCategoryFlag.None)
        {
            PopManager.Instance.PopItem(PopupCondition.Other, p1, enterCall, () =>
            {
                if (exitCall!=null)
                {
                    exitCall();
                }
                Debug.Log(p2);
                OpenPackage(p2,p3,enterCall,exitCall);
            });
            LocalMode.Instance.CurrentPackage = p1;
        }
        else
        {
            OpenPackage(p2, p3, enterCall, exitCall);
        }
    }  

    /// <summary>
    /// Chooses one package by the selected level node's parity: an odd NodeId shows p and an even
    /// one shows p1. For example, node 3 picks p and node 4 picks p1. If the chosen flag is None,
    /// exitCall runs at once. In every branch CurrentPackage ends as None.
    /// </summary>
    static void OpenPackage(PackageCategoryFlag p, PackageCategoryFlag p1, System.Action enterCall = null, System.Action exitCall = null)
    {
        if (GameStateManager.Instance.SelectedLevelNode.NodeId % 2 != 0)
        {
            if (p != PackageCategoryFlag.None)
            {
                PopManager.Instance.PopItem(PopupCondition.Other, p, enterCall, () =>
                {
                 
                    if (exitCall != null)
                    {
                        exitCall();
                    }
                    LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
                });
                LocalMode.Instance.CurrentPackage = p;
            }
            else
            {
                if (exitCall != null)
                {
                    exitCall();
                }
                LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
            }
        }
        else
        {
            if (p1 != PackageCategoryFlag.None)
            {
                PopManager.Instance.PopItem(PopupCondition.Other, p1, enterCall, () =>
                {
                    if (exitCall != null)
                    {
                        exitCall();
                    }
                    LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
                });
                LocalMode.Instance.CurrentPackage = p1;
            }
            else
            {
                if (exitCall != null)
                {
                    exitCall();
                }
                LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
            }
        }
    }

    /// <summary>
    /// 打开礼包
    /// </summary>
    public void Pay(int index,Action<PayResultEnum> call)
    {
        // The callback is stored before the Android call, so a result that comes back through
        // OnPayFinish finds it set.
        PayFinishEvent = call;
        CallToAndroid("Pay",index);
    }

    /// <summary>
    /// Calls the named Java method on Unity's current Android activity and returns its result as T.
    /// This only works in an Android player.
    /// </summary>
    T CallToAndroid<T>(string functionName, params object[] args)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        T returnValue = jo.Call<T>(functionName, args);
        return returnValue;
    }

    void CallToAndroid(string functionName, params object[] args)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call(functionName, args);
    }
}
