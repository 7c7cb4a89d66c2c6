/*
 * Binding source for a text popup, registered under "TextPopUpViewModel" in Start and removed in
 * OnDestroy. TextPopUp fires PopUpEvent with true and then sets TextContent.
 */
using Gravity.DataBinding;
using UnityEngine;
public class TextPopUpViewModel : BindableMonoBehaviour {
    private const string BindName = "TextPopUpViewModel";
    #region propertyContent

    /// <summary>
    /// 设置PopUp动画显示(true为显示，false为不显示)
    /// </summary>
    private BoolUnityEvent popUpEvent = new BoolUnityEvent();

    public BoolUnityEvent PopUpEvent
    {
        get { return popUpEvent; }
        set { SetProperty(ref popUpEvent, value, "PopUpEvent"); }
    }

    string textContent;

    public string TextContent
    {
        get { return textContent; }
        set { SetProperty(ref textContent, value, "TextContent"); }
    }

    #endregion

    void Start()
    {
        // Bind
        if (BindingManager.Instance != null)
            BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        // Remove from binding
        if (BindingManager.Instance != null)
            BindingManager.Instance.RemoveSource(this);
    }

    public void TextPopUp(string text)
    {
        // The show event is raised before the new text is assigned.
        popUpEvent.Invoke(true);
        TextContent = text;
    }
    
}
