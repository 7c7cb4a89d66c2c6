/*
 * Fragment model for an evolve requirement that adds a needed count and formats owned versus
 * needed as rich text: red while short, green once met. For example, owning 3 of 5 gives
 * "<color=red>3</color>/5".
 */
using Gravity.IxvoVia;
using UnityEngine;

public class EvolveFragmentItemModel : FragmentItemModel
{
    int needCount = 0;

    public EvolveFragmentItemModel(FragmentItemData itemData, int p_needCount) : base(itemData)
    {
        needCount = p_needCount;
    }

    public int NeedCount
    {
        get { return needCount; }
        set { SetProperty(ref needCount, value); }
    }

    public string PriceDescription
    {
        get
        {
            // Equal counts count as met, so 5 of 5 shows green.
            if (NeedCount > Count)
            {
                return string.Format("<color=red>{0}</color>/{1}", FragmentCount, NeedCount);
            }
            else
            {
                return string.Format("<color=green>{0}</color>/{1}", FragmentCount, NeedCount);
            }
        }
    }
}
