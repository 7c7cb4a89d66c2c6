/*
 * Bundle popup with all base behaviour, bound as "PetsBundleViewModel".
 */
using Gravity.DataBinding;

public class PetsBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "PetsBundleViewModel"; }
    }
}
