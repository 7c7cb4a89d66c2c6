// Stand-in for the Unity editor's AnimatorState (UnityEditor.Animations): a state with its tag, the motion it plays,
// its speed and its outgoing transitions.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor.Animations
{
    public class AnimatorState : Object
    {
        private readonly List<AnimatorStateTransition> transitionList = new List<AnimatorStateTransition>();

        public string tag = string.Empty;
        public Motion motion;
        public float speed = 1f;

        public int nameHash { get { return Animator.StringToHash(name); } }

        public AnimatorStateTransition[] transitions { get { return transitionList.ToArray(); } }

        public AnimatorStateTransition AddTransition(AnimatorState destinationState)
        {
            var transition = new AnimatorStateTransition { destinationState = destinationState };
            transitionList.Add(transition);
            return transition;
        }

        // A transition to the state machine's exit: the layer goes back to its default state.
        public AnimatorStateTransition AddExitTransition()
        {
            var transition = new AnimatorStateTransition { isExit = true };
            transitionList.Add(transition);
            return transition;
        }
    }
}
