/*
 * Holds the bindable state for a strengthen panel with two tabs, upgrade and star level, that
 * exclude each other. Start sets up the commands that switch between the tabs. It then registers
 * the object as the binding source "EquipmentStrengthen", and OnDestroy removes it. StartLevelUp
 * clears both type flags and selects the upgrade tab.
 */
using System;
using UnityEngine;
using Gravity.DataBinding;

public class EquipmentStrengthenViewModel : BindableMonoBehaviour
{
    private bool isEquipment;

    /// <summary>
    /// The setter goes through SetProperty so that bindings hear of the change; every bindable
    /// property here works the same way.
    /// </summary>
    public bool IsEquipment {
        get { return isEquipment; }
        set { SetProperty(ref isEquipment, value); }
    }

    private bool isPet;

    public bool IsPet {
        get { return isPet; }
        set { SetProperty(ref isPet, value); }
    }

    private bool enableUpgradeTab;

    public bool EnableUpgradeTab {
        get { return enableUpgradeTab; }
        set { SetProperty(ref enableUpgradeTab, value); }
    }

    private bool enableUpStarLevelTab;

    public bool EnableUpStarLevelTab {
        get { return enableUpStarLevelTab; }
        set { SetProperty(ref enableUpStarLevelTab, value); }
    }
   
    public float delayTime = 0.1f;

    public ICommand EnterUpGradeCommand {
        get;
        private set;
    }

    public ICommand EnterUpStarCommand {
        get;
        private set;
    }

    public ICommand ExitStrengthenPanelCommand {
        get;
        private set;
    }

    void Start() {
        IsEquipment = false;
        IsPet = false;
        ExitStrengthenPanelCommand = new RelayCommand(ExitStrengthenAction);
        // Each tab command turns its own flag on and the other flag off, so after either one runs
        // at most one tab is enabled.
        EnterUpGradeCommand = new RelayCommand(() => {
        	EnableUpgradeTab = true;
        	EnableUpStarLevelTab = false;
        });
        EnterUpStarCommand = new RelayCommand(() => {
            EnableUpgradeTab = false;
        	EnableUpStarLevelTab = true;
        });
        // Registration is skipped when no BindingManager instance exists, and OnDestroy checks the
        // same thing before removing the source.
        var manager = BindingManager.Instance;
        if (manager != null) {
            manager.AddSource(this, "EquipmentStrengthen");
        }
    }

    void OnDestroy() {
        var manager = BindingManager.Instance;
        if (manager != null) {
            manager.RemoveSource(this);
        }
    }

    public void StartLevelUp(Action upLevelCallBack, Action upStarCallBack) {
        IsEquipment = false;
        IsPet = false;
        EnableUpgradeTab = true;
        EnableUpStarLevelTab = false;
    }

    void ExitStrengthenAction() {
        
    }

}
