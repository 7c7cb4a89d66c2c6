/*
 * Keeps a row of background segments laid edge to edge and recycles them as the layer scrolls.
 * PrepareList measures each segment from its child rects' world corners, Align chains them left to
 * right, and Scroll shifts every center and records the frame's horizontal offset. Update then
 * tests the trailing segment with the injected IsVisible check and, once it is out of view, moves
 * it to the far end of the row. The order of segmentList mirrors left-to-right placement, so index
 * 0 is the leftmost segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundLayer : MonoBehaviour {
    [System.Serializable]
    public class Segment
    {
        public Transform node;
        /// <summary>
        /// Distance from the node's pivot to its measured bounds center, so ApplyPosition can place
        /// the pivot from a center x.
        /// </summary>
        public float offsetX;
        public Vector3 center;
        public Vector3 size;
        public Vector3 originalCenter;
        /// <summary>
        /// Position in the serialized segments array, which ResetLayer uses to restore the starting
        /// order.
        /// </summary>
        public int index;
    }

    /// <summary>
    /// How far adjacent segments are pushed into each other when aligned, in world units.
    /// </summary>
    public float overlap;

    public RectTransform[] segments;

    List<Segment> segmentList = new List<Segment>();
    /// <summary>
    /// Horizontal scroll of the current frame; Update reads its sign to pick which end to recycle,
    /// then clears it.
    /// </summary>
    float offsetX;

    void Start()
    {
        PrepareList(segmentList);
        Align(segmentList);
    }

    public void ResetLayer()
    {
        // Update may have rotated the list, so serialized order is restored before the centers are
        // reset and re-chained.
        segmentList.Sort((lhs, rhs) => lhs.index.CompareTo(rhs.index));
        foreach (var v in segmentList)
        {
            v.center = v.originalCenter;
        }

        Align(segmentList);
    }

    void Update()
    {
        // A negative offset moves content left, so the leftmost segment is the one that can leave
        // the view.
        if (offsetX < 0)
        {
            var segment = segmentList[0];
            Bounds bounds = GetWorldBounds(segment);

            if (!IsVisible(bounds))
            {
                var lastSegment = segmentList[segmentList.Count - 1];
                // Example: last center 10, size 4, this size 6, overlap 0.5 gives a new center of
                // 10 + 2 + 3 - 0.5 = 14.5.
                AlignSegment(lastSegment, segment, true);

                segmentList.Remove(segment);
                // Moving the segment to the end keeps the list in left-to-right order for the next
                // check.
                segmentList.Add(segment);
                ApplyPosition(segmentList);
            }
        }
        else if (offsetX > 0)
        {
            var segment = segmentList[segmentList.Count - 1];
            Bounds bounds = GetWorldBounds(segment);

            if (!IsVisible(bounds))
            {
                var firstSegment = segmentList[0];
                AlignSegment(firstSegment, segment, false);

                segmentList.Remove(segment);
                segmentList.Insert(0, segment);
                ApplyPosition(segmentList);
            }
        }

        // Cleared so that a frame without a Scroll call recycles nothing.
        offsetX = 0;
    }

    void AlignSegment(Segment reference, Segment target, bool toRight)
    {
        float x = 0;

        if (toRight)
        {
            x = reference.center.x + reference.size.x / 2.0f + target.size.x / 2.0f - overlap;
        }
        else
        {
            x = reference.center.x - reference.size.x / 2.0f - target.size.x / 2.0f + overlap;
        }
       
        Vector3 center = target.center;
        center.x = x;

        target.center = center;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;

        foreach (var v in segmentList)
        {
            Bounds bounds = GetWorldBounds(v);
            Gizmos.DrawWireCube(bounds.center, bounds.size);
        }
    }

    public void Scroll(Vector3 offset)
    {       
        foreach (var v in segmentList)
        {
            v.center += offset;
        }

        ApplyPosition(segmentList);
        offsetX = offset.x;
    }

    Bounds GetWorldBounds(Segment segment)
    {
        Bounds bounds = new Bounds(segment.center, segment.size);
       
        return bounds;
    }

    /// <summary>
    /// Only x is written; each node keeps its own y and z, and the y and z of center never reach
    /// the transform.
    /// </summary>
    void ApplyPosition(List<Segment> list)
    {
        foreach (var v in list)
        {
            var pos = v.node.position;
            pos.x = v.offsetX + v.center.x;
            v.node.position = pos;
        }
    }

    /// <summary>
    /// Chains segments rightwards from list[0]'s own center, each one half its width plus half the
    /// previous width, minus overlap, past the previous center; an empty list throws on list[0].
    /// </summary>
    void Align(List<Segment> list)
    {
        var reference = list[0];

        for (int i = 1; i < list.Count; ++i)
        {
            var target = list[i];
            float x = reference.center.x + reference.size.x / 2.0f + target.size.x / 2.0f - overlap;
           
            var center = target.center;
            center.x = x;

            target.center = center;

            reference = target;
        }

        ApplyPosition(list);
    }

    /// <summary>
    /// Works on a fresh list from current measurements and repositions the nodes without touching
    /// segmentList.
    /// </summary>
    public void AlignSegments()
    {
        List<Segment> list = new List<Segment>();
        PrepareList(list);
        Align(list);
    }
    void PrepareList(List<Segment> list)
    {
        list.Clear();

        int ii = 0;

        foreach (var v in segments)
        {
            var segment = new Segment();
            segment.node = v;

            Bounds bounds;
            bounds = new Bounds();
            Vector3[] conners = new Vector3[4];

            // Seeding the center at the node position makes the bounds include that point even if
            // no child covers it.
            bounds.center = v.position;
            foreach (RectTransform rect in v.transform)
            {
                rect.GetWorldCorners(conners);
                foreach (var c in conners)
                {
                    bounds.Encapsulate(c);
                }
            }

            segment.offsetX = v.position.x - bounds.center.x;
            segment.center = bounds.center;
            segment.size = bounds.size;
            segment.originalCenter = bounds.center;
            segment.index = ii++;

            list.Add(segment);
        }
    }

    /// <summary>
    /// Must be assigned before any frame in which Scroll gives a nonzero offset, since Update calls
    /// it then.
    /// </summary>
    internal System.Predicate<Bounds> IsVisible;
}
