using UnityEngine;
using gamedef;

public class SaveDataManager : BaseSingleton<SaveDataManager>
{
    /// <summary>
    /// Only int, string and float are stored, and any other T is silently ignored. Numbers go
    /// through ToString and Parse, so they use the current culture's format.
    /// </summary>
    public void Save<T>(T t, string key)
    {
        System.Type type = typeof(T);
        string value = t.ToString();
        if (type == typeof(int))
            PlayerPrefs.SetInt(key, int.Parse(value));
        else if (type == typeof(string))
            PlayerPrefs.SetString(key, value);
        else if(type == typeof(float))
            PlayerPrefs.SetFloat(key, float.Parse(value));
    }

    /// <summary>
    /// A missing key gives 0, an empty string or 0f. For any other T, obj stays a plain object and
    /// the cast throws InvalidCastException.
    /// </summary>
    public T Get<T>(string key)
    {
        object obj = new object();
        System.Type type = typeof(T);
        if (type == typeof(int))
        {
            if (!PlayerPrefs.HasKey(key))
                obj = 0;
            else
                obj = PlayerPrefs.GetInt(key);
        }
        else if(type == typeof(string))
        {
            if (!PlayerPrefs.HasKey(key))
                obj = string.Empty;
            else
                obj = PlayerPrefs.GetString(key);
        }
        else if(type == typeof(float))
        {
            if (!PlayerPrefs.HasKey(key))
                obj = 0f;
            else
                obj = PlayerPrefs.GetFloat(key);
        }
        return (T)obj;
    }

    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    #region 武器相关

    /// <summary>
    /// The "WeaponData" key holds one string of "id|flag" entries joined by '/'. For example,
    /// "1001|True/2005|False", where the flag is bool.ToString output.
    /// </summary>
    public class WeaponData
    {
        public uint weaponID;
        public bool isEquip;
        public WeaponData(uint weaponID, bool isEquip = false)
        {
            this.weaponID = weaponID;
            this.isEquip = isEquip;
        }
    }

    /// <summary>
    /// Looks for a stored weapon with the same config ItemID but a lower ID. If one is found, its
    /// id and equip flag are swapped for data's, the string is saved and the method returns true.
    /// </summary>
    bool CompareWeaponLevel(WeaponData data)
    {
        var content = this.Get<string>("WeaponData");
        var weaponList = content.Split('/');
        for (int i = 0; i < weaponList.Length; i++)
        {
            var items = weaponList[i].Split('|');
            WeaponDefine getID = WeaponConfigHelper.Instance.Get(uint.Parse(items[0]));
            WeaponDefine comID = WeaponConfigHelper.Instance.Get(data.weaponID);
            // Only the first matching entry is changed.
            if (getID.ItemID == comID.ItemID && getID.ID < comID.ID)
            {
                content = content.Replace(items[0], data.weaponID.ToString());
                content = content.Replace(data.weaponID.ToString() + '|' + items[1], data.weaponID.ToString() + '|' + data.isEquip.ToString());
                Save(content, "WeaponData");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first save creates the string. An upgrade of a stored item is handled by
    /// CompareWeaponLevel. Otherwise, equipping first clears the flag on one equipped weapon of the
    /// same actor. Then the entry with the same ItemID is replaced, or a new one is appended.
    /// </summary>
    public void SaveWeaponData(WeaponData data)
    {
        var content = data.weaponID + "|" + data.isEquip;
        if (!PlayerPrefs.HasKey("WeaponData"))
        {
            Save(content, "WeaponData");
        }
        else
        {
            if (CompareWeaponLevel(data))
                return;
            //装备操作
            var getData = this.Get<string>("WeaponData");
            WeaponDefine comDefine = WeaponConfigHelper.Instance.Get(data.weaponID);

            //区分可装备的武器
            //卸载不同ID同类型武器。
            if (data.isEquip == true)
            {
                //卸下当前佩带武器
                var weaponList = getData.Split('/');
                for (int i = 0; i < weaponList.Length; i++)
                {
                    var items = weaponList[i].Split('|');
                    WeaponDefine getDefine = WeaponConfigHelper.Instance.Get(uint.Parse(items[0]));
                    // Only the first equipped weapon with the same LinkActorID is unequipped.
                    if (comDefine.LinkActorID == getDefine.LinkActorID && bool.Parse(items[1]))
                    {
                        items[1] = "False";
                        weaponList[i] = items[0] + '|' + items[1];
                        break;
                    }
                }

                // Rebuilds the '/'-joined string with no trailing separator.
                getData = string.Empty;
                for (int i = 0; i < weaponList.Length; i++)
                {
                    getData += weaponList[i];
                    if (i < weaponList.Length - 1)
                        getData += '/';
                }
            }
            //区分相同ID的武器更新状态。
            bool isUpdata = false;
            // Entries are matched by config ItemID, so each ItemID keeps a single entry. The match
            // takes the new id and flag.
            var datas = getData.Split('/');
            for (int i = 0; i < datas.Length; i++)
            {
                var items = datas[i].Split('|');
                WeaponDefine getDefine = WeaponConfigHelper.Instance.Get(uint.Parse(items[0]));
                if (getDefine.ItemID == comDefine.ItemID)
                {
                    datas[i] = data.weaponID + "|" + data.isEquip;
                    isUpdata = true;
                    break;
                }
            }

            // With no match, the new entry is appended after a '/' separator.
            if (isUpdata)
            {
                getData = string.Empty;
                for (int i = 0; i < datas.Length; i++)
                {
                    getData += datas[i];
                    if (i < datas.Length - 1)
                        getData += '/';
                }
            }
            else
                getData = getData.Insert(getData.Length, '/' + content);

            Save(getData, "WeaponData");
        }
    }

    /// <summary>
    /// An empty or unknown itemID does nothing. Otherwise the actor's default weapon is saved as
    /// equipped before the UI events are raised.
    /// </summary>
    public void SaveDefaultWeapon(string itemID)
    {
        if (string.IsNullOrEmpty(itemID)) return;
        ActorDefine actor = ActorConfigHelper.Instance.Get(itemID);
        if (actor == null) return;
        SaveWeaponData(new WeaponData(actor.DefaultWeapon, true));
        CharacterItemModel model = BagManager.Instance.GetCharacterItem(itemID);
        GlobleEvent.DispatchUpdateMainMenuPackageButton(model);
        GlobleEvent.DispatchChangeCharacter(BagManager.Instance.CurrentCharacterItem);
    }

    /// <summary>
    /// Matches on the weapon config's ItemID, not the weapon id. Returns null when nothing is
    /// stored or no entry matches.
    /// </summary>
    public WeaponData GetCurrentWeaponData(uint ItemID)
    {
        if (!PlayerPrefs.HasKey("WeaponData")) return null;
        var content = this.Get<string>("WeaponData");
        var weaponList = content.Split('/');
        for (int i = 0; i < weaponList.Length; i++)
        {
            var items = weaponList[i].Split('|');
            WeaponDefine data = WeaponConfigHelper.Instance.Get(uint.Parse(items[0]));
            if (data.ItemID == ItemID)
                return new WeaponData(uint.Parse(items[0]), bool.Parse(items[1]));
        }
        return null;
    }

    /// <summary>
    /// Matches the stored weapon id exactly.
    /// </summary>
    public WeaponData GetWeaponData(uint weaponID)
    {
        if (!PlayerPrefs.HasKey("WeaponData")) return null;
        var content = this.Get<string>("WeaponData");
        var weaponList = content.Split('/');
        for (int i = 0; i < weaponList.Length; i++)
        {
            var items = weaponList[i].Split('|');
            if (uint.Parse(items[0]) == weaponID)
                return new WeaponData(uint.Parse(items[0]), bool.Parse(items[1]));
        }
        return null;
    }

    /// <summary>
    /// Returns the first equipped entry whose weapon config links to actorID, or null if there is
    /// none.
    /// </summary>
    public WeaponData GetEquipWeapon(uint actorID)
    {
        if (!PlayerPrefs.HasKey("WeaponData")) return null;
        var content = this.Get<string>("WeaponData");
        var weaponList = content.Split('/');
        for (int i = 0; i < weaponList.Length; i++)
        {
            var items = weaponList[i].Split('|');
            uint weaponID = uint.Parse(items[0]);
            WeaponDefine weaponDefine = WeaponConfigHelper.Instance.Get(weaponID);
            if (actorID != weaponDefine.LinkActorID)
                continue;
            if (bool.Parse(items[1]))
            {
                return new WeaponData(uint.Parse(items[0]), bool.Parse(items[1]));
            }
        }
        return null;
    }

    /// <summary>
    /// Swaps in weaponID for the stored id that shares its ItemID and keeps the equip flag. Nothing
    /// is saved when there is no stored data or no match.
    /// </summary>
    public void LevelUpWeaponData(uint weaponID)
    {
        if (!PlayerPrefs.HasKey("WeaponData")) return;
        var getData = this.Get<string>("WeaponData");
        WeaponDefine upDefine = WeaponConfigHelper.Instance.Get(weaponID);
        var datas = getData.Split('/');
        bool isUpdate = false;
        for (int i = 0; i < datas.Length; i++)
        {
            var items = datas[i].Split('|');
            WeaponDefine getDefine = WeaponConfigHelper.Instance.Get(uint.Parse(items[0]));
            if (getDefine.ItemID == upDefine.ItemID)
            {
                getData = getData.Replace(items[0], weaponID.ToString());
                isUpdate = true;
                break;
            }
        }
        if (!isUpdate)
            return;
        Save(getData, "WeaponData");
    }
    #endregion



    #region SkillMagic
    /// <summary>
    /// The "SkillMagicData" key holds "id|progress" entries joined by '/'.
    /// </summary>
    public class SkillMagicData
    {
        public uint skillMagicID;
        public int progress;
        public SkillMagicData(uint skillMagicID, int progress = 0)
        {
            this.skillMagicID = skillMagicID;
            this.progress = progress;
        }
    }
    
    /// <summary>
    /// Keeps one entry per skill config ItemID. An existing entry is replaced, and otherwise the
    /// new one is appended.
    /// </summary>
    public void SaveSkillMagicData(SkillMagicData data)
    {
        var content = data.skillMagicID.ToString() + '|' + data.progress;
        if (!PlayerPrefs.HasKey("SkillMagicData"))
        {
            Save(content, "SkillMagicData");
        }
        else
        {
            var getData = this.Get<string>("SkillMagicData");
            SkillMagicDefine comDefine = SkillMagicConfigHelper.Instance.Get(data.skillMagicID);
            var datas = getData.Split('/');
            bool isUpdata = false;
            for (int i = 0; i < datas.Length; i++)
            {
                var items = datas[i].Split('|');
                SkillMagicDefine getDefine = SkillMagicConfigHelper.Instance.Get(uint.Parse(items[0]));
                if (getDefine.ItemID == comDefine.ItemID)
                {
                    string replaceValue = data.skillMagicID + "|" + data.progress;
                    getData = getData.Replace(datas[i], replaceValue);
                    isUpdata = true;
                    break;
                }
            }

            if (!isUpdata)
                getData = getData.Insert(getData.Length, '/' + content);

            Save(getData, "SkillMagicData");
        }
    }

    /// <summary>
    /// Matches on the skill config's ItemID. Progress is parsed as an int.
    /// </summary>
    public SkillMagicData GetSkillMagicData(uint skillItemID)
    {
        if (!PlayerPrefs.HasKey("SkillMagicData")) return null;
        var content = this.Get<string>("SkillMagicData");
        var skillMagicList = content.Split('/');
        for (int i = 0; i < skillMagicList.Length; i++)
        {
            var items = skillMagicList[i].Split('|');
            SkillMagicDefine data = SkillMagicConfigHelper.Instance.Get(uint.Parse(items[0]));
            if (data.ItemID == skillItemID)
                return new SkillMagicData(uint.Parse(items[0]), int.Parse(items[1]));
        }
        return null;
    }

    /// <summary>
    /// Returns the first entry whose skill config LinkWeaponID equals weaponID, or null.
    /// </summary>
    public SkillMagicData GetSkillMagicDataByWeapon(uint weaponID)
    {
        if (!PlayerPrefs.HasKey("SkillMagicData")) return null;
        var content = this.Get<string>("SkillMagicData");
        var skillMagicList = content.Split('/');
        for (int i = 0; i < skillMagicList.Length; i++)
        {
            var items = skillMagicList[i].Split('|');
            SkillMagicDefine define = SkillMagicConfigHelper.Instance.Get(uint.Parse(items[0]));
            if (define.LinkWeaponID == weaponID)
                return new SkillMagicData(uint.Parse(items[0]), int.Parse(items[1]));
        }
        return null;
    }

    /// <summary>
    /// Does the same lookup as GetSkillMagicDataByWeapon.
    /// </summary>
    public SkillMagicData GetSkillMagicDataByWeaponID(uint weaponID)
    {
        if (!PlayerPrefs.HasKey("SkillMagicData")) return null;
        var content = this.Get<string>("SkillMagicData");
        var skillMagicList = content.Split('/');
        for (int i = 0; i < skillMagicList.Length; i++)
        {
            var items = skillMagicList[i].Split('|');
            SkillMagicDefine define = SkillMagicConfigHelper.Instance.Get(uint.Parse(items[0]));
            if (define.LinkWeaponID == weaponID)
                return new SkillMagicData(uint.Parse(items[0]), int.Parse(items[1]));
        }
        return null;
    }
    #endregion
}
