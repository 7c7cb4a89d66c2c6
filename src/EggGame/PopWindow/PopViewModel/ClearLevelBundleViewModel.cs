/*
 * Bundle popup with all base behaviour, bound as "ClearLevelBundleViewModel".
 */
using Gravity.DataBinding;

public class ClearLevelBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "ClearLevelBundleViewModel"; }
    }
}
