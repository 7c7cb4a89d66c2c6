// Stand-in for the Unity editor's AnimatorStateTransition, AnimatorCondition and AnimatorConditionMode
// (UnityEditor.Animations): a transition taken when its conditions hold (and, with an exit time, once the state
// has played that fraction of its length).
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor.Animations
{
    public enum AnimatorConditionMode
    {
        If = 1,
        IfNot = 2,
        Greater = 3,
        Less = 4,
        Equals = 6,
        NotEqual = 7
    }

    public struct AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;
    }

    public class AnimatorStateTransition : Object
    {
        private readonly List<AnimatorCondition> conditionList = new List<AnimatorCondition>();

        public AnimatorState destinationState;
        public bool isExit;
        public bool hasExitTime;
        public float exitTime = 1f;
        public bool canTransitionToSelf = true;

        public AnimatorCondition[] conditions { get { return conditionList.ToArray(); } }

        public void AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
        {
            conditionList.Add(new AnimatorCondition { mode = mode, threshold = threshold, parameter = parameter });
        }
    }
}
