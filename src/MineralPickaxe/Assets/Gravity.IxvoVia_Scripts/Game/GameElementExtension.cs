using System;
using UnityEngine;

/// <summary>
/// Extra settings of a game element: the lane-switch overrides that breaking or knocking it out releases
/// (read by BreakableEnement and KnockOutController through GameElementPoint.SetupOverrideLaneSwitch).
/// </summary>
[DisallowMultipleComponent]
public class GameElementExtension : MonoBehaviour
{
    [Serializable]
    public class LaneSwitchItem
    {
        /// <summary>The trigger whose blocked side is freed, or null.</summary>
        public LaneSwitchTrigger overrideLaneSwitch;
        /// <summary>The lane segment whose override spline is dropped, when there is no trigger.</summary>
        public LaneSegment overrideSegment;
        /// <summary>The side that the element stood on.</summary>
        public LaneSegment.SegmentType overrideType;
    }

    public LaneSwitchItem[] laneSwitchItems = new LaneSwitchItem[0];
}
