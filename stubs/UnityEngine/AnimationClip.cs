// Stand-in for the Unity engine's AnimationClip (an animation asset: its curves are kept and give its length; nothing is animated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Motion
    {
        private readonly List<AnimationCurve> curves = new List<AnimationCurve>();

        // The time of the last key of its curves.
        public float length
        {
            get
            {
                float end = 0f;
                foreach (var curve in curves)
                {
                    foreach (var key in curve.keys)
                    {
                        end = Mathf.Max(end, key.time);
                    }
                }
                return end;
            }
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve != null)
            {
                curves.Add(curve);
            }
        }
    }
}
