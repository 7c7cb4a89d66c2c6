/*
 * Runs in edit mode, so a referenced RenderController can switch bending on and off and push
 * shader values on each editor update without entering play mode.
 */
using UnityEngine;

/// Use for debug render
[ExecuteInEditMode]
public class DebugRenderController : MonoBehaviour {
    public RenderController controller;

    // Use this for initialization
    void OnEnable() {
        if (controller != null) {
            controller.SetEnable(true);
        }
    }

    void OnDisable() {
        if (controller != null) {
            controller.SetEnable(false);
        }
    }

    void Update() {
        if (controller != null) {
            controller.Update();
        }
    }
}
