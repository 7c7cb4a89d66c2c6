using gamedef;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>The weapon (mecha) panel: the list of weapons (grid), the selected one, its details and its model;
/// the panel's upgrade.</summary>
public class WeaponController : BaseSingleton<WeaponController>
{
    /// <summary>The list's parent; each child is a WeaponItem.</summary>
    public Transform grid;

    public WeaponItem currentWeapon;

    public WeaponDetails weaponDetails;

    /// <summary>Shows the selected weapon's model.</summary>
    public WeaponBinder bingder;

    /// <summary>Shows each item of the list with its weapon (the item's def).</summary>
    void Start()
    {
        foreach (Transform t in grid)
        {
            WeaponItem item = t.GetComponent<WeaponItem>();
            item.Show(item.def);
        }
    }

    public Sprite GetSprite(string spriteName)
    {
        return BaseSingleton<SpriteManager>.Instance.GetSprite(spriteName);
    }

    /// <summary>Shows the model of the weapon item <paramref name="itemID"/>.</summary>
    public void ShowMode(uint itemID)
    {
        if (bingder != null && bingder.currentItemID != itemID)
        {
            bingder.SwitchWeapon(itemID);
        }
    }

    /// <summary>
    /// The panel's upgrade button: levels the mecha selected on the panel up by one through the server, which
    /// answers with ReplyUpgradeItemLevelEvent (MechaViewModel shows the new level and unlocks the runes).
    /// </summary>
    public void UpGradeOne()
    {
        InstanceManager instances = InstanceManager.Instance;
        MechaItemModel mecha = instances != null && instances.mechaViewModel != null ? instances.mechaViewModel.SelectItem : null;
        if (mecha != null && mecha.IsOwnItem)
        {
            ClientService.Instance.ServerService.UpgradeItemLevel(mecha.ItemType, mecha.ItemID);
        }
    }

    /// <summary>Leaving the panel: the model goes back to the equipped weapon.</summary>
    public void OnExitPanel()
    {
        if (currentWeapon == null || currentWeapon.def == null)
        {
            return;
        }
        WeaponDefine def = currentWeapon.def;
        SaveDataManager.WeaponData equipped = BaseSingleton<SaveDataManager>.Instance.GetEquipWeapon(def.LinkActorID);
        if (equipped != null)
        {
            WeaponDefine equippedDef = WeaponConfigHelper.Instance.Get(equipped.weaponID);
            if (equippedDef != null)
            {
                ShowMode(equippedDef.ItemID);
            }
        }
    }

    /// <summary>Back to the main menu: leaves the panel through ScreenManager, as the other panels' Back does.</summary>
    public void BackToMain()
    {
        OnExitPanel();
        ScreenManager.Instance.ExitCurrentMenu();
    }
}
