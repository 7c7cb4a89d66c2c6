/*
 * Bundle popup with all base behaviour, bound as "NewPlayerBundleViewModel".
 */
using Gravity.DataBinding;

public class NewPlayerBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "NewPlayerBundleViewModel"; }
    }
}
