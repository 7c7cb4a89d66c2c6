// Stand-in for Curvy's CurvySplineSegment: a control point of a spline (a child object of the CurvySpline).
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// A control point. Its spline is the CurvySpline on its parent; its place on the spline is its world position.
    /// </summary>
    public class CurvySplineSegment : MonoBehaviour
    {
        private CurvyConnection connection;

        /// <summary>The spline this control point belongs to.</summary>
        public CurvySpline Spline
        {
            get
            {
                var parent = transform.parent;
                return parent != null ? parent.GetComponent<CurvySpline>() : null;
            }
        }

        /// <summary>The connection this control point is in, or null.</summary>
        public CurvyConnection Connection
        {
            get { return connection; }
        }

        /// <summary>The control point a move goes on at when it reaches this one, or null.</summary>
        internal CurvySplineSegment FollowUp { get; private set; }

        /// <summary>The index of this control point on its spline.</summary>
        public int ControlPointIndex
        {
            get
            {
                var spline = Spline;
                return spline != null ? spline.ControlPointIndexOf(this) : -1;
            }
        }

        /// <summary>The distance from the start of the spline to this control point.</summary>
        public float Distance
        {
            get
            {
                var spline = Spline;
                return spline != null ? spline.ControlPointDistance(this) : 0f;
            }
        }

        /// <summary>The TF of this control point on its spline.</summary>
        public float TF
        {
            get
            {
                var spline = Spline;
                return spline != null ? spline.DistanceToTF(spline.ControlPointDistance(this)) : 0f;
            }
        }

        /// <summary>Sets (or with null clears) the control point a move goes on at.</summary>
        public void SetFollowUp(CurvySplineSegment target)
        {
            FollowUp = target;
        }

        /// <summary>
        /// Connects this control point with <paramref name="target"/>, joining the connection either of them is in
        /// already; with <paramref name="setFollowUp"/> each becomes the other's follow-up.
        /// </summary>
        public void ConnectTo(CurvySplineSegment target, bool setFollowUp)
        {
            if (target == null || target == this)
            {
                return;
            }

            if (connection != null)
            {
                connection.AddControlPoints(target);
            }
            else if (target.Connection != null)
            {
                target.Connection.AddControlPoints(this);
            }
            else
            {
                CurvyConnection.Create(this, target);
            }

            if (setFollowUp)
            {
                SetFollowUp(target);
                target.SetFollowUp(this);
            }
        }

        /// <summary>Takes this control point out of its connection.</summary>
        public void Disconnect()
        {
            if (connection != null)
            {
                connection.RemoveControlPoint(this);
            }

            connection = null;
            FollowUp = null;
        }

        internal void SetConnection(CurvyConnection value)
        {
            connection = value;
        }
    }
}
