/*
 * Bundle popup with all base behaviour, bound as "ClearLevelRewardBundleViewModel".
 */
using Gravity.DataBinding;

public class ClearLevelRewardBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "ClearLevelRewardBundleViewModel"; }
    }
}
