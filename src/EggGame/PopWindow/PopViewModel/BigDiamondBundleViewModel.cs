/*
 * Bundle popup with all base behaviour, bound as "BigDiamondBundleViewModel".
 */
using Gravity.DataBinding;

public class BigDiamondBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "BigDiamondBundleViewModel"; }
    }
}
