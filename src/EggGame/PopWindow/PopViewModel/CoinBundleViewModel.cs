/*
 * Bundle popup with all base behaviour, bound as "CoinBundleViewModel".
 */
using Gravity.DataBinding;

public class CoinBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "CoinBundleViewModel"; }
    }
}
