using UnityEngine;

/// <summary>The enchanting panel of the weapon screen: opened from the weapon details for the weapon's skill item.</summary>
public class EnchantingController : MonoBehaviour
{
    /// <summary>The skill item being enchanted.</summary>
    public uint currentItemID;

    /// <summary>Opens the panel for the skill item <paramref name="itemID"/>.</summary>
    public void Show(uint itemID)
    {
        currentItemID = itemID;
        gameObject.SetActive(true);
    }
}
