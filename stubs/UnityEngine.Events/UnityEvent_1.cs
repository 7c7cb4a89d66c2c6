// Stand-in for Unity's UnityEvent<T0> (UnityEngine.Events): listeners called in the order they were added.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        /// <summary>
        /// Only listeners added from code run here, whereas Unity also calls the persistent ones
        /// set in the inspector.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (var call in GetCalls())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}
