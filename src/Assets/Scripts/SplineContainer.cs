/*
 * Stores a Curvy spline set through ISplineSetter and offers an editor context-menu test of how
 * far this object lies from it.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

public class SplineContainer : MonoBehaviour, ISplineSetter
{
    public CurvySpline curvySpline;

    public CurvySpline Spline
    {
        set
        {
            curvySpline = value;
        }
    }

    [ContextMenu("Test")]
    void Test()
    {
        Vector3 localPos;
        var t2 = curvySpline.transform.InverseTransformPoint(transform.position);

        var tf = curvySpline.GetNearestPointTF(t2, out localPos);
        // Squared distance in the spline's local space, so a point 3 units away logs 9.
        double distance = (localPos - t2).sqrMagnitude;
        Debug.Log(distance);
    }
}
