/*
 * Wires popButton so that a click asks the item info view model to open its message box anchored
 * on rootTransform; nothing happens when rootTransform is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopItemController : MonoBehaviour
{
    public Button popButton;
    public RectTransform rootTransform;

    private void Start()
    {
        // The listener is added once in Start, and popButton may be left unassigned.
        if (popButton != null)
            popButton.onClick.AddListener(PopInfoMessageBox);
    }

    private void Desctroy()
    {
        if (popButton != null)
            popButton.onClick.RemoveListener(PopInfoMessageBox);
    }

    private void PopInfoMessageBox()
    {
        if (rootTransform == null)
            return;

        Vector2 min = rootTransform.rect.min;
        Vector2 max = rootTransform.rect.max;

        if (rootTransform != null)
        {
            InstanceManager.Instance.itemInfoViewModel.PopItemInfoMessageBox(rootTransform);
        }       
    }
}
