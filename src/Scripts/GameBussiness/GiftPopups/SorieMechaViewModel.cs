/// <summary>
/// Gift-package view bound under the name SorieMechaViewModel.
/// </summary>
public class SorieMechaViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get
        {
            return "SorieMechaViewModel";
        }
    }
}
