/*
 * Bundle popup with all base behaviour, bound as "ImprintBundleViewModel".
 */
using Gravity.DataBinding;

public class ImprintBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get 
        {
            return "ImprintBundleViewModel";
        }
    }
}
