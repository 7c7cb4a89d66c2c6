// Stand-in for Curvy's CurvySpline: a spline through its child control points, with straight segments between them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// A spline whose control points are the CurvySplineSegment components on its child objects, in child order.
    /// Positions, tangents and nearest points are in the spline's local space, as Curvy gives them; the spline runs
    /// straight from one control point to the next (and back to the first when Closed). TF runs from 0 at the first
    /// control point to 1 at the end, in proportion to the distance travelled.
    /// </summary>
    public class CurvySpline : MonoBehaviour
    {
        /// <summary>How the spline interpolates between control points (kept; the stand-in draws straight segments).</summary>
        public CurvyInterpolation Interpolation = CurvyInterpolation.CatmullRom;

        /// <summary>Whether the last control point joins back to the first.</summary>
        public bool Closed;

        /// <summary>Kept for the callers that set it; the stand-in pools nothing.</summary>
        public bool UsePooling = true;

        /// <summary>Whether the control points' transforms are checked for changes once a frame (as Curvy does); when
        /// false the spline is measured again only when control points are added or taken away.</summary>
        public bool CheckTransform = true;

        /// <summary>An object handed to the move events as their Data while a move runs (set by the mover).</summary>
        [NonSerialized]
        public object context;

        [NonSerialized]
        private CurvySplineMoveEvent onMoveControlPointReached;

        [NonSerialized]
        private CurvySplineMoveEvent onMoveEndReached;

        [NonSerialized]
        private bool initialized;

        // The geometry, gathered from the child control points by Build().
        [NonSerialized]
        private readonly List<CurvySplineSegment> controlPoints = new List<CurvySplineSegment>();

        [NonSerialized]
        private readonly List<Vector3> points = new List<Vector3>();

        [NonSerialized]
        private readonly List<float> distances = new List<float>();

        // When the geometry was last measured: the frame, and the number of children then.
        [NonSerialized]
        private int builtFrame = -1;

        [NonSerialized]
        private int builtChildCount = -1;

        /// <summary>Raised when a move passes a control point.</summary>
        public CurvySplineMoveEvent OnMoveControlPointReached
        {
            get
            {
                if (onMoveControlPointReached == null)
                {
                    onMoveControlPointReached = new CurvySplineMoveEvent();
                }

                return onMoveControlPointReached;
            }
        }

        /// <summary>Raised when a move reaches the end of the spline; a handler may Follow a connection.</summary>
        public CurvySplineMoveEvent OnMoveEndReached
        {
            get
            {
                if (onMoveEndReached == null)
                {
                    onMoveEndReached = new CurvySplineMoveEvent();
                }

                return onMoveEndReached;
            }
        }

        /// <summary>True once the spline has come alive.</summary>
        public bool IsInitialized
        {
            get { return initialized; }
        }

        /// <summary>The control points, in order (a copy).</summary>
        public List<CurvySplineSegment> ControlPoints
        {
            get
            {
                Build();
                return new List<CurvySplineSegment>(controlPoints);
            }
        }

        public int ControlPointCount
        {
            get
            {
                Build();
                return controlPoints.Count;
            }
        }

        public CurvySplineSegment FirstVisibleControlPoint
        {
            get
            {
                Build();
                return controlPoints.Count > 0 ? controlPoints[0] : null;
            }
        }

        public CurvySplineSegment LastVisibleControlPoint
        {
            get
            {
                Build();
                return controlPoints.Count > 0 ? controlPoints[controlPoints.Count - 1] : null;
            }
        }

        /// <summary>The spline connected to the last control point, or null.</summary>
        public CurvySpline NextSpline
        {
            get
            {
                var last = LastVisibleControlPoint;
                if (last == null || last.Connection == null)
                {
                    return null;
                }

                var others = last.Connection.OtherControlPoints(last);
                return others.Count > 0 ? others[0].Spline : null;
            }
        }

        /// <summary>The length of the spline.</summary>
        public float Length
        {
            get
            {
                Build();
                return distances.Count > 0 ? distances[distances.Count - 1] : 0f;
            }
        }

        protected virtual void Awake()
        {
            initialized = true;
        }

        // ---------------------------------------------------------------- conversions

        public float TFToDistance(float tf)
        {
            return Mathf.Clamp01(tf) * Length;
        }

        public float DistanceToTF(float distance)
        {
            float length = Length;
            return length > 0f ? Mathf.Clamp01(distance / length) : 0f;
        }

        /// <summary>The control point that starts the segment holding <paramref name="tf"/>.</summary>
        public CurvySplineSegment TFToSegment(float tf)
        {
            float localF;
            int segment = SegmentAt(TFToDistance(tf), out localF);
            return segment < 0 ? null : controlPoints[segment % controlPoints.Count];
        }

        // ---------------------------------------------------------------- positions and directions

        /// <summary>The local position at <paramref name="tf"/>.</summary>
        public Vector3 Interpolate(float tf)
        {
            float localF;
            int segment = SegmentAt(TFToDistance(tf), out localF);
            if (segment < 0)
            {
                return Vector3.zero;
            }

            return points.Count == 1 ? points[0] : Vector3.Lerp(points[segment], points[segment + 1], localF);
        }

        /// <summary>The local position <paramref name="distance"/> from the start.</summary>
        public Vector3 InterpolateByDistance(float distance)
        {
            return Interpolate(DistanceToTF(distance));
        }

        /// <summary>The normalized local direction of the spline at <paramref name="tf"/>.</summary>
        public Vector3 GetTangent(float tf)
        {
            float localF;
            int segment = SegmentAt(TFToDistance(tf), out localF);
            if (segment < 0 || points.Count < 2)
            {
                return Vector3.forward;
            }

            var direction = points[segment + 1] - points[segment];
            return direction.sqrMagnitude > 0f ? direction.normalized : Vector3.forward;
        }

        /// <summary>The tangent at <paramref name="tf"/>; the position given is the one at tf.</summary>
        public Vector3 GetTangent(float tf, Vector3 position)
        {
            return GetTangent(tf);
        }

        public Vector3 GetTangentFast(float tf)
        {
            return GetTangent(tf);
        }

        /// <summary>The local up vector at <paramref name="tf"/>, blended between the control points' up vectors.</summary>
        public Vector3 GetOrientationUpFast(float tf)
        {
            float localF;
            int segment = SegmentAt(TFToDistance(tf), out localF);
            if (segment < 0)
            {
                return Vector3.up;
            }

            var from = LocalUp(controlPoints[segment % controlPoints.Count]);
            var to = points.Count > 1 ? LocalUp(controlPoints[(segment + 1) % controlPoints.Count]) : from;
            var up = Vector3.Lerp(from, to, localF);
            return up.sqrMagnitude > 0f ? up.normalized : Vector3.up;
        }

        /// <summary>The local rotation looking along the spline at <paramref name="tf"/>.</summary>
        public Quaternion GetOrientationFast(float tf)
        {
            return Quaternion.LookRotation(GetTangent(tf), GetOrientationUpFast(tf));
        }

        // ---------------------------------------------------------------- nearest point

        public float GetNearestPointTF(Vector3 localPosition)
        {
            Vector3 nearestPoint;
            return GetNearestPointTF(localPosition, out nearestPoint, 0, -1);
        }

        public float GetNearestPointTF(Vector3 localPosition, out Vector3 nearestPoint)
        {
            return GetNearestPointTF(localPosition, out nearestPoint, 0, -1);
        }

        /// <summary>
        /// The TF of the point of the spline nearest to <paramref name="localPosition"/> (in the spline's local space),
        /// searching the segments from <paramref name="startSegmentIndex"/> to <paramref name="stopSegmentIndex"/>
        /// (-1: to the last).
        /// </summary>
        public float GetNearestPointTF(Vector3 localPosition, out Vector3 nearestPoint, int startSegmentIndex,
            int stopSegmentIndex)
        {
            Build();
            nearestPoint = Vector3.zero;
            if (points.Count == 0)
            {
                return 0f;
            }

            if (points.Count == 1)
            {
                nearestPoint = points[0];
                return 0f;
            }

            int segmentCount = points.Count - 1;
            int first = Mathf.Clamp(startSegmentIndex, 0, segmentCount - 1);
            int last = stopSegmentIndex < 0 ? segmentCount - 1 : Mathf.Clamp(stopSegmentIndex, first, segmentCount - 1);

            float bestSqr = float.MaxValue;
            float bestDistance = 0f;
            for (int i = first; i <= last; i++)
            {
                var a = points[i];
                var ab = points[i + 1] - a;
                float abSqr = ab.sqrMagnitude;
                float f = abSqr > 0f ? Mathf.Clamp01(Vector3.Dot(localPosition - a, ab) / abSqr) : 0f;
                var p = a + ab * f;
                float sqr = (localPosition - p).sqrMagnitude;
                if (sqr < bestSqr)
                {
                    bestSqr = sqr;
                    nearestPoint = p;
                    bestDistance = Mathf.Lerp(distances[i], distances[i + 1], f);
                }
            }

            return DistanceToTF(bestDistance);
        }

        // ---------------------------------------------------------------- metadata

        /// <summary>
        /// The metadata value at <paramref name="tf"/>: the T component of the segment's first control point,
        /// blended towards the next control point's.
        /// </summary>
        public U InterpolateMetadata<T, U>(float tf) where T : Component, ICurvyInterpolatableMetadata<U>
        {
            float localF;
            int segment = SegmentAt(TFToDistance(tf), out localF);
            if (segment < 0)
            {
                return default(U);
            }

            var from = controlPoints[segment % controlPoints.Count].GetComponent<T>();
            if (from == null)
            {
                return default(U);
            }

            var to = points.Count > 1 ? controlPoints[(segment + 1) % controlPoints.Count].GetComponent<T>() : null;
            return from.Interpolate(to != null ? to : null, localF);
        }

        // ---------------------------------------------------------------- moving

        /// <summary>
        /// Moves <paramref name="tf"/> by <paramref name="distance"/> along <paramref name="direction"/> and returns the
        /// local position reached. Passing a control point raises OnMoveControlPointReached; reaching the end raises
        /// OnMoveEndReached, whose handlers may Follow a connection (the move then goes on there, and tf is a TF of
        /// that spline); otherwise <paramref name="clamping"/> decides.
        /// </summary>
        public Vector3 MoveByLengthFast(ref float tf, ref int direction, float distance, CurvyClamping clamping)
        {
            return MoveAlong(ref tf, ref direction, distance, clamping);
        }

        /// <summary>As MoveByLengthFast.</summary>
        public Vector3 MoveBy(ref float tf, ref int direction, float distance, CurvyClamping clamping)
        {
            return MoveAlong(ref tf, ref direction, distance, clamping);
        }

        private Vector3 MoveAlong(ref float tf, ref int direction, float distance, CurvyClamping clamping)
        {
            var spline = this;
            object data = context;
            int sign = distance < 0f ? -1 : 1;
            int moveDirection = (direction < 0 ? -1 : 1) * sign;
            float remaining = Mathf.Abs(distance);

            for (int guard = 0; guard < 1000; guard++)
            {
                spline.Build();
                if (spline.points.Count == 0)
                {
                    break;
                }

                float length = spline.Length;
                float current = spline.TFToDistance(tf);
                int index;
                float stop;
                spline.NextStop(current, moveDirection, out index, out stop);
                float span = Mathf.Abs(stop - current);

                if (remaining < span)
                {
                    tf = spline.DistanceToTF(current + moveDirection * remaining);
                    break;
                }

                if (remaining <= 0f && span <= 0f)
                {
                    // Nothing left to move.
                    break;
                }

                remaining -= span;
                bool atEnd = moveDirection > 0 ? index == spline.points.Count - 1 : index == 0;
                var cp = spline.controlPoints[index % spline.controlPoints.Count];
                tf = atEnd ? (moveDirection > 0 ? 1f : 0f) : spline.DistanceToTF(stop);

                if (span > 0f && spline.onMoveControlPointReached != null && spline.onMoveControlPointReached.HasListeners)
                {
                    spline.onMoveControlPointReached.Invoke(new CurvySplineMoveEventArgs(spline, cp, tf,
                        length > 0f ? remaining / length : 0f, moveDirection, data));
                }

                if (!atEnd)
                {
                    continue;
                }

                if (spline.Closed)
                {
                    // A closed spline goes on round.
                    tf = moveDirection > 0 ? 0f : 1f;
                    if (length <= 0f)
                    {
                        break;
                    }

                    continue;
                }

                var args = new CurvySplineMoveEventArgs(spline, cp, tf, length > 0f ? remaining / length : 0f,
                    moveDirection, data);
                if (spline.onMoveEndReached != null && spline.onMoveEndReached.HasListeners)
                {
                    spline.onMoveEndReached.Invoke(args);
                }

                if (args.Followed && args.Spline != null)
                {
                    spline = args.Spline;
                    tf = args.TF;
                    moveDirection = args.Direction < 0 ? -1 : 1;
                    remaining = spline.TFToDistance(Mathf.Abs(args.Delta));
                    continue;
                }

                if (clamping == CurvyClamping.Loop && length > 0f)
                {
                    tf = moveDirection > 0 ? 0f : 1f;
                    continue;
                }

                if (clamping == CurvyClamping.PingPong && length > 0f)
                {
                    moveDirection = -moveDirection;
                    continue;
                }

                break;
            }

            direction = moveDirection * sign;
            return spline.Interpolate(tf);
        }

        // ---------------------------------------------------------------- geometry

        internal int ControlPointIndexOf(CurvySplineSegment cp)
        {
            Build();
            return controlPoints.IndexOf(cp);
        }

        internal float ControlPointDistance(CurvySplineSegment cp)
        {
            Build();
            int index = controlPoints.IndexOf(cp);
            return index < 0 ? 0f : distances[index];
        }

        /// <summary>
        /// Gathers the control points from the children and measures the spline, as Curvy refreshes its cache: when
        /// control points were added or taken away, and with CheckTransform once a frame.
        /// </summary>
        private void Build()
        {
            int childCount = transform.childCount;
            if (childCount == builtChildCount && (!CheckTransform || builtFrame == Time.frameCount))
            {
                return;
            }

            builtChildCount = childCount;
            builtFrame = Time.frameCount;
            controlPoints.Clear();
            points.Clear();
            distances.Clear();

            var t = transform;
            for (int i = 0; i < t.childCount; i++)
            {
                var cp = t.GetChild(i).GetComponent<CurvySplineSegment>();
                if (cp != null)
                {
                    controlPoints.Add(cp);
                    points.Add(t.InverseTransformPoint(cp.transform.position));
                }
            }

            if (Closed && points.Count > 1)
            {
                points.Add(points[0]);
            }

            float total = 0f;
            for (int i = 0; i < points.Count; i++)
            {
                if (i > 0)
                {
                    total += Vector3.Distance(points[i - 1], points[i]);
                }

                distances.Add(total);
            }
        }

        /// <summary>
        /// The segment (index of its first point) holding <paramref name="distance"/>, and the fraction along it;
        /// -1 when the spline has no control points.
        /// </summary>
        private int SegmentAt(float distance, out float localF)
        {
            Build();
            localF = 0f;
            if (points.Count == 0)
            {
                return -1;
            }

            if (points.Count == 1)
            {
                return 0;
            }

            int last = points.Count - 2;
            for (int i = 0; i <= last; i++)
            {
                if (distance <= distances[i + 1] || i == last)
                {
                    float span = distances[i + 1] - distances[i];
                    localF = span > 0f ? Mathf.Clamp01((distance - distances[i]) / span) : 0f;
                    return i;
                }
            }

            return last;
        }

        /// <summary>
        /// The next point (index into the points) met going from <paramref name="distance"/> along <paramref name="direction"/>.
        /// A point closer than the rounding of a distance that went through a TF (a few float steps of its size) counts
        /// as reached: a move that stopped on it goes on to the next one.
        /// </summary>
        private void NextStop(float distance, int direction, out int index, out float stop)
        {
            float epsilon = Mathf.Max(1e-5f, Mathf.Abs(distance) * 1e-6f);
            if (direction > 0)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (distances[i] > distance + epsilon)
                    {
                        index = i;
                        stop = distances[i];
                        return;
                    }
                }

                index = points.Count - 1;
                stop = distances[index];
            }
            else
            {
                for (int i = points.Count - 1; i >= 0; i--)
                {
                    if (distances[i] < distance - epsilon)
                    {
                        index = i;
                        stop = distances[i];
                        return;
                    }
                }

                index = 0;
                stop = 0f;
            }
        }

        private Vector3 LocalUp(CurvySplineSegment cp)
        {
            return transform.InverseTransformDirection(cp.transform.up);
        }
    }
}
