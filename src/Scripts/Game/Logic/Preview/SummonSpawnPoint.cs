/*
 * An editor-placed spawn marker that holds enemy settings. The Snap context menu moves it onto the
 * nearest point of the assigned spline, and a red gizmo sphere marks it in the scene.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

public class SummonSpawnPoint : MonoBehaviour
{
    public float enemyHP;
    public float enemyScore;
    public float feverEnergy;
    public bool canMove;
    public CurvySpline spline;

    [ContextMenu("Snap")]
    public void Snap()
    {
        Vector3 local = Vector3.zero;
        // The nearest-point lookup works in spline-local space, so the position is converted in
        // and the result converted back.
        Vector3 w_local = spline.transform.InverseTransformPoint(transform.position);
        float result;
        result = spline.GetNearestPointTF(w_local , out local);
        transform.position = spline.transform.TransformPoint(local);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere( transform.position , 0.2f );
    }
}
