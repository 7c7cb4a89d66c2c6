/*
 * Bundle popup with all base behaviour, bound as "GiardaMechaViewModel".
 */
using Gravity.DataBinding;

public class GiardaMechaViewModel : BaseBundleViewModel 
{
    protected override string BindName
    {
        get { return "GiardaMechaViewModel"; }
    }

}
