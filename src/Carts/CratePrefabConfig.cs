/*
 * ScriptableObject listing crate prefabs, together with the asset path where this config is
 * stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class CratePrefabConfig : ScriptableObject
{
    public static string AssetsPath = "Assets/Config/CratePrefabConfig.asset";
    public List<GameObject> prefabConfig;
}
