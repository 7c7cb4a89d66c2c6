// Stand-in for Unity's UnityEventBase (UnityEngine.Events): the list of runtime listeners.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added from code belong to this event object, not to its serialized data: they are kept outside
        // its fields, so a copy of the event (Instantiate copies fields) starts without them, as in Unity.
        private static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls =
            new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        private List<Delegate> Calls
        {
            get { return s_Calls.GetValue(this, e => new List<Delegate>()); }
        }

        protected void AddCall(Delegate call)
        {
            if (call == null)
                return;
            Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call == null)
                return;
            Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // The listeners at the time of the call; a listener may add or remove listeners while it runs.
        protected Delegate[] GetCalls()
        {
            return Calls.ToArray();
        }
    }
}
