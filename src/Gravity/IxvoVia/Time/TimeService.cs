using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// Runs timed tasks on the frame loop: a task is an IEnumerator run as a coroutine of the service's
    /// GameObject, which is created on first use and kept across scene loads.
    /// </summary>
    public class TimeService : MonoBehaviour
    {
        private static TimeService instance;

        private readonly Dictionary<IEnumerator, Coroutine> runningTasks = new Dictionary<IEnumerator, Coroutine>();

        public static TimeService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<TimeService>();
                    if (instance == null)
                    {
                        var go = new GameObject("TimeService");
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<TimeService>();
                    }
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>A task that calls action once, after the delay has passed in unscaled (real) game time.</summary>
        public IEnumerator CreateScheduledAction(Action action, TimeSpan delay)
        {
            var seconds = (float)delay.TotalSeconds;
            var elapsed = 0f;
            while (elapsed < seconds)
            {
                yield return null;
                elapsed += Time.unscaledDeltaTime;
            }
            if (action != null)
            {
                action();
            }
        }

        public void StartTask(IEnumerator task)
        {
            if (task == null)
            {
                return;
            }
            if (runningTasks.ContainsKey(task))
            {
                Debug.LogWarning("TimeService: the task is already running");
                return;
            }
            // Registered first: a task that ends in its first step is already gone when StartCoroutine returns.
            runningTasks[task] = null;
            var coroutine = StartCoroutine(Run(task));
            if (runningTasks.ContainsKey(task))
            {
                runningTasks[task] = coroutine;
            }
        }

        public void StopTask(IEnumerator task)
        {
            if (task == null)
            {
                return;
            }
            Coroutine coroutine;
            if (runningTasks.TryGetValue(task, out coroutine))
            {
                runningTasks.Remove(task);
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
            }
        }

        private IEnumerator Run(IEnumerator task)
        {
            try
            {
                while (task.MoveNext())
                {
                    yield return task.Current;
                }
            }
            finally
            {
                runningTasks.Remove(task);
            }
        }
    }
}
