/*
 * Moves an owner along lanes with LaneLocomotion every frame, using the player's speed unless a
 * path guide overrides it. Each Update advances the locomotion and passes the owner the position
 * change and rotation, rather than moving the owner directly. When a control point holds a
 * PathFindGuid, its action goes to the owner, and it may fix a custom speed until the next guide.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

public class NavagationGuider : MonoBehaviour
{
    public LaneLocomotion locomotion;
    internal INavagationOwner owner;

    internal bool ignoreLocomotion;
    private bool speedOverridden;
    internal float MoveSpeed { get { return this.locomotion.Speed; } set { this.locomotion.Speed = value; } }


    private void Start()
    {
        this.locomotion.OnControlPointReached += this.OnPathGuidReached;
    }

    private void Update()
    {
        // Enemy owners stop while the player is dead. Other owners keep moving.
        if (this.owner is IEnemy)
        {
            if (PlayerController.Instance.IsDead)
            {
                return;
            }
        }

        // The 0.001 tolerance avoids rewriting the speed for tiny float differences.
        if (!this.speedOverridden && !MathUtility.Approximately(this.locomotion.Speed, PlayerController.Instance.MoveSpeed, 0.001f))
        {
            this.locomotion.Speed = PlayerController.Instance.MoveSpeed;
        }
        this.UpdateTransform();
    }

    private void UpdateTransform()
    {
        if (ignoreLocomotion)
        {
            return; 
        }
        Vector3 previousPosition = base.transform.position;
        this.locomotion.UpdateLocomotion();
        Vector3 worldPosition = this.locomotion.WorldPosition;
        Vector3 positionOffset = worldPosition - previousPosition;
        Quaternion localRotation = this.locomotion.LocalRotation;
        if (owner != null)
        {
            owner.UpdateTransform(positionOffset, localRotation);
        }
    }

    private void OnPathGuidReached(CurvySplineSegment controlPoint)
    {
        PathFindGuid component = controlPoint.GetComponent<PathFindGuid>();
        if (component == null)
        {
            return;
        }
        if (owner != null)
        {
            owner.OnNavagationAction(component.actionType);
            // A guide without overrideSpeed clears any earlier override, so the next Update sets
            // the speed back to the player's.
            this.speedOverridden = component.overrideSpeed;
            if (component.overrideSpeed)
            {
                this.locomotion.Speed = component.moveSpeed;
            }
           
        }
    }
}
