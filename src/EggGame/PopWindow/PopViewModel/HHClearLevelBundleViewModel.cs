/*
 * Bundle popup with all base behaviour, bound as "HHClearLevelBundleViewModel".
 */
using Gravity.DataBinding;

public class HHClearLevelBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "HHClearLevelBundleViewModel"; }
    }
}
