// Stand-in for the Unity engine's ScriptableObject (data assets made by code).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject() { }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + (type == null ? "null" : type.Name) + " couldn't be created.");
                return null;
            }
            var so = SerializedFields.Fill((ScriptableObject)Activator.CreateInstance(type, true));
            Engine.Register(so);
            Messages.Call(so, Messages.Awake);
            Messages.Call(so, Messages.OnEnable);
            return so;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = a.GetType(className, false); }
                catch (Exception) { continue; }
                if (t != null) return CreateInstance(t);
                foreach (Type candidate in SafeTypes(a))
                    if (candidate.Name == className && typeof(ScriptableObject).IsAssignableFrom(candidate)) return CreateInstance(candidate);
            }
            Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
            return null;
        }

        static Type[] SafeTypes(System.Reflection.Assembly a)
        {
            try { return a.GetTypes(); }
            catch (Exception) { return new Type[0]; }
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
