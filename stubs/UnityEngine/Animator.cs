// Stand-in for the Unity engine's Animator: parameters and the playing state of each layer are kept; nothing is animated.
// With a controller (runtimeAnimatorController) each layer runs its state machine: a state's tag and length come from
// the controller, transitions are taken when their conditions hold (triggers are used up) and their exit time is
// reached. With no controller, a state is known only by the name it was played with.
using System.Collections.Generic;
using System.Text;
using UnityEditor.Animations;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private struct LayerState
        {
            public int nameHash;
            public float startClock;
            public AnimatorState state;
        }

        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        private float manualTime;
        private int highestLayer;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // The animator's own clock: game time plus the time stepped by hand with Update.
        private float Clock { get { return Time.time + manualTime; } }

        private AnimatorController Controller { get { return runtimeAnimatorController as AnimatorController; } }

        public bool isInitialized { get { return enabled && gameObject.activeInHierarchy; } }

        // The controller's layers, or (with none) the layers played on so far (at least the base layer).
        public int layerCount
        {
            get
            {
                var controller = Controller;
                return controller != null ? controller.layers.Length : highestLayer + 1;
            }
        }

        public static int StringToHash(string name)
        {
            if (name == null)
            {
                return 0;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(StringToHash(name), out v) && v; }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(StringToHash(name), out v) ? v : 0f; }

        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(StringToHash(name), out v) ? v : 0; }

        // A trigger is a bool parameter that stays set until a transition uses it up or it is reset.
        public void SetTrigger(string name) { bools[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { bools[StringToHash(name)] = false; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        // Starts the named state on the layer (-1: the first layer that has it, else the base layer), normalizedTime into it.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime))
            {
                normalizedTime = 0f;
            }
            int nameHash = StringToHash(stateName);
            AnimatorState state = null;
            var controller = Controller;
            if (controller != null)
            {
                var controllerLayers = controller.layers;
                for (int i = 0; i < controllerLayers.Length && state == null; i++)
                {
                    if (layer < 0 || layer == i)
                    {
                        state = controllerLayers[i].stateMachine.FindState(nameHash);
                        if (state != null)
                        {
                            layer = i;
                        }
                    }
                }
            }
            if (layer < 0)
            {
                layer = 0;
            }
            GetLayer(layer);
            layers[layer] = new LayerState { nameHash = nameHash, state = state, startClock = Clock - normalizedTime * Length(state) };
        }

        // Steps the animator by hand.
        public void Update(float deltaTime)
        {
            manualTime += deltaTime;
        }

        // Transitions are taken at once, so no layer is ever between two states.
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var current = Advance(layerIndex);
            if (current.state == null)
            {
                return new AnimatorStateInfo(current.nameHash, current.nameHash, Clock - current.startClock);
            }
            return new AnimatorStateInfo(current.nameHash, StringToHash(current.state.tag ?? string.Empty), (Clock - current.startClock) / Length(current.state));
        }

        // No clips are loaded here.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[0];
        }

        private LayerState GetLayer(int layer)
        {
            LayerState state;
            if (!layers.TryGetValue(layer, out state))
            {
                var machine = Machine(layer);
                var entry = machine != null ? machine.defaultState : null;
                state = new LayerState { nameHash = entry != null ? entry.nameHash : 0, state = entry, startClock = Clock };
                layers[layer] = state;
                if (layer > highestLayer)
                {
                    highestLayer = layer;
                }
            }
            return state;
        }

        private AnimatorStateMachine Machine(int layer)
        {
            var controller = Controller;
            if (controller == null)
            {
                return null;
            }
            var controllerLayers = controller.layers;
            return layer >= 0 && layer < controllerLayers.Length ? controllerLayers[layer].stateMachine : null;
        }

        // The seconds a state lasts: its clip's length at its speed (a state without a clip lasts one second).
        private static float Length(AnimatorState state)
        {
            var clip = state != null ? state.motion as AnimationClip : null;
            float length = clip != null && clip.length > 0f ? clip.length : 1f;
            float speed = state != null && state.speed > 0f ? state.speed : 1f;
            return length / speed;
        }

        // Takes the layer's transitions up to now: from any state when their conditions hold, from the current state
        // when its exit time has come and its conditions hold.
        private LayerState Advance(int layer)
        {
            var current = GetLayer(layer);
            var machine = Machine(layer);
            if (machine == null)
            {
                return current;
            }
            for (int step = 0; step < 16; step++)
            {
                AnimatorStateTransition taken = null;
                float enterClock = Clock;
                foreach (var transition in machine.anyStateTransitions)
                {
                    if (transition.conditions.Length > 0 && Holds(transition)
                        && (transition.canTransitionToSelf || transition.destinationState != current.state))
                    {
                        taken = transition;
                        break;
                    }
                }
                if (taken == null && current.state != null)
                {
                    foreach (var transition in current.state.transitions)
                    {
                        if (transition.hasExitTime)
                        {
                            float end = current.startClock + transition.exitTime * Length(current.state);
                            if (Clock >= end && Holds(transition))
                            {
                                taken = transition;
                                enterClock = end;
                                break;
                            }
                        }
                        else if (transition.conditions.Length > 0 && Holds(transition))
                        {
                            taken = transition;
                            break;
                        }
                    }
                }
                if (taken == null)
                {
                    break;
                }
                UseTriggers(taken);
                var next = taken.isExit ? machine.defaultState : taken.destinationState;
                current = new LayerState { nameHash = next != null ? next.nameHash : 0, state = next, startClock = enterClock };
                layers[layer] = current;
            }
            return current;
        }

        private bool Holds(AnimatorStateTransition transition)
        {
            foreach (var condition in transition.conditions)
            {
                int hash = StringToHash(condition.parameter);
                bool b;
                bools.TryGetValue(hash, out b);
                float value = ParameterType(condition.parameter) == AnimatorControllerParameterType.Int ? GetInteger(condition.parameter) : GetFloat(condition.parameter);
                switch (condition.mode)
                {
                    case AnimatorConditionMode.If: if (!b) return false; break;
                    case AnimatorConditionMode.IfNot: if (b) return false; break;
                    case AnimatorConditionMode.Greater: if (!(value > condition.threshold)) return false; break;
                    case AnimatorConditionMode.Less: if (!(value < condition.threshold)) return false; break;
                    case AnimatorConditionMode.Equals: if (value != condition.threshold) return false; break;
                    case AnimatorConditionMode.NotEqual: if (value == condition.threshold) return false; break;
                }
            }
            return true;
        }

        private void UseTriggers(AnimatorStateTransition transition)
        {
            foreach (var condition in transition.conditions)
            {
                if (ParameterType(condition.parameter) == AnimatorControllerParameterType.Trigger)
                {
                    bools[StringToHash(condition.parameter)] = false;
                }
            }
        }

        private AnimatorControllerParameterType ParameterType(string name)
        {
            foreach (var parameter in Controller.parameters)
            {
                if (parameter.name == name)
                {
                    return parameter.type;
                }
            }
            return AnimatorControllerParameterType.Float;
        }
    }
}
