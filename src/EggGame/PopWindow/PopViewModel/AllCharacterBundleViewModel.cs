/*
 * Bundle popup whose reward list is the package's rewards with every Character-type item removed.
 * The filtered list is built once in BundleStart.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;


public class AllCharacterBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "AllCharacterBundleViewModel"; }
    }

    private ObservableList<RewardItemModel> itemList;

    public override ObservableList<RewardItemModel> RewardItemList
    {
        get { return itemList; }
    }

    /// <summary>
    /// Runs from the base Start after the package lookup. base.RewardItemList reads packageItem, so
    /// the package must exist by then.
    /// </summary>
    protected override void BundleStart()
    {
        itemList = new ObservableList<RewardItemModel>();
        foreach (var item in base.RewardItemList)
        {
            if (item.ItemType == ItemType.Character)
            {
                continue;
            }
            else itemList.Add(item);
        }
    }
}
