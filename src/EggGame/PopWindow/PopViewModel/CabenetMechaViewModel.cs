/*
 * Bundle popup with all base behaviour, bound as "CabenetMechaViewModel".
 */
using Gravity.DataBinding;

public class CabenetMechaViewModel : BaseBundleViewModel 
{
    protected override string BindName
    {
        get { return "CabenetMechaViewModel"; }
    }

}
