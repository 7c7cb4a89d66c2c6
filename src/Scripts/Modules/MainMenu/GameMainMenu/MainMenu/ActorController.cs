using UnityEngine;
using UnityEngine.UI;

public class ActorController : BaseSingleton<ActorController>
{

    private GameObject upMax;
    private Text des;

    private GameObject model;
    private Vector3 pos;
    private Vector3 scale;

    private string CurrentItem { get { return LocalMode.Instance.CurrentActor.ItemID; } }

    void Awake()
    {
        base.Awake();
        var body = UITools.RecursiveSearch(this.transform, "Body");
        upMax = UITools.RecursiveSearch(body, "Btn_UpgradeMax").gameObject;
    }

	void Start () 
    {
        // Saves the model's own transform before moving it into this view's pose. OnDisable puts
        // it back.
        model = GameMainMenuModelManager.GetInstance().GetItemModel("CharacterModel");
        if (model != null)
        {
            scale = model.transform.localScale;
            pos = model.transform.localPosition;

            model.transform.localPosition = new Vector3(0, -8, 0);
            model.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
        }

        des = upMax.transform.FindChild("Desc").GetComponent<Text>();

        UIEventListenerForUGUI.Get(upMax).onClick = ActorUpLvlMax;

        Init();
	}

    /// <summary>
    /// On the first enable, OnEnable runs before Start while model is still null, so Start makes
    /// the first save. Later enables save again, so the restore returns the pose the panel found.
    /// </summary>
    void OnEnable()
    {
        if (model != null)
        {
            pos = model.transform.localPosition;
            scale = model.transform.localScale;
            model.transform.localPosition = new Vector3(0, -8, 0);
            model.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
        }
    }

    void OnDisable()
    {
        if (model != null)
        {
            model.transform.localPosition = pos;
            model.transform.localScale = scale;
        }
    }

    /// <summary>
    /// Buys the max level through shop entry 800002. The upgrade runs only if CheckBuy invokes the
    /// callback.
    /// </summary>
    void ActorUpLvlMax(GameObject go)
    {
        var model = BagManager.Instance.CurrentCharacterItem;
        gamedef.ShopDefine define = ShopConfigHelper.Instance.Get(800002);
        LocalMode.Instance.CheckBuy(
            LocalMode.GetPriceByOperator(define.Price),
            (Gravity.IxvoVia.CurrencyType)define.ConsumeType,
            () =>
            {
                Gravity.IxvoVia.LocalServerService.Instance.UpgradeCharacterLevelMax(CurrentItem);
            },
            define.ShopPoint);
    }

    void Init()
    {
        gamedef.ShopDefine define = ShopConfigHelper.Instance.Get(800002);
        // The label reads "buy for <price> yuan".
        des.text = string.Format("{0}元购买", LocalMode.GetPriceByOperator(define.Price));
    }

}
