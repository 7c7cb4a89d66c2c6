using System.Collections.Generic;
using UnityEngine;

/// <summary>A list of sprites kept as an asset; IconNameConverter looks icons up in it by sprite name.</summary>
public class SpriteTable : ScriptableObject
{
    public List<Sprite> spriteList = new List<Sprite>();
}
