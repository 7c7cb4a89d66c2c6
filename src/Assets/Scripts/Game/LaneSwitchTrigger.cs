using UnityEngine;

/// <summary>
/// A trigger volume that blocks lane switching while the player runs through it: overrideType names the
/// blocked sides (OverrideLeft, OverrideRight or OverrideBoth). Breaking the element that stands beside the
/// lane frees its side (PlayerController.OverrideLaneSwitch); the type comes back when the trigger is reused.
/// </summary>
public class LaneSwitchTrigger : MonoBehaviour
{
    public LaneSegment.SegmentType overrideType = LaneSegment.SegmentType.OverrideBoth;

    private bool savedOverrideType;
    private LaneSegment.SegmentType savedType;
    private LaneLocomotion playerLocomotion;

    private void OnEnable()
    {
        if (!savedOverrideType)
        {
            savedOverrideType = true;
            savedType = overrideType;
        }
        else
        {
            overrideType = savedType;
        }
    }

    private void OnDisable()
    {
        Release();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player") || PlayerController.Instance == null)
        {
            return;
        }

        playerLocomotion = PlayerController.Instance.locomotion;
        if (playerLocomotion != null)
        {
            playerLocomotion.triggerOverrideControl = overrideType;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Release();
        }
    }

    private void Update()
    {
        // the blocked sides change while the player is inside when an element beside the lane breaks
        if (playerLocomotion != null)
        {
            playerLocomotion.triggerOverrideControl = overrideType;
        }
    }

    private void Release()
    {
        if (playerLocomotion != null)
        {
            playerLocomotion.triggerOverrideControl = LaneSegment.SegmentType.None;
            playerLocomotion = null;
        }
    }
}
