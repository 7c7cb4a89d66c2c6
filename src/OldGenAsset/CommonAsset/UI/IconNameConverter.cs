/*
 * Converts sprite names to Sprite objects for data binding, registering itself under converterName
 * with the value converter provider in Awake and unregistering in OnDestroy. Awake indexes the
 * assigned sprite table by name; lookups try that index first and then the global sprite manager.
 * Convert maps missing names to placeholder sprites, and ConvertBack turns a sprite back into its
 * name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Gravity.DataBinding;

[ValueConversion(false)]
public class IconNameConverter : MonoBehaviour, IValueConverter
{
    public string converterName = "IconNameConverter";

    public SpriteTable spriteTable;
    public Sprite dummySprite;
    public Sprite emptySprite;

    private Dictionary<string, Sprite> spriteDictionary;

    void Awake()
    {
        LoadSpriteTable();
        ValueConverterProvider.Instance.Register(converterName, this);
    }

    void OnDestroy()
    {
        ValueConverterProvider.Instance.Unregister(converterName, this);
    }

    /// <summary>
    /// Assumes spriteTable is assigned; on duplicate names the first sprite is kept and each later
    /// one is only logged.
    /// </summary>
    void LoadSpriteTable()
    {
        spriteDictionary = new Dictionary<string, Sprite>();

        foreach (Sprite temp in spriteTable.spriteList)
        {
            if (spriteDictionary.ContainsKey(temp.name))
            {
                UnityEngine.Debug.LogError("Same name already exist. :  " + temp.name);
            }
            else
            {
                spriteDictionary.Add(temp.name, temp);
            }
        }
    }

    /// <summary>
    /// Returns null when neither the local table nor the sprite manager has the name, or when the
    /// manager is absent.
    /// </summary>
    public Sprite GetSpriteInAtlas(string spriteName)
    {
        Sprite temp = null;

        spriteDictionary.TryGetValue(spriteName, out temp);

        if (temp == null)
        {
            if (SpriteManager.Instance != null)
            {
                temp = SpriteManager.Instance.GetSprite(spriteName);
            }
        }

        return temp;
    }

    /// <summary>
    /// Null or empty input yields emptySprite, and a name found nowhere yields dummySprite; for
    /// example "gold" missing from both sources returns dummySprite.
    /// </summary>
    public object Convert(object value, Type targetType)
    {
        if (value == null)
        {
            return emptySprite;
        }

        string spriteName = value.ToString();

        if (string.IsNullOrEmpty(spriteName))
        {
            return emptySprite;
        }

        Sprite result = GetSpriteInAtlas(spriteName);

        if (result == null)
        {
            return dummySprite;
        }

        return result;
    }

    /// <summary>
    /// A non-null value must be a Sprite, otherwise the cast throws InvalidCastException.
    /// </summary>
    public object ConvertBack(object value, Type targetType)
    {
        if (value == null)
        {
            return null;
        }

        Sprite temp = (Sprite)value;

        return temp.name;
    }
}
