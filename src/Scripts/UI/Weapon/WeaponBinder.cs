using System.Collections.Generic;
using UnityEngine;

/// <summary>Shows one weapon model at a time under its mount points, by weapon item ID.</summary>
public class WeaponBinder : MonoBehaviour
{
    [System.Serializable]
    public class WeaponModel
    {
        public uint itemID;
        public GameObject model;
    }

    public List<WeaponModel> models = new List<WeaponModel>();

    [System.NonSerialized]
    public uint currentItemID;

    public void SwitchWeapon(uint itemID)
    {
        currentItemID = itemID;
        foreach (var weapon in models)
        {
            if (weapon.model != null)
            {
                weapon.model.SetActive(weapon.itemID == itemID);
            }
        }
    }
}
