// Stand-in for the Unity engine's Animator: parameters and the playing state of each layer are kept; nothing is animated.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // No animator controller asset is loaded here, so a state is known only by the name it was played with;
        // its tag is taken to be that name, and it lasts one second of animator time.
        private struct LayerState
        {
            public int nameHash;
            public float startClock;
        }

        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        private float manualTime;
        private int highestLayer;

        // The animator's own clock: game time plus the time stepped by hand with Update.
        private float Clock { get { return Time.time + manualTime; } }

        public bool isInitialized { get { return enabled && gameObject.activeInHierarchy; } }

        // The layers that have been played on so far (at least the base layer).
        public int layerCount { get { return highestLayer + 1; } }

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

        // A trigger is a bool parameter that stays set until reset (no controller consumes it here).
        public void SetTrigger(string name) { bools[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { bools[StringToHash(name)] = false; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        // Starts the named state on the layer (the base layer for -1), normalizedTime into it.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            if (float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime))
            {
                normalizedTime = 0f;
            }
            GetLayer(layer);
            layers[layer] = new LayerState { nameHash = StringToHash(stateName), startClock = Clock - normalizedTime };
        }

        // Steps the animator by hand.
        public void Update(float deltaTime)
        {
            manualTime += deltaTime;
        }

        // Play switches at once, so no layer is ever between two states.
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var state = GetLayer(layerIndex);
            return new AnimatorStateInfo(state.nameHash, state.nameHash, Clock - state.startClock);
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
                state = new LayerState { nameHash = 0, startClock = Clock };
                layers[layer] = state;
                if (layer > highestLayer)
                {
                    highestLayer = layer;
                }
            }
            return state;
        }
    }
}
