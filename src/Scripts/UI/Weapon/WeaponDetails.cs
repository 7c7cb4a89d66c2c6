/*
 * Shows the detail panel for one weapon level and handles its buy, equip, level-up, one-key-max
 * and enchanting buttons. Awake caches child controls by name, Start attaches click handlers, and
 * OnEnable redraws the panel from the selected weapon. ShowDetails reads the save record and
 * configs for a weapon ID, decides which buttons appear, and fills in the text, icons and prices.
 * Each purchase handler goes through LocalMode.CheckBuy, writes the result to SaveDataManager in
 * its success callback, and calls ShowDetails again. Throughout, the code treats weapon ID + 1 as
 * the next level.
 */
using UnityEngine;
using gamedef;
using UnityEngine.UI;


public class WeaponDetails : MonoBehaviour
{
    private Text weaponName;
    private Text level;

    private Text weaponAtk;
    private Text nextAtk;
    private Text skillName;
    private Image skillIcon;
    private Text skillAtk;
    private Text skillcoolingTime;

    private Text skillDesc;
    private GameObject maxLevel;
    private Transform grid;

    /// <summary>
    /// Sprites that GetSprite searches by name; any icon name missing from this array yields a null
    /// sprite.
    /// </summary>
    public Sprite[] icons;
    private GameObject enchanting;



    /// <summary>
    /// Children are found anywhere under this panel by name, so renaming a child in the prefab
    /// breaks these lookups.
    /// </summary>
    void Awake()
    {

        weaponName = UITools.RecursiveSearch(transform, "Name").GetComponent<Text>();
        level = UITools.RecursiveSearch(transform, "Level").GetComponent<Text>();

        weaponAtk = UITools.RecursiveSearch(transform, "WeaponAtk").GetComponent<Text>();
        nextAtk = UITools.RecursiveSearch(transform, "WeaponNextAtk").GetComponent<Text>();

        skillName = UITools.RecursiveSearch(transform, "SkillName").GetComponent<Text>();
        skillAtk = UITools.RecursiveSearch(transform, "SkillAtk").GetComponent<Text>();
        skillcoolingTime = UITools.RecursiveSearch(transform, "CoolingTime").GetComponent<Text>();
        skillDesc = UITools.RecursiveSearch(transform, "SkillDesc").GetComponent<Text>();
        skillIcon = UITools.RecursiveSearch(transform, "SkillIcon").GetComponent<Image>();


        grid = UITools.RecursiveSearch(transform, "ButtonGrid");
        maxLevel = UITools.RecursiveSearch(transform, "MaxLevel").gameObject;
        enchanting = UITools.RecursiveSearch(transform, "EnchantingBtn").gameObject;
    }

    /// <summary>
    /// The level-up button is not wired here. ShowDetails renames it to the next level's ID, so
    /// UpGradeWeaponLevel reaches it by grid index 0 instead.
    /// </summary>
    void Start()
    {
        UIEventListenerForUGUI.Get(grid.FindChild("Buy").gameObject).onClick = OnClickBuy;
        UIEventListenerForUGUI.Get(grid.FindChild("Equip").gameObject).onClick = OnClickEquip;
        UIEventListenerForUGUI.Get(grid.FindChild("OneKeyMax").gameObject).onClick = OnClickOneKeyMax;
        UIEventListenerForUGUI.Get(enchanting).onClick = OnClickEnchanting;
    }

    /// <summary>
    /// Runs the same purchase path as a level-up click.
    /// </summary>
    public void UpGradeWeaponLevel()
    {
        OnClickLevelUp(grid.GetChild(0).gameObject);
    }

    /// <summary>
    /// OnEnable runs after Awake, so the cached controls exist, and it redraws the panel each time
    /// it is shown.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// With no WeaponController singleton or no selected weapon, this returns and the panel keeps
    /// what it showed before.
    /// </summary>
    public void Init()
    {
        if (BaseSingleton<WeaponController>.Instance == null || BaseSingleton<WeaponController>.Instance.currentWeapon == null)
        {
            return;
        }

        ShowDetails(BaseSingleton<WeaponController>.Instance.currentWeapon.def.ID);
    }

    /// <summary>
    /// Redraws everything for weaponID: ownership comes from the save record, and max level from
    /// the top level of the same ItemID.
    /// </summary>
    public void ShowDetails(uint weaponID)
    {
        // For example, weaponID 1003 gives 1004; whether the weapon is at max level is checked
        // further down against config.
        nextWeaponID = weaponID + 1;

        // Null means the player does not own this weapon, which switches the panel to the buy
        // layout below.
        SaveDataManager.WeaponData data = BaseSingleton<SaveDataManager>.Instance.GetWeaponData(weaponID); //玩家存档数据
        WeaponDefine def = WeaponConfigHelper.Instance.Get(weaponID);                   //当前显示模型数据
        // When weaponID equals man.ID, this weapon is at its top level.
        WeaponDefine man = WeaponConfigHelper.Instance.GetWeaponHighLevel(def.ItemID);  //当前ID所属种类武器最高等

        // Refreshes the equip markers in the weapon list before the panel itself is redrawn.
        CheckEquip();

        GameObject bigButton = grid.FindChild("Buy").gameObject;
        GameObject smallBtton = grid.FindChild("Equip").gameObject;
        // Taken by index because its name is overwritten with the next level's ID further down.
        GameObject buttonLevelUp = grid.GetChild(0).gameObject;
        GameObject buttonOneKeyMax = grid.FindChild("OneKeyMax").gameObject;



        // An unowned weapon shows only Buy; an owned one shows Equip, level-up and one-key-max
        // instead. Later branches use these activeSelf values as the ownership test.
        bigButton.SetActive(data == null);
        smallBtton.SetActive(!bigButton.activeSelf);
        buttonLevelUp.SetActive(!bigButton.activeSelf);
        buttonOneKeyMax.SetActive(!bigButton.activeSelf);


        // The equip button is greyed out and unclickable as 已装备 only when this exact level is
        // saved as equipped.
        if (smallBtton.activeSelf && data !=null && data.isEquip)
        {
            SetButton(smallBtton, false, "已装备");
        }
        else
        {
            SetButton(smallBtton, true, "装备");
        }


        // Currency config is keyed by the ItemID as a string and supplies the display name and the
        // ShopID.
        CurrencyDefine currDef = CurrencyConfigHelper.Instance.Get(def.ItemID.ToString());

        weaponName.text = currDef.Name;
        weaponAtk.text = def.ATK.ToString();

        // The buy price is shown only when the weapon is unowned. ConsumeType is cast to
        // ConsumeTypeAll and the member name picks the sprite; for example, 1 becomes
        // icon_diamonds.
        if (bigButton.activeSelf)
        {

            ShopDefine shopDef = ShopConfigHelper.Instance.Get(currDef.ShopID);
            bigButton.transform.FindChild("Price").GetComponent<Text>().text = LocalMode.GetPriceByOperator(shopDef.Price).ToString();
            bigButton.transform.FindChild("Price/Icon").GetComponent<Image>().sprite = GetSprite (((ConsumeTypeAll)shopDef.ConsumeType).ToString());
        }

        // When no top level is found, the max marker, the next-attack row and the level-up button
        // keep whatever the previous call set.
        if (man != null)
        {
            bool isMax = weaponID == man.ID;
            maxLevel.SetActive(isMax);
            // The next-attack row is nextAtk's parent and is hidden at max level.
            nextAtk.transform.parent.gameObject.SetActive(!maxLevel.activeSelf);
            if (isMax == false)
            {
                WeaponDefine nextDef = WeaponConfigHelper.Instance.Get(nextWeaponID);
                nextAtk.text = nextDef.ATK.ToString();

                // Level-up fields are filled only for an owned weapon; otherwise the button stays
                // hidden and untouched.
                if (buttonLevelUp.activeSelf)
                {
                    // Stores the target level ID in the button's name, which is why lookups
                    // elsewhere use GetChild(0).
                    buttonLevelUp.name = nextWeaponID.ToString();

                    SetButton(buttonLevelUp, true, "升级");

                    GameObject price = buttonLevelUp.transform.FindChild("Price").gameObject;
                    // Price and icon are switched back on here because the max-level branch hides
                    // them on the same reused button.
                    price.SetActive(true);

                    price.GetComponent<Text>().text = nextDef.LevelUpConsume.ToString();

                    GameObject icon = buttonLevelUp.transform.FindChild("Price/Icon").gameObject;
                    icon.SetActive(true);
                    // The cost comes from the next level's LevelUpConsume and ConsumeType, not
                    // from the current level's.
                    icon.GetComponent<Image>().sprite = GetSprite(((ConsumeTypeAll)nextDef.ConsumeType).ToString());

                    // The same fixed shop entry that OnClickOneKeyMax charges; its price is shown
                    // through the {0}元购买 format.
                    ShopDefine shopDef = ShopConfigHelper.Instance.Get(800002);
                    buttonOneKeyMax.transform.FindChild("Price").GetComponent<Text>().text = string.Format( "{0}元购买",LocalMode.GetPriceByOperator(shopDef.Price).ToString());
                }
            }
            else
            {
                // At max level, price, icon and one-key-max are hidden, and level-up is disabled
                // as 已满级.
                if(buttonLevelUp.activeSelf)
                {
                    buttonLevelUp.transform.FindChild("Price").gameObject.SetActive(false);

                    buttonLevelUp.transform.FindChild("Price/Icon").gameObject.SetActive(false);

                    buttonOneKeyMax.SetActive(false);

                    SetButton(buttonLevelUp, false, "已满级");
                }
            }
        }

        // Level and skill info are set whether or not the weapon is owned.
        level.text = "等级:" + def.Level.ToString();

        // Skill config is keyed by the weapon level ID, so each level has its own skill ATK and
        // cooldown; the skill's ItemID then gives the icon, name and description.
        SkillDefine currSkillDef = SkillConfigHelper.Instance.Get(weaponID);

        ItemDefine skillItemDef = ItemConfigHelper.Instance.Get(currSkillDef.ItemID);

        skillIcon.sprite = GetSprite(skillItemDef.IconName);
        skillName.text = skillItemDef.Name;
        skillAtk.text = currSkillDef.ATK.ToString();
        skillDesc.text = skillItemDef.Desc;
        skillcoolingTime.text = currSkillDef.CoolingTime.ToString();
    }

    /// <summary>
    /// Linear scan that returns the first sprite whose name matches; with no match it returns null,
    /// and the Image gets no sprite.
    /// </summary>
    Sprite GetSprite(string icon)
    {
        foreach(Sprite s in icons)
        {
            if(s.name == icon)
            {
                return s;
            }
        }

        return null;
    }

    /// <summary>
    /// Written and read only by ShowDetails; holds weaponID + 1.
    /// </summary>
    uint nextWeaponID;//下个模型ID
    /// <summary>
    /// Walks the controller's grid and turns an entry's equip marker on only when that entry's
    /// level has a save record with a matching ID marked as equipped. Returns without changes when
    /// nothing is selected.
    /// </summary>
    void CheckEquip()//刷新装备模型列表
    {
        WeaponController contrl = ScreenManager.Instance.weaponPanel.GetComponent<WeaponController>();

        if (contrl.currentWeapon == null)
        {
            return;
        }

        foreach (Transform t in contrl.grid)
        {
            WeaponDefine def = t.GetComponent<WeaponItem>().def;
            // Entries without a def skip the save lookup, so their marker is switched off.
            SaveDataManager.WeaponData data = def != null ? BaseSingleton<SaveDataManager>.Instance.GetWeaponData(def.ID) : null;
            if(def!=null && data!=null && def.ID==data.weaponID && data.isEquip)
            {
                t.GetComponent<WeaponItem>().EnableEquip(true);
            }
            else
            {
                t.GetComponent<WeaponItem>().EnableEquip(false);
            }
        }
    }
    /// <summary>
    /// Buys the selected weapon's kind. On success, the lowest level is saved as a new record, the
    /// panel shows that level, and a received-goods popup shows the shop's count. Nothing happens
    /// when nothing is selected.
    /// </summary>
    void OnClickBuy(GameObject go)
    {
        WeaponController controller = ScreenManager.Instance.weaponPanel.GetComponent<WeaponController>();

        if (controller.currentWeapon != null)
        {
           CurrencyDefine itemDef = CurrencyConfigHelper.Instance.Get(controller.currentWeapon.def.ItemID.ToString());
          
           ShopDefine shopDef = ShopConfigHelper.Instance.Get(itemDef.ShopID);
            
            LocalMode.Instance.CheckBuy(LocalMode.GetPriceByOperator(shopDef.Price), 
                (Gravity.IxvoVia.CurrencyType)shopDef.ConsumeType, () =>
            {
                // itemDef.ID must be a numeric string, since uint.Parse throws a FormatException
                // otherwise.
                WeaponDefine nextDef = WeaponConfigHelper.Instance.GetWeaponLowestLevel(uint.Parse(itemDef.ID));

                BaseSingleton<SaveDataManager>.Instance.SaveWeaponData(new SaveDataManager.WeaponData(nextDef.ID));

                ShowDetails(nextDef.ID);
                ShopDefine shop = ShopConfigHelper.Instance.Get(itemDef.ShopID);

                BaseSingleton<ReceivedGoods>.Instance.Show(uint.Parse(itemDef.ID), shop.Count);


            });
        }
    }

    /// <summary>
    /// Saves the selected level as equipped, then redraws so that the equip button and the list
    /// markers update through ShowDetails and CheckEquip.
    /// </summary>
    void OnClickEquip(GameObject go)
    {

        WeaponController controller = ScreenManager.Instance.weaponPanel.GetComponent<WeaponController>();

        if(controller.currentWeapon != null)
        {
            BaseSingleton<SaveDataManager>.Instance.SaveWeaponData(new SaveDataManager.WeaponData( controller.currentWeapon.def.ID, true));
            ShowDetails(controller.currentWeapon.def.ID);
        }
    }

    /// <summary>
    /// Enabled buttons are white, with outlined text, and receive raycasts. Disabled ones are
    /// black, with raycastTarget off, so the Image no longer catches pointer clicks. The button
    /// needs a child named Text that has both Outline and Text components.
    /// </summary>
    void SetButton(GameObject button,bool enable,string text)
    {
        Image buttonImage = button.GetComponent<Image>();
        buttonImage.color = enable? Color.white : Color.black;
        buttonImage.raycastTarget = enable;
        button.transform.FindChild("Text").GetComponent<Outline>().enabled = enable;
        button.transform.FindChild("Text").GetComponent<Text>().text = text;
    }


    /// <summary>
    /// Charges the next level's LevelUpConsume in its ConsumeType. On success, it saves the new
    /// level, points the selected list entry at the new def and redraws. The current weapon is read
    /// from the BaseSingleton instance, while the callback updates the one on weaponPanel.
    /// </summary>
    void OnClickLevelUp(GameObject go)//武器升级
    {
        WeaponDefine nextDef = WeaponConfigHelper.Instance.Get(BaseSingleton<WeaponController>.Instance.currentWeapon.def.ID + 1);

        LocalMode.Instance.CheckBuy(nextDef.LevelUpConsume, (Gravity.IxvoVia.CurrencyType)(int)nextDef.ConsumeType, () =>
          {
              BaseSingleton<SaveDataManager>.Instance.LevelUpWeaponData(nextDef.ID);
              WeaponController weaponList = ScreenManager.Instance.weaponPanel.GetComponent<WeaponController>();
              if(weaponList.currentWeapon != null)
              {
                  // Keeps the list entry in step with the saved level, so later handlers read the
                  // upgraded def.
                  weaponList.currentWeapon.def = nextDef;
              }

              ShowDetails(nextDef.ID);
          });
    }

    /// <summary>
    /// Opens the enchanting screen for the skill item of the selected weapon level; nothing happens
    /// when nothing is selected.
    /// </summary>
    void OnClickEnchanting(GameObject go)
    {
        WeaponController controller = ScreenManager.Instance.weaponPanel.GetComponent<WeaponController>();
        if (controller.currentWeapon != null)
        {
            SkillDefine skillDef = SkillConfigHelper.Instance.Get(controller.currentWeapon.def.ID);

            ScreenManager.Instance.enchantingControl.Show(skillDef.ItemID);
        }

    }

    /// <summary>
    ///  武器升级到满级
    /// </summary>
    void OnClickOneKeyMax(GameObject go)
    {
        // Charges the fixed shop entry's price, also passing its ShopPoint. On success, it jumps
        // straight to the top level of the selected weapon's ItemID, saves that level, updates the
        // list entry and redraws.
        ShopDefine shopDef = ShopConfigHelper.Instance.Get(800002);
        LocalMode.Instance.CheckBuy(LocalMode.GetPriceByOperator(shopDef.Price),
            (Gravity.IxvoVia.CurrencyType)(int)shopDef.ConsumeType, () =>
            {
                WeaponController controller = ScreenManager.Instance.weaponPanel.GetComponent<WeaponController>();
                if (controller.currentWeapon != null)
                {
                    uint currID = controller.currentWeapon.def.ID;
                    WeaponDefine def = WeaponConfigHelper.Instance.Get(currID);
                    WeaponDefine man = WeaponConfigHelper.Instance.GetWeaponHighLevel(def.ItemID);
                    BaseSingleton<SaveDataManager>.Instance.LevelUpWeaponData(man.ID);

                    controller.currentWeapon.def = man;

                    ShowDetails(man.ID);
                }

            },shopDef.ShopPoint);
    }
}
