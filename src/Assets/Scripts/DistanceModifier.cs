/*
 * Stores a distance value for a trigger volume and hands it to the player on entry. GetDistance,
 * run from the context menu, fills that value through CurvySplineHelper.GetNeanestSpline using the
 * owner chunk's centre lane and extra lane splines.
 */
using FluffyUnderware.Curvy;
using System.Collections.Generic;
using UnityEngine;

public class DistanceModifier : MonoBehaviour
{
    public Chunk owner;

    public float distance;
    public bool updateMinimapDistance;

    [ContextMenu("GetDistance")]
    public void GetDistance()
    {
        CurvySpline curvySpline = owner.centerLane.GetComponent<CurvySpline>();
        List<CurvySpline> splines = new List<CurvySpline>();
        foreach (var item in owner.extraLanes)
        {
            splines.Add(item.GetComponent<CurvySpline>());
        }

        CurvySpline[] spline = splines.ToArray();
        int laneIndex = 0;
        // GetNeanestSpline writes straight into this.distance; the lane index it returns is not
        // used.
        CurvySplineHelper.GetNeanestSpline(transform.position, curvySpline, spline, out laneIndex, out this.distance);

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerController.Instance.calculatedDistance = distance;
            // calculatedDistance is always updated, but PlayerController.Distance, which feeds
            // GameData.Distance, changes only when this flag is set.
            if (updateMinimapDistance)
            {
                PlayerController.Instance.Distance = distance;
            }
        }
    }
}
