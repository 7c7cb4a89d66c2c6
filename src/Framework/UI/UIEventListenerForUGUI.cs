using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>A click listener added to a UI GameObject: `UIEventListenerForUGUI.Get(go).onClick = handler`.</summary>
public class UIEventListenerForUGUI : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>The GameObject's listener, added if it has none.</summary>
    public static UIEventListenerForUGUI Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListenerForUGUI>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListenerForUGUI>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
