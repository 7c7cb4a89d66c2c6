/*
 * MonoBehaviour that exposes main menu commands to data binding. Start creates the race, shop and
 * settings commands and then registers this object with BindingManager under "MainMenu"; OnDestroy
 * removes it if the manager still exists.
 */
using DG.Tweening;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;
using UnityEngine.UI;
using DevTools;

public class MainMenu : MonoBehaviour
{
    public ICommand StartRaceCommand { get; private set; }
    public ICommand OpenShopCommand { get; private set; }
    public ICommand OpenConfigCommand { get; private set; }

    private void Start()
    {
        StartRaceCommand = new RelayCommand(StartRace);
        OpenShopCommand = new RelayCommand(OpenShop);
        OpenConfigCommand = new RelayCommand(OpenConfig);
        // Registration comes after the commands are created, so bindings resolve to non-null
        // commands.
        BindingManager.Instance.AddSource(this, "MainMenu");
    }

    private void OnDestroy()
    {
        // During teardown the manager may already be gone; the check skips removal in that case.
        if (BindingManager.Instance != null)
        {
            BindingManager.Instance.RemoveSource(this);
        }
    }

    private void OpenShop()
    {
        ScreenManager.Instance.EnterMenu("ShopPanel");
    }

    private void StartRace()
    {
    }

    private void OpenConfig()
    {
        ScreenManager.Instance.EnterMenu("SettingMessageBox");
    }
}
