/*
 * Holds a hint's icon, spline and world position, and InitDistance marks it initialised and stores
 * the signed z gap from the player to that position.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

public class HintPoint
{
    public float Distance { get; set; }
    public string Icon { get; set; }
    public CurvySpline Spline { get; set; }
    public Vector3 Position { get; set; }
    public float distanceDiff;
    public bool init = false;

    public void InitDistance()
    {
        init = true;

        var spline = PlayerController.Instance.locomotion.CurrentSpline;

        var pos = PlayerController.Instance.transform.position;

        // Positive when the hint lies ahead on z. For example, hint z 120 and player z 100 give
        // 20.
        Distance = Position.z - pos.z;
    }
}
