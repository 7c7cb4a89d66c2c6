/*
 * Gift-package view bound as VIPBundleViewModel, whose Pop override has an empty body, so popping
 * it shows nothing.
 */
using Gravity.IxvoVia;

public class VIPBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get
        {
            return "VIPBundleViewModel";
        }
    }

    public override void Pop(PopupBuyButtonType buyBtn, PopupBuyButtonText buyBtnText, PopupCloseButtonType closeBtn, bool enableFinger)
    {
    }
}
