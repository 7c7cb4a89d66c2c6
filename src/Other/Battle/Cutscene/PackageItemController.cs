/*
 * Shows one purchasable package popup: its price text, close icons and an optional overlay button,
 * styled from the values SDKManager holds. Awake looks up the child widgets and subscribes Init to
 * GlobleEvent.changePackageState, and OnDestroy removes that subscription. Each enable dispatches
 * that state change. About 0.3 real seconds after the first Update, DelayInit toggles the object
 * off and on and calls Init. Init then reads the package data from BagManager for this popup's
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Gravity.IxvoVia;

public class PackageItemController : MonoBehaviour
{
    Text price;
    Image close;
    Image normalClose;
    GameObject cheatBtn;
    /// <summary>
    /// Free packages skip the price, close-icon and overlay lookups in Awake, and Init returns
    /// before touching them, so those fields stay null.
    /// </summary>
    public bool isFree;
    Text btnDesc;
    GamePackageItemModel packageItem;
    /// <summary>
    /// Key into BagManager.Instance.packageItemDic that picks which package this popup shows.
    /// </summary>
    public PackageCategoryFlag flag;
    void Awake()
    {
        // The non-free widgets are resolved here once, so Init must never reach them when isFree
        // is set.
        if (!isFree)
        {
            cheatBtn = UITools.RecursiveSearch(transform, "PackageCheatMask").gameObject;
            price = UITools.RecursiveSearch(transform, "Price").GetComponent<Text>();
            normalClose = UITools.RecursiveSearch(transform, "NormalClose").FindChild("Icon").GetComponent<Image>();
            close = UITools.RecursiveSearch(transform, "Close").GetComponent<Image>();
        }
        btnDesc = UITools.RecursiveSearch(transform, "Btn_Yellow").GetChild(0).GetComponent<Text>();

        GlobleEvent.changePackageState += Init;
    }
    void OnEnable()
    {
        GlobleEvent.DispatchChangePackageState();
    }

    void OnDestroy()
    {
        GlobleEvent.changePackageState -= Init;
    }

    /// <summary>
    /// Closes the panel registered under this GameObject's name and clears
    /// GlobleEvent.packageCloseCall, which drops any next popup that SDKManager's CheckSDK chain
    /// stored there.
    /// </summary>
    private void BeginTutorial(ITutorialItem item)
    {
        Debug.Log(item);
        string key = gameObject.name;
        ScreenManager.Instance.ClosePanel(key);
        if (GlobleEvent.packageCloseCall != null)
        {
            GlobleEvent.packageCloseCall = null;
        }
    }
   
    void Start()
    {
    }

    /// <summary>
    /// Unscaled seconds counted until the one-time delayed init; once it reaches 0.3 it is never
    /// reset, so DelayInit runs only once per component.
    /// </summary>
    float t = 0;
    bool isInit;
    void Update()
    {
        // Counts real time, so the delay still passes while Time.timeScale is 0. In the frame t
        // reaches 0.3, isInit is set and then consumed below.
        if (t < 0.3f)
        {
            if (!isInit)
            {
                t += Time.unscaledDeltaTime;
            }
            if (t >= 0.3f)
            {
                isInit = true;
            }
        }
        if (isInit)
        {
            isInit = false;
            DelayInit();
        }
    }

    void DelayInit()
    {
        // Turning the object off and on re-runs OnDisable/OnEnable, so the enable-time dispatch
        // fires again before Init is called directly.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        Init();
    }

    void Init()
    {
        // If the flag has no entry, the previously assigned packageItem is kept.
        if (BagManager.Instance.packageItemDic.ContainsKey(flag))
        {
            this.packageItem = BagManager.Instance.packageItemDic[flag];
        }
        if (isFree)
        {
            return;
        }
        if (SDKManager.Instance.IsBigButton)
        {
            cheatBtn.SetActive(true);
        }
        else
        {
            cheatBtn.SetActive(false);
        }
        if (SDKManager.Instance.IsSmallPriceSize)
        {
            price.transform.localScale = Vector3.one * 0.5f;
        }
        else
        {
            price.transform.localScale = Vector3.one;
        }
        price.gameObject.SetActive(true);
        string str = GameDataSet.GetHintText("PackagePriceDesc");
        price.text = string.Format(str, packageItem.NestedShopItemData.Price);
        Color textC = price.color;
        Color iConC = normalClose.color;
        // PriceOpactiy is a 0–255 value mapped to alpha. For example, 128 gives 128/255 ≈ 0.50,
        // and 255 gives fully opaque.
        price.color = new Color(textC.r,textC.g,textC.b, SDKManager.Instance.PriceOpactiy/255f);
        // Any opacity other than exactly 255 hides the normal close icon's parent and shows the
        // alternate close image instead.
        if (SDKManager.Instance.PriceOpactiy != 255)
        {
            normalClose.transform.parent.gameObject.SetActive(false);
            close.gameObject.SetActive(true);
        }
        else
        {
            normalClose.transform.parent.gameObject.SetActive(true);
            close.gameObject.SetActive(false);
        }
        normalClose.color = new Color(iConC.r,iConC.g,iConC.b,SDKManager.Instance.PriceOpactiy/255f);
        // Both close images get the normal icon's original RGB with the configured alpha, so the
        // alternate close image loses its own tint.
        close.color = new Color(iConC.r, iConC.g, iConC.b, SDKManager.Instance.PriceOpactiy/255f);
    }
}
