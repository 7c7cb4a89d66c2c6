// Stand-in for the Unity engine's message calls: Awake, Update, SendMessage... found by reflection, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        internal const string Awake = "Awake";
        internal const string OnEnable = "OnEnable";
        internal const string Start = "Start";
        internal const string FixedUpdate = "FixedUpdate";
        internal const string Update = "Update";
        internal const string LateUpdate = "LateUpdate";
        internal const string OnDisable = "OnDisable";
        internal const string OnDestroy = "OnDestroy";

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // The methods of that name with at most one parameter, the most derived type's first (private ones of base types too).
        static MethodInfo[] Candidates(Type type, string name)
        {
            lock (cache)
            {
                Dictionary<string, MethodInfo[]> byName;
                if (!cache.TryGetValue(type, out byName))
                {
                    byName = new Dictionary<string, MethodInfo[]>();
                    cache[type] = byName;
                }
                MethodInfo[] found;
                if (byName.TryGetValue(name, out found)) return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                        if (m.IsVirtual && list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) continue;
                        list.Add(m);
                    }
                }
                found = list.ToArray();
                byName[name] = found;
                return found;
            }
        }

        internal static MethodInfo FindNoArg(Type type, string name)
        {
            foreach (MethodInfo m in Candidates(type, name))
                if (m.GetParameters().Length == 0) return m;
            return null;
        }

        static MethodInfo FindFor(Type type, string name, object value, out bool passValue)
        {
            MethodInfo noArg = null, withArg = null;
            foreach (MethodInfo m in Candidates(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (noArg == null) noArg = m; }
                else if (withArg == null)
                {
                    Type pt = ps[0].ParameterType;
                    if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) withArg = m;
                }
            }
            bool preferArg = value != null;
            MethodInfo chosen = preferArg ? (withArg ?? noArg) : (noArg ?? withArg);
            passValue = chosen != null && chosen == withArg;
            return chosen;
        }

        // Calls a message that takes no argument (Awake, Update ...); returns false if the type has none.
        internal static bool Call(Object target, string name)
        {
            MethodInfo m = FindNoArg(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, null);
            return true;
        }

        // Runs the method; an exception is logged, not thrown; an IEnumerator result runs as a coroutine.
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            object result = null;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
                return null;
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
                return null;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb && m.Name != "GetEnumerator")
                mb.StartCoroutine(routine);
            return result;
        }

        // SendMessage to one GameObject: every MonoBehaviour on it that has the method (disabled ones too).
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.isDestroyed) continue;
                bool passValue;
                MethodInfo m = FindFor(c.GetType(), name, value, out passValue);
                if (m == null) continue;
                received = true;
                Invoke(c, m, passValue ? new[] { value } : null);
            }
            return received;
        }

        // For StartCoroutine(string): calls the method and hands back its enumerator.
        internal static IEnumerator CallForEnumerator(MonoBehaviour target, string name, object value)
        {
            bool passValue;
            MethodInfo m = FindFor(target.GetType(), name, value, out passValue);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            try
            {
                return (IEnumerator)m.Invoke(target, passValue ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }

        internal static void Reset()
        {
            lock (cache) cache.Clear();
        }
    }
}
