/*
 * Bundle popup with all base behaviour, bound as "HugeDiamondBundleViewModel".
 */
using Gravity.DataBinding;

public class HugeDiamondBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "HugeDiamondBundleViewModel"; }
    }
}
