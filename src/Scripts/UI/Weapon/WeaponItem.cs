/*
 * One entry in the weapon list. Show binds a WeaponDefine, fills in the name and icon, attaches a
 * click listener, and makes this entry the controller's current weapon when its ItemID matches the
 * binder's current item. OnClickWeapon moves the selection here from the previous entry and has
 * the controller switch the model and the details. DisableSelect undoes the highlight, and
 * WeaponDetails.CheckEquip drives EnableEquip.
 */
using UnityEngine;
using gamedef;
using UnityEngine.UI;


public class WeaponItem : MonoBehaviour
{

    private GameObject select;
    private GameObject equip;
    private Text weaponName;
    private Image icon;

    /// <summary>
    /// Public so that WeaponDetails can read it and replace it after a level-up.
    /// </summary>
    public WeaponDefine def;

    void Awake()
    {
        select = transform.FindChild("Select").gameObject;
        equip = transform.FindChild("Equip").gameObject;
        weaponName = transform.FindChild("Text").GetComponent<Text>();
        icon = transform.FindChild("Icon").GetComponent<Image>();
    }

    public void Show(WeaponDefine def)
    {
        this.def = def;

        Button button = gameObject.GetComponent<Button>();

        CurrencyDefine currDef = CurrencyConfigHelper.Instance.Get(def.ItemID.ToString());
        weaponName.text = currDef.Name;

        // A Button is added on the first Show and reused on later calls.
        if (button == null)
        {
            button = gameObject.AddComponent<Button>();

            UnityEngine.Events.UnityAction click = OnClickWeapon;

            button.onClick.AddListener(click);
        }
        else
        {
            // Existing listeners are cleared first, so repeated Show calls do not stack
            // OnClickWeapon handlers.
            button.onClick.RemoveAllListeners();
            UnityEngine.Events.UnityAction click = OnClickWeapon;

            button.onClick.AddListener(click);
        }

        WeaponController wc = ScreenManager.Instance.weaponPanel.GetComponent<WeaponController>();

        icon.sprite = wc.GetSprite(currDef.IconName);

        // Selection matches by ItemID, so any level of the selected kind marks this entry.
        select.SetActive(wc.bingder.currentItemID == def.ItemID);

        if(select.activeSelf)
        {
            wc.currentWeapon = this;
        }
    }

    public void OnClickWeapon()
    {
        WeaponController contrl = ScreenManager.Instance.weaponPanel.GetComponent<WeaponController>();
        if (contrl.currentWeapon != null)
        {
            // Clicking the level that is already selected does nothing.
            if (contrl.currentWeapon.def.ID == def.ID)
            {
                return;
            }

            contrl.currentWeapon.DisableSelect();
        }

        // The selected entry is scaled to 1.2, and DisableSelect resets it to 1.
        icon.transform.localScale = Vector3.one* 1.2f;
        weaponName.transform.localScale = Vector3.one * 1.2f;

        contrl.currentWeapon = this;
        select.SetActive(true);

        contrl.bingder.SwitchWeapon(def.ItemID);
        contrl.ShowMode(def.ItemID);
        contrl.weaponDetails.ShowDetails(def.ID);
    }

    public void DisableSelect()
    {
        select.SetActive(false);


        icon.transform.localScale = Vector3.one;
        weaponName.transform.localScale = Vector3.one;
    }

    public void EnableEquip(bool enable)
    {
        equip.SetActive(enable);
        
    }
}
