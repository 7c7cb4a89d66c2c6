/*
 * Exposes a close command for the "MechaEvolutionMessageBox" message box. Start creates the
 * command before registering the object as binding source "EvolutionViewModel", and OnDestroy
 * removes it.
 */
using Gravity.DataBinding;
using UnityEngine;

public class EvolutionViewModel : BindableMonoBehaviour {

    const string bindName = "EvolutionViewModel";

    public ICommand CloseCommand { get; private set; }

    void Start()
    {
        RegisterCommand();

        BindUtility.AddSource(this,bindName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }


    void RegisterCommand()
    {
        CloseCommand = new RelayCommand(ClosePanel );
    }

    void ClosePanel()
    {
        MessageBoxManager.Instance.Close("MechaEvolutionMessageBox", true);
    }
}
