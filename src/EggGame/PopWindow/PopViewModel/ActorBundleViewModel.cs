/// <summary>
/// Bundle popup with all base behaviour, bound as "ActorBundleViewModel".
/// </summary>
public class ActorBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get { return "ActorBundleViewModel"; }
    }
}
