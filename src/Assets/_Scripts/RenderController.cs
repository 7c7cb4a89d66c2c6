/*
 * Scene-wide front end for bending. Enabling or disabling the component switches the global bend
 * shader values on or off through bendController, Update pushes changed values each frame, and
 * SetBendDirection steers bendAnimator.
 */
using UnityEngine;

public class RenderController : MonoBehaviour {
    public enum BendDirection {
        Down,
        Up,
        Left,
        Right,
        Center,
    }

    public BendController bendController;

    public Animator bendAnimator;

    public AmbientSetting ambientSetting;

    private static RenderController instance;
    /// <summary>
    /// Found on first use with FindObjectOfType and cached; when none exists, it logs a message and
    /// returns null.
    /// </summary>
    public static RenderController Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType(typeof(RenderController)) as RenderController;
                if (!instance) {
                    Debug.Log("Can not find RenderController instance");
                }
            }
            return instance;
        }
    }

    void OnEnable() {
        SetEnable(true);
    }

    void OnDisable() {
        SetEnable(false);
    }

    /// <summary>
    /// Public so that DebugRenderController can drive it outside play mode.
    /// </summary>
    public void Update() {
        bendController.UpdateShader();
    }

    public void SetEnable(bool enable) {
        if (enable) {
            bendController.EnableBend();
        } else {
            bendController.DisableBend();
        }
    }

    // Use for animation clip
    public void SetBendDirection(BendDirection direction) {
        // Down, Up and Center all map to 0; only Left (-1) and Right (1) change the animator's
        // Horizontal value.
        if (direction == BendDirection.Left) {
            bendAnimator.SetInteger("Horizontal", -1);
        } else if (direction == BendDirection.Right) {
            bendAnimator.SetInteger("Horizontal", 1);
        } else {
            bendAnimator.SetInteger("Horizontal", 0);
        }
    }
}
