// Stand-in for the Unity engine's MonoBehaviour (script components: lifecycle messages, coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state: Awake called, OnEnable called (without OnDisable since), Start called.
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // Called when the component's GameObject is (or becomes) active in the hierarchy.
        internal void Activate()
        {
            if (isDestroyed) return;
            if (!awoken)
            {
                awoken = true;
                Messages.Call(this, Messages.Awake);
                if (isDestroyed || !m_GameObject.activeInHierarchy) return;
            }
            if (enabled && !enableCalled)
            {
                enableCalled = true;
                Messages.Call(this, Messages.OnEnable);
            }
        }

        // Called when the GameObject stops being active: OnDisable, and its coroutines end.
        internal void Deactivate()
        {
            if (enableCalled)
            {
                enableCalled = false;
                Messages.Call(this, Messages.OnDisable);
            }
            Coroutines.StopAll(this);
        }

        internal override void OnEnabledChanged()
        {
            if (isDestroyed || m_GameObject == null || !m_GameObject.activeInHierarchy || !awoken) return;
            if (enabled && !enableCalled)
            {
                enableCalled = true;
                Messages.Call(this, Messages.OnEnable);
            }
            else if (!enabled && enableCalled)
            {
                enableCalled = false;
                Messages.Call(this, Messages.OnDisable);
            }
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.CallForEnumerator(this, methodName, value);
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        // ---- Invoke ----

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);
        public void CancelInvoke() => Invokes.Cancel(this, null);
        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);
        public bool IsInvoking() => Invokes.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);
    }
}
