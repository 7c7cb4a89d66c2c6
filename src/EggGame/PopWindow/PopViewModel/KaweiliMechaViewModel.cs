/*
 * Bundle popup with all base behaviour, bound as "KaweiliMechaViewModel".
 */
using Gravity.DataBinding;

public class KaweiliMechaViewModel : BaseBundleViewModel 
{
    protected override string BindName
    {
        get { return "KaweiliMechaViewModel"; }
    }

}
