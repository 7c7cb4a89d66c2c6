// Stand-in for Unity's UnityEvent (UnityEngine.Events): listeners called in the order they were added.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        /// <summary>
        /// Only listeners added from code run here, whereas Unity also calls the persistent ones
        /// set in the inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (var call in GetCalls())
                ((UnityAction)call)();
        }
    }
}
