/*
 * Pet bundle popup that allows a claim only when CurrentUnlockLevelID is 4 or more. Below that, it
 * shows the PetLockText toast and sends no purchase, so the click guard is not set.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class PetBundleViewModel : BaseBundleViewModel
{


    protected override string BindName
    {
        get { return "PetBundleViewModel"; }
    }

    protected override void ClaimGiftItem()
    {
        if (GameStateManager.Instance.CurrentUnlockLevelID >= 4)
        {
            base.ClaimGiftItem();
        }
        else
        {
            InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("PetLockText"));
        }
    }
}
