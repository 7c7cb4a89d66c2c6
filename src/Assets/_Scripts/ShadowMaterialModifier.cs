/*
 * Applies the circle or rectangle shadow material for a style to the first Renderer under this
 * object, which is found once, inactive ones included, and then cached.
 */
using UnityEngine;

public class ShadowMaterialModifier : MonoBehaviour {
    public bool isCircle;

    private Renderer currentRender;

    public void ModifyMaterial(string style) {
        Material circleMaterial = null;
        Material rectangleMaterial = null;

        ShadowMaterialManager materialManager = ShadowMaterialManager.Instance;

        if (materialManager == null)
            return;

        materialManager.GetMaterial(style, ref circleMaterial, ref rectangleMaterial);

        if (currentRender == null) {
            currentRender = GetComponentInChildren<Renderer>(true);
        }

        // If the style has neither material, the renderer is hidden; if it has only one of the
        // two, the renderer is left untouched.
        if (circleMaterial == null && rectangleMaterial == null) {
            if (currentRender != null)
                currentRender.gameObject.SetActive(false);
            return;
        }

        if (currentRender == null || circleMaterial == null || rectangleMaterial == null)
            return;

        currentRender.gameObject.SetActive(true);
        currentRender.sharedMaterial = isCircle ? circleMaterial : rectangleMaterial;
    }
}
