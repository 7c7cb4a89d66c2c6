// Stand-in for Curvy's CurvyConnection: joins control points of different splines so that a move can go from one to the other.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// A connection between control points (usually the end of one spline and the start of the next). It lives on a
    /// GameObject of its own and goes away when fewer than two control points are left in it.
    /// </summary>
    public class CurvyConnection : MonoBehaviour
    {
        private readonly List<CurvySplineSegment> controlPoints = new List<CurvySplineSegment>();

        /// <summary>The connected control points.</summary>
        internal List<CurvySplineSegment> ControlPoints
        {
            get
            {
                controlPoints.RemoveAll(cp => cp == null);
                return controlPoints;
            }
        }

        /// <summary>Creates a connection holding the given control points.</summary>
        internal static CurvyConnection Create(params CurvySplineSegment[] controlPoints)
        {
            var connection = new GameObject("CurvyConnection").AddComponent<CurvyConnection>();
            connection.AddControlPoints(controlPoints);
            return connection;
        }

        /// <summary>The connected control points other than <paramref name="source"/>.</summary>
        public List<CurvySplineSegment> OtherControlPoints(CurvySplineSegment source)
        {
            var result = new List<CurvySplineSegment>(ControlPoints);
            result.Remove(source);
            return result;
        }

        /// <summary>Adds control points, taking each out of the connection it was in before.</summary>
        public void AddControlPoints(params CurvySplineSegment[] newControlPoints)
        {
            if (newControlPoints == null)
            {
                return;
            }

            foreach (var cp in newControlPoints)
            {
                if (cp == null || controlPoints.Contains(cp))
                {
                    continue;
                }

                var previous = cp.Connection;
                if (previous != null && previous != this)
                {
                    previous.RemoveControlPoint(cp);
                }

                controlPoints.Add(cp);
                cp.SetConnection(this);
            }
        }

        /// <summary>Takes a control point out; a connection left with fewer than two is deleted.</summary>
        internal void RemoveControlPoint(CurvySplineSegment cp)
        {
            if (cp == null || !controlPoints.Remove(cp))
            {
                return;
            }

            if (cp.Connection == this)
            {
                cp.SetConnection(null);
            }

            if (ControlPoints.Count < 2)
            {
                foreach (var rest in controlPoints)
                {
                    if (rest.Connection == this)
                    {
                        rest.SetConnection(null);
                    }
                }

                controlPoints.Clear();
                Destroy(gameObject);
            }
        }
    }
}
