/*
 * Backs a growth screen with four mutually exclusive tab flags (role, weapon, equipment, vehicle,
 * prop) that bound views read. Start creates the three tab commands and registers this object as a
 * binding source. It also registers BagManager under "GameBagManager", but only when no source
 * with that name exists yet, and OnDestroy undoes only what Start added. Each command runs a
 * Delay* wrapper, which calls the matching Open* method. That method clears every tab flag and
 * then sets one, so only the requested tab stays on.
 */
using UnityEngine;
using UnityEngine.UI;

using Gravity.DataBinding;

public class GrothUpViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Name under which Start registers this object with the BindingManager.
    /// </summary>
    private const string GrothUpInfoString = "GrothUpInfo";
    
    private bool roleEnable;
    private bool weaponEnable;
    private bool equipmentEnable;
    private bool vehicleEnable;
    private bool propEnable;

    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public bool isDebug = false;

    /// <summary>
    /// Set only when Start itself added BagManager as a source. OnDestroy then removes that source
    /// only if this object added it, and leaves it alone if some other object registered it.
    /// </summary>
    private bool addedBagSource = false;

    public bool RoleEnable
    {
        get { return roleEnable; }
        // Each setter passes its own property name as a string to SetProperty, so renaming a
        // property means updating that string too.
        set { SetProperty<bool>(ref roleEnable, value, "RoleEnable"); }
    }

    public bool WeaponEnable
    {
        get { return weaponEnable; }
        set { SetProperty<bool>(ref weaponEnable, value, "WeaponEnable"); }
    }
    
    public bool EquipmentEnable
    {
        get { return equipmentEnable; }
        set { SetProperty<bool>(ref equipmentEnable, value, "EquipmentEnable"); }
    }
    
    public bool VehicleEnable
    {
        get { return vehicleEnable; }
        set { SetProperty<bool>(ref vehicleEnable, value, "VehicleEnable"); }
    }

    public bool PropEnable
    {
        get { return propEnable; }
        set { SetProperty<bool>(ref propEnable, value, "PropEnable"); }
    }

    public ICommand RoleEnableCommond { get; private set; }
    
    public ICommand EquipmentEnableCommond { get; private set; }
    
    public ICommand VehicleEnableCommond { get; private set; }

    /// <summary>
    /// Rect(x, y, width, height): a 220 by 300 area whose corner sits at (20, 20). This class never
    /// reads it.
    /// </summary>
    public Rect windowRect = new Rect(20, 20, 220, 300);

    void Start()
    {
        RoleEnableCommond = new RelayCommand(DelayOpenRole);

        EquipmentEnableCommond = new RelayCommand(DelayOpenEquipment);

        VehicleEnableCommond = new RelayCommand(DelayOpenPet);

        BindingManager bm = BindingManager.Instance;

        if (bm != null)
        {
            bm.AddSource(this, GrothUpInfoString);

            // The bag source is added only when BagManager exists and no source is already named
            // "GameBagManager". This avoids registering it twice when another view model has
            // already done so.
            if (BagManager.Instance != null)
            {
                if (bm.GetSource("GameBagManager") == null)
                {
                    bm.AddSource(BagManager.Instance, "GameBagManager");
                    addedBagSource = true;
                }
            }
        }

        ScreenManager sm = ScreenManager.Instance;
    }

    void OnDestroy()
    {
        BindingManager bm = BindingManager.Instance;

        if (bm != null)
        {
            bm.RemoveSource(this);

            if (addedBagSource && BagManager.Instance != null)
            {
                bm.RemoveSource(BagManager.Instance);
            }
        }

        ScreenManager sm = ScreenManager.Instance;
    }

    #region Enter && Exit GroupUI
    /// <summary>
    /// Stops the camera move effect that ExitGrowUpPanel starts, then lets the player pick a role
    /// and hides the pet model.
    /// </summary>
    private void EnterGrowUpPanel()
    {
        CameraEffectManager.GetInstance().StopEffect("MoveToTargetEffect");

        CharacterCustomManager.GetInstance().canChoseRole = true;

        CharacterCustomManager.GetInstance().ActivePetModel(false);

        OpenSetting();
    }

    /// <summary>
    /// Undoes the panel's state in this order: close the tabs, restore the character model, pet,
    /// animator, rotation and shoes, then start the "MoveToTargetEffect" camera move with the main
    /// menu's enter arguments.
    /// </summary>
    private void ExitGrowUpPanel()
    {
        CloseAllTabs();

        MainMenuCameraGroupManager mainMenuCameraManager = MainMenuCameraGroupManager.GetInstance();
        CharacterCustomManager characterCustomManager = CharacterCustomManager.GetInstance();

        DisableViewModelList();

        if (characterCustomManager != null)
        {
            characterCustomManager.canChoseRole = false;
            characterCustomManager.SetModelActive(true);
            characterCustomManager.ActivePetModel(true);
            characterCustomManager.ResetRoleAnimatorState();
            characterCustomManager.ResetCurrentRoleRotation();
            characterCustomManager.SetShoseActive(false);
        }

        CameraEffectManager.GetInstance().StartEffect("MoveToTargetEffect", mainMenuCameraManager.enterMainMenuArgs);
    }
    #endregion
    private void OpenSetting()
    {

    }

    private void DisableViewModelList()
    {
    }

    /// <summary>
    /// Clears all four tab flags through their setters, so each change goes through SetProperty.
    /// Nothing in this class clears WeaponEnable.
    /// </summary>
    private void CloseAllTabs()
    {
        RoleEnable = false;
        EquipmentEnable = false;
        VehicleEnable = false;
        PropEnable = false;
    }

    private void OpenRole()
    {
        // If the tab is already open, the method returns, so a repeated click does not clear and
        // set the same flag again.
        if(roleEnable)
        {
            return;
        }

        DisableViewModelList();
        CloseAllTabs();
        RoleEnable = true;
    }

    /// <summary>
    /// Target of RoleEnableCommond. The wrapper only forwards to OpenRole.
    /// </summary>
    private void DelayOpenRole()
    {
        OpenRole();
    }

    private void OpenEquipment()
    {
        if(equipmentEnable)
        {
            return;
        }
        DisableViewModelList();
        CloseAllTabs();
        EquipmentEnable = true;
    }

    private void DelayOpenEquipment()
    {
        OpenEquipment();
    }

    private void OpenVehicle()
    {
        // Reads the property where the other Open methods read the field. Both give the same
        // value.
        if(VehicleEnable)
        {
            return;
        }
        DisableViewModelList();
        CloseAllTabs();
        VehicleEnable = true;
    }

    /// <summary>
    /// Target of VehicleEnableCommond, even though the name says pet. It opens the vehicle tab.
    /// </summary>
    private void DelayOpenPet()
    {
        OpenVehicle();
    }
}
