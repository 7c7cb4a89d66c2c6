// Stand-in for Unity's UnityEventBase (UnityEngine.Events): the list of runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added from code are not serialized data: a copy of the event starts without them.
        [NonSerialized]
        private List<Delegate> m_Calls;

        private List<Delegate> Calls
        {
            get
            {
                if (m_Calls == null)
                    m_Calls = new List<Delegate>();
                return m_Calls;
            }
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
                Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call == null || m_Calls == null)
                return;
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            if (m_Calls != null)
                m_Calls.Clear();
        }

        // The listeners at the time of the call; a listener may add or remove listeners while it runs.
        protected Delegate[] GetCalls()
        {
            return m_Calls == null ? new Delegate[0] : m_Calls.ToArray();
        }
    }
}
