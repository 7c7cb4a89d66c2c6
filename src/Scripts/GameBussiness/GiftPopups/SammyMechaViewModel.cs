/// <summary>
/// Gift-package view bound under the name SammyMechaViewModel.
/// </summary>
public class SammyMechaViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get
        {
            return "SammyMechaViewModel";
        }
    }
}
