using UnityEngine;

/// <summary>A scene ambience (sky box, ambient light, fog), chosen by its asset name.</summary>
public class AmbientSetting : ScriptableObject
{
    public Material skybox;
    public Color ambientLight = Color.white;
    public bool fog;
    public Color fogColor = Color.gray;
}
