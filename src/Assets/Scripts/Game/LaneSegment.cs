/*
 * Per-control-point lane data: a LaneSegment can override which splines count as its left and
 * right neighbours, and it falls back to the Lane on the owning spline for any side it does not
 * override. The type is captured on the first enable and restored on each later enable.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

public class LaneSegment : MonoBehaviour
{
    /// <summary>
    /// Bit flags: OverrideBoth is 3, the two single bits combined.
    /// </summary>
    public enum SegmentType
    {
        None = 0,
        OverrideLeft = 1 << 0,
        OverrideRight = 1 << 1,
        OverrideBoth = (OverrideLeft | OverrideRight),
    }

    public LaneSegment.SegmentType type = SegmentType.OverrideBoth;
    public CurvySpline leftSpline;
    public CurvySpline rightSpline;

    private bool savedOverrideType;
    private SegmentType savedType;

    private Lane parentLane;

    public CurvySpline LeftSpline
    {
        get
        {
            // Compared with ==, so only OverrideLeft or OverrideBoth use the segment's own spline;
            // None and OverrideRight defer to the lane.
            if (type == SegmentType.OverrideLeft || type == SegmentType.OverrideBoth)
                return leftSpline;

            return parentLane.leftSpline;
        }
    }

    public CurvySpline RightSpline
    {
        get
        {
            if (type == SegmentType.OverrideRight || type == SegmentType.OverrideBoth)
                return rightSpline;

            return parentLane.rightSpline;
        }
    }

    public bool LeftLaneSwitchable
    {
        get
        {
            // An override with no spline assigned blocks switching on that side, even when the
            // lane has a neighbour.
            if (type == SegmentType.OverrideLeft || type == SegmentType.OverrideBoth)
                return leftSpline != null;

            return parentLane.leftSpline != null;
        }
    }

    public bool RightLaneSwitchable
    {
        get
        {
            if (type == SegmentType.OverrideRight || type == SegmentType.OverrideBoth)
                return rightSpline != null;

            return parentLane.rightSpline != null;
        }
    }

    private void Awake()
    {
        // Needs a CurvySplineSegment on the same GameObject; the parent lane is the Lane on that
        // segment's spline.
        parentLane = this.GetComponent<CurvySplineSegment>().Spline.GetComponent<Lane>();
    }

    private void OnEnable()
    {
        // The first enable records the configured type; later enables restore it, dropping any
        // change made in between.
        if (!savedOverrideType)
        {
            savedOverrideType = true;
            savedType = type;
        }
        else
        {
            type = savedType;
        }
    }
}
