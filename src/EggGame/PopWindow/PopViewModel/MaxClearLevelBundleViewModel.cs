/*
 * Bundle popup with all base behaviour, bound as "MaxClearLevelBundleViewModel".
 */
using Gravity.DataBinding;

public class MaxClearLevelBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "MaxClearLevelBundleViewModel"; }
    }
}
