/*
 * Bundle popup with all base behaviour, bound as "BenefitsBundleViewModel".
 */
using Gravity.DataBinding;

public class BenefitsBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "BenefitsBundleViewModel"; }
    }
}
