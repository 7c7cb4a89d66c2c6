using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using gamedef;

/// <summary>
/// Reward popup; child 0 is the panel that Show opens and OK closes.
/// </summary>
public class ReceivedGoods : BaseSingleton<ReceivedGoods>
{
    private Image icon;
    private Text count;
    private Text itemName;
    private GameObject ok;
    private GameObject bg;

    void Awake()
    {
        base.Awake();
        icon = UITools.RecursiveSearch(transform, "Icon").GetComponent<Image>();
        count = UITools.RecursiveSearch(transform, "Number").GetComponent<Text>();
        itemName = UITools.RecursiveSearch(transform, "Name").GetComponent<Text>();
        ok = UITools.RecursiveSearch(transform, "Ok").gameObject;
        bg = UITools.RecursiveSearch(transform, "BG").gameObject;
    }

    void Start()
    {
        // OK hides the panel only after the icon's fly-away animation ends.
        UIEventListenerForUGUI.Get(ok).onClick = (go) => 
        {
            PlayAnim(()=> 
            {
                transform.GetChild(0).gameObject.SetActive(false);
            });
        };
    }

    /// <summary>
    /// IDs missing from the item config are looked up as currencies by their string form.
    /// </summary>
    public void Show(uint itemID, int count)
    {
        ItemDefine itemDefine = ItemConfigHelper.Instance.Get(itemID);
        if (itemDefine == null)
        {
            var currencyItem = CurrencyConfigHelper.Instance.Get(itemID.ToString());
            icon.sprite = SpriteManager.Instance.GetSprite(currencyItem.IconName);
            itemName.text = currencyItem.Name;
        }
        else
        {
            icon.sprite = SpriteManager.Instance.GetSprite(itemDefine.IconName);
            itemName.text = itemDefine.Name;
        }
        // For example, a count of 5 shows "x5".
        this.count.text = "x" + count;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Phase one takes 0.15s: the icon rises to y 65 and scales to 1.3. Phase two starts when the
    /// scale tween ends and takes 0.55s: the icon drops to y -371 and shrinks to 0.3. Then call
    /// runs and the layout is restored.
    /// </summary>
    private void PlayAnim(System.Action call)
    {
        bg.SetActive(false);
        count.gameObject.SetActive(false);
        itemName.gameObject.SetActive(false);
        // The start position is kept so the icon is back in place for the next Show.
        var pos = icon.transform.localPosition;
        icon.transform.DOLocalMoveY(65f, 0.15f).SetEase(Ease.Linear);
        icon.transform.DOScale(1.3f, 0.15f).SetEase(Ease.Linear).OnComplete(() => 
        {
            icon.transform.DOScale(0.3f, 0.55f).SetEase(Ease.Linear);
            icon.transform.DOLocalMoveY(-371f, 0.55f).SetEase(Ease.Linear).OnComplete(() => 
            {
                call();
                bg.SetActive(true);
                count.gameObject.SetActive(true);
                itemName.gameObject.SetActive(true);
                icon.transform.localPosition = pos;
                icon.transform.localScale = Vector3.one;
            });
            
        });
    }
}
