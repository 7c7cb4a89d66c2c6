using UnityEngine;

/// <summary>
/// Marks a spline control point where the player can be put back safely (revive):
/// CurvySplineHelper.GetSafeSegment searches the splines for the nearest one.
/// </summary>
[DisallowMultipleComponent]
public class SafeSegment : MonoBehaviour
{
}
