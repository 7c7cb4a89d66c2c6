/*
 * Sends bendDirection to the RenderController singleton whenever any collider enters this trigger.
 */
using UnityEngine;

/// Use for trigger bending
public class BendTrigger : MonoBehaviour {
    public RenderController.BendDirection bendDirection;

    void OnTriggerEnter() {
        RenderController.Instance.SetBendDirection(bendDirection);
    }
}
