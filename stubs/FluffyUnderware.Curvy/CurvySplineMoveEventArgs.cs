// Stand-in for Curvy's move events: CurvySplineMoveEventArgs and the event that carries them.
using System;
using System.Collections.Generic;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// What a move along a spline reports when it reaches a control point or the end of the spline.
    /// TF and Delta are in TF units of <see cref="Spline"/>; a handler of the end event may call
    /// <see cref="Follow"/> to carry the rest of the move on at another control point.
    /// </summary>
    public class CurvySplineMoveEventArgs : EventArgs
    {
        public CurvySplineMoveEventArgs(CurvySpline spline, CurvySplineSegment controlPoint, float tf, float delta,
            int direction, object data)
        {
            Spline = spline;
            ControlPoint = controlPoint;
            TF = tf;
            Delta = delta;
            Direction = direction;
            Data = data;
        }

        /// <summary>The spline the move is on.</summary>
        public CurvySpline Spline { get; private set; }

        /// <summary>The control point reached.</summary>
        public CurvySplineSegment ControlPoint { get; private set; }

        /// <summary>The position of the move on <see cref="Spline"/>.</summary>
        public float TF;

        /// <summary>The part of the move still to go, in TF units of <see cref="Spline"/>.</summary>
        public float Delta;

        /// <summary>The direction of the move (1 or -1).</summary>
        public int Direction;

        /// <summary>The context object the spline held when the move began.</summary>
        public object Data { get; private set; }

        /// <summary>True once <see cref="Follow"/> has moved the event onto another control point.</summary>
        public bool Followed { get; private set; }

        /// <summary>
        /// Goes on at <paramref name="target"/>: Spline, ControlPoint and TF become the target's, and the direction
        /// follows <paramref name="heading"/> (Auto: into the target's spline, away from the end it sits on).
        /// </summary>
        public void Follow(CurvySplineSegment target, ConnectionHeadingEnum heading)
        {
            if (target == null || target.Spline == null)
            {
                return;
            }

            Spline = target.Spline;
            ControlPoint = target;
            TF = target.TF;
            Followed = true;

            switch (heading)
            {
                case ConnectionHeadingEnum.Plus:
                    Direction = 1;
                    break;
                case ConnectionHeadingEnum.Minus:
                    Direction = -1;
                    break;
                case ConnectionHeadingEnum.Auto:
                    if (target == Spline.FirstVisibleControlPoint)
                    {
                        Direction = 1;
                    }
                    else if (target == Spline.LastVisibleControlPoint)
                    {
                        Direction = -1;
                    }
                    break;
            }
        }
    }

    /// <summary>An event raised with <see cref="CurvySplineMoveEventArgs"/>.</summary>
    public class CurvySplineMoveEvent
    {
        private readonly List<Action<CurvySplineMoveEventArgs>> listeners = new List<Action<CurvySplineMoveEventArgs>>();

        public void AddListener(Action<CurvySplineMoveEventArgs> call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        public void RemoveListener(Action<CurvySplineMoveEventArgs> call)
        {
            listeners.Remove(call);
        }

        internal bool HasListeners
        {
            get { return listeners.Count > 0; }
        }

        internal void Invoke(CurvySplineMoveEventArgs e)
        {
            // A listener may add or remove listeners (a locomotion moving to another spline), so call a copy.
            var calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                calls[i](e);
            }
        }
    }
}
