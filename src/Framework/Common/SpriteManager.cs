/*
 * Looks up sprites by name through the singleton. A dictionary built once, from the inspector
 * list, answers first. Resources.Load is tried next, and each sprite it finds is added to the
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds sprites by name: first among the sprites given to it, then with Resources.Load. Found sprites are kept.
/// </summary>
public class SpriteManager : BaseSingleton<SpriteManager>
{
    /// <summary>
    /// Read only on the first GetSprite call. Sprites added to this list after that are not seen.
    /// </summary>
    public List<Sprite> sprites = new List<Sprite>();

    private Dictionary<string, Sprite> spriteDictionary;

    public Sprite GetSprite(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
        {
            return null;
        }

        // On a duplicate name the first sprite in the list is kept. Null entries are skipped.
        if (spriteDictionary == null)
        {
            spriteDictionary = new Dictionary<string, Sprite>();
            foreach (var sprite in sprites)
            {
                if (sprite != null && !spriteDictionary.ContainsKey(sprite.name))
                {
                    spriteDictionary.Add(sprite.name, sprite);
                }
            }
        }

        Sprite found;
        if (spriteDictionary.TryGetValue(spriteName, out found))
        {
            return found;
        }

        // Taken as a path under a Resources folder.
        found = Resources.Load<Sprite>(spriteName);

        if (found != null)
        {
            // Only hits are stored, so a missing name is loaded again, with another warning, on
            // every call.
            spriteDictionary[spriteName] = found;
        }
        else
        {
            Debug.LogWarningFormat("SpriteManager: no sprite named {0}", spriteName);
        }
        return found;
    }
}
