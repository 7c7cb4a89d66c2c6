// Stand-in for the Unity engine's Shader (a shader asset and the global shader values; values kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, Vector4> globalVectors = new Dictionary<int, Vector4>();

        // Each property name gets its own number, the same for the whole run.
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count + 1;
                ids.Add(name, id);
            }
            return id;
        }

        public static void SetGlobalVector(int nameID, Vector4 value)
        {
            globalVectors[nameID] = value;
        }
    }
}
