/*
 * Gift-package view bound under the name SmallDiamondBundleViewModel.
 */
using Gravity.IxvoVia;

public class SmallDiamondBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get
        {
            return "SmallDiamondBundleViewModel";
        }
    }
}
