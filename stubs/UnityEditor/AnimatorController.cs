// Stand-in for the Unity editor's AnimatorController (UnityEditor.Animations): a controller asset authored in code,
// its parameters and its layers, each with a state machine.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor.Animations
{
    public class AnimatorController : RuntimeAnimatorController
    {
        private readonly List<AnimatorControllerLayer> layerList = new List<AnimatorControllerLayer>();
        private readonly List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();

        public AnimatorControllerLayer[] layers { get { return layerList.ToArray(); } }

        public AnimatorControllerParameter[] parameters { get { return parameterList.ToArray(); } }

        /// <summary>
        /// Unlike Unity, which makes a taken layer name unique, this stub adds the name as given.
        /// </summary>
        public void AddLayer(string name)
        {
            var machine = new AnimatorStateMachine();
            machine.name = name;
            layerList.Add(new AnimatorControllerLayer { name = name, stateMachine = machine });
        }

        /// <summary>
        /// Duplicate parameter names are also kept as given here, where Unity makes them unique.
        /// </summary>
        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            parameterList.Add(new AnimatorControllerParameter { name = name, type = type });
        }
    }

    public class AnimatorControllerLayer
    {
        public string name;
        public AnimatorStateMachine stateMachine;
    }
}
