// Stand-in for the Unity engine's Invoke / InvokeRepeating timers (scaled time).
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public MethodInfo info;
            public float at;
            public float repeatRate;
            public bool cancelled;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo m = Messages.FindNoArg(owner.GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            entries.Add(new Entry { owner = owner, method = methodName, info = m, at = Time.time + time, repeatRate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (Entry e in entries.ToArray())
            {
                if (ReferenceEquals(e.owner, owner) && (methodName == null || e.method == methodName))
                {
                    e.cancelled = true;
                    entries.Remove(e);
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (Entry e in entries)
                if (ReferenceEquals(e.owner, owner) && (methodName == null || e.method == methodName)) return true;
            return false;
        }

        // Fires the timers that are due; a repeating one is kept for its next time.
        internal static void Fire()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.isDestroyed)
                {
                    entries.Remove(e);
                    continue;
                }
                if (Time.time < e.at) continue;
                if (e.repeatRate > 0f) e.at += e.repeatRate;
                else entries.Remove(e);
                if (e.owner.gameObject.activeInHierarchy) Messages.Invoke(e.owner, e.info, null);
            }
        }

        internal static void Reset() => entries.Clear();
    }
}
