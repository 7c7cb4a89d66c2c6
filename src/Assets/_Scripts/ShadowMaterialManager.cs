/*
 * Resolves a style name to its circle and rectangle shadow materials from shadowConfigs, keeping a
 * one-entry cache of the last style found. The instance is set in Awake, cleared in OnDisable and
 * otherwise looked up with FindObjectOfType.
 */
using UnityEngine;

public class ShadowMaterialManager : MonoBehaviour {
    private static ShadowMaterialManager instance;

    public static ShadowMaterialManager Instance => instance == null ? instance = FindObjectOfType<ShadowMaterialManager>() : instance; 

    [System.Serializable]
    public class ShadowConfig {
        public string style;
        public Material circleMaterial;
        public Material rectangleMaterial;
    }

    public ShadowConfig[] shadowConfigs;

    private string currentCacheStyle;
    private Material cachedCircleMaterial;
    private Material cachedRectangleMaterial;

    private void Awake() => instance = this;

    private void OnDisable() => instance = null;

    public void GetMaterial(string style, ref Material circleMaterial, ref Material rectangleMaterial) {
        // A null style matches the initial null cache and returns the two cached nulls.
        if (style == currentCacheStyle) {
            circleMaterial = cachedCircleMaterial;
            rectangleMaterial = cachedRectangleMaterial;
            return;
        }

        // An unknown style leaves both ref arguments unchanged and keeps the previous cache.
        for (int i = 0; i < shadowConfigs.Length; ++i) {
            ShadowConfig config = shadowConfigs[i];
            if (style != config.style)
                continue;
            currentCacheStyle = style;
            cachedCircleMaterial = config.circleMaterial;
            cachedRectangleMaterial = config.rectangleMaterial;
            circleMaterial = config.circleMaterial;
            rectangleMaterial = config.rectangleMaterial;
            return;
        }
    }
}
