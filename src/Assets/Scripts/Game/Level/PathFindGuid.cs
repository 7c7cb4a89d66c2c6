using UnityEngine;

/// <summary>
/// Marks a control point of a navigation path: what the walker does there, and its speed from there on.
/// </summary>
public class PathFindGuid : MonoBehaviour
{
    public enum ActionType
    {
        None,
        StepLeft,
        StepRight,
        Jump,
        Slide,
        GoAway,
    }

    public ActionType actionType;

    public bool overrideSpeed;

    public float moveSpeed;
}
