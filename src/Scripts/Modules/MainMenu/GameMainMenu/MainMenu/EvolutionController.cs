using UnityEngine;
using UnityEngine.UI;

public class EvolutionController : MonoBehaviour
{
    private GameObject Model;
    private Vector3 vec;
    private Vector3 pos;

    private Text upMaxPrice;
    private GameObject upMax;

    gamedef.ShopDefine shop;

	// Use this for initialization
    void Awake()
    {
        upMax = UITools.RecursiveSearch(this.transform, "Btn_Coin").gameObject;
        upMaxPrice = UITools.RecursiveSearch(upMax.transform, "Desc").GetComponent<Text>();

        // The model is found by the name "CharacterModel". If it is absent, Model stays null and
        // the scale and position changes are skipped.
        foreach (var item in GameMainMenuModelManager.GetInstance().mainMenuModels)
        {
            if (item.name == "CharacterModel")
            {
                Model = item.root.gameObject;
                break;
            }
        }
        Init();
    }

    /// <summary>
    /// Awake has already set Model. The current transform is saved on each enable and restored in
    /// OnDisable.
    /// </summary>
    void OnEnable()
    {
        if (Model != null)
        {
            vec = Model.transform.localScale;
            pos = Model.transform.localPosition;
            Model.transform.localScale = Vector3.one;
            Model.transform.localPosition = new Vector3(0, -6f, 0);
        }
        // The shop entry is re-read on each enable, so the label and the purchase use the current
        // price.
        Init();

        // onClick is assigned rather than added to, so handlers do not pile up across enables.
        UIEventListenerForUGUI.Get(upMax).onClick = UpEvolutionMax;
    }

    /// <summary>
    /// Acts only for an owned mecha of the current character. The currency is fixed to CNY here.
    /// </summary>
    private void UpEvolutionMax(GameObject go)
    {
        if (BagManager.Instance != null)
        {
            CharacterItemModel model = BagManager.Instance.CurrentCharacterItem;
            if (model != null && BagManager.Instance.MechaItemDic.ContainsKey(model.MechaID))
            {
                var currentSelectMecha = BagManager.Instance.MechaItemDic[model.MechaID];
                if (currentSelectMecha.IsOwnItem == true)
                {
                    LocalMode.Instance.CheckBuy(
                           LocalMode.GetPriceByOperator(shop.Price),
                           Gravity.IxvoVia.CurrencyType.CNY,
                           () =>
                   {
                       Gravity.IxvoVia.ClientService.Instance.ServerService.UpgradeMechaStarLevel(currentSelectMecha.ItemID, true);
                   },
                   shop.ShopPoint);
                }
            }
        }
    }

    void OnDisable()
    {
        if (Model != null)
        {
            Model.transform.localScale = vec;
            Model.transform.localPosition = pos;
        }
    }

    void Init()
    {
        shop = ShopConfigHelper.Instance.Get(800003);
        upMaxPrice.text = string.Format("{0}元购买", LocalMode.GetPriceByOperator(shop.Price));
    }
}
