/*
 * Exposes a close command that shuts the rune message box, creating it before registering this
 * component as a binding source and removing the registration on destroy.
 */
using UnityEngine;
using Gravity.DataBinding;

public class RunesViewModel : BindableMonoBehaviour
{
    private const string bindName = "RunesViewModel";

    public ICommand CloseCommand
    {
        get;
        private set;
    }

    void Start()
    {
        RegisterCommand();

        BindUtility.AddSource(this, bindName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    void RegisterCommand()
    {
        CloseCommand = new RelayCommand(ClosePanel);
    }

    void ClosePanel()
    {
        MessageBoxManager.Instance.Close("MechaRunesMessageBox", true);
    }
}
