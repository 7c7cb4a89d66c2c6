// Stand-in for the Unity engine's AsyncOperation and ResourceRequest (background work a coroutine can wait on).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        Action<AsyncOperation> m_Completed;
        internal Action onActivationAllowed;

        public bool isDone => m_IsDone;
        public float progress { get; internal set; }
        public int priority { get; set; }

        bool m_AllowSceneActivation = true;

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set
            {
                m_AllowSceneActivation = value;
                if (value && onActivationAllowed != null) onActivationAllowed();
            }
        }

        // Adding a handler to an operation that is already done calls it at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) Call(value);
                else m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers != null) Call(handlers);
        }

        void Call(Action<AsyncOperation> handler)
        {
            try { handler(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset => m_Asset;
    }
}
