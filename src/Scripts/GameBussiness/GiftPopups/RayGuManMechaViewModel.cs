/*
 * Gift-package view bound under the name RayGuManMechaViewModel.
 */
using Gravity.IxvoVia;

public class RayGuManMechaViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get
        {
            return "RayGuManMechaViewModel";
        }
    }
}
