// Stand-in for the Unity editor's AnimatorStateMachine (UnityEditor.Animations): the states of a controller layer,
// its default state and its transitions from any state.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor.Animations
{
    public class AnimatorStateMachine : Object
    {
        private readonly List<AnimatorState> stateList = new List<AnimatorState>();
        private readonly List<AnimatorStateTransition> anyStateList = new List<AnimatorStateTransition>();

        // The first state added, unless set.
        public AnimatorState defaultState { get; set; }

        public AnimatorStateTransition[] anyStateTransitions { get { return anyStateList.ToArray(); } }

        /// <summary>
        /// Unlike Unity, which makes a taken state name unique, this stub keeps duplicate names as
        /// given, so FindState returns the first one added.
        /// </summary>
        public AnimatorState AddState(string name)
        {
            var state = new AnimatorState();
            state.name = name;
            stateList.Add(state);
            if (defaultState == null)
            {
                defaultState = state;
            }
            return state;
        }

        public AnimatorStateTransition AddAnyStateTransition(AnimatorState destinationState)
        {
            var transition = new AnimatorStateTransition { destinationState = destinationState };
            anyStateList.Add(transition);
            return transition;
        }

        internal AnimatorState FindState(int nameHash)
        {
            foreach (var state in stateList)
            {
                if (state.nameHash == nameHash)
                {
                    return state;
                }
            }
            return null;
        }
    }
}
