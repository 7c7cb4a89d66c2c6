/*
 * Runs the configured startup tasks one after another and publishes one weighted progress value as
 * the bindable source "Startup". Awake turns each weight into a share of the total and queues the
 * ITask found on each worker, and Start begins the first task. Update polls the current task and
 * moves on once it reports done. Until then it shows the finished shares plus the task's own
 * progress times its share. An empty queue sets progress to 1.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using UnityEngine;

/// <summary>
/// 游戏启动控制器.
/// </summary>
public class StartupController : BindableMonoBehaviour
{
    /// <summary>
    /// One startup step. The worker must carry an ITask component or it is logged and skipped, and
    /// weight sets the step's share of the bar.
    /// </summary>
    [Serializable]
    public class TaskConfig
    {
        public GameObject worker;
        public float weight = 1.0f;

        internal float percentage;
    }

    /// <summary>
    /// 任务表.
    /// </summary>
    public TaskConfig[] configs;

    private ITask currentTask;
    private Queue<ITask> pendingList;
    /// <summary>
    /// Looks up each task's config. Add throws if two configs resolve to the same ITask component.
    /// </summary>
    private Dictionary<ITask, TaskConfig> configDictionary;
    
    /// <summary>
    /// 是否启用debug.
    /// </summary>
    public bool enableDebug = true;

    private float progress;
    private float doneProgress;
    private bool done;

    /// <summary>
    /// 启动进度.
    /// </summary>
    public float Progress
    {
        get { return this.progress; }
        set { this.SetProperty(ref this.progress, value, nameof(this.Progress)); }
    }

    private void Awake()
    {
        this.configDictionary = new Dictionary<ITask, TaskConfig>();
        this.pendingList = new Queue<ITask>();

        var totalWeight = .0f;
        foreach (var config in this.configs)
        {
            totalWeight += config.weight;
        }
        foreach (var config in this.configs)
        {
            // With weights 1 and 3, the shares are 0.25 and 0.75. If all weights are zero, each
            // share is NaN.
            config.percentage = config.weight / totalWeight;
            var task = config.worker.GetComponent<ITask>();
            if (task == null)
            {
                Debug.LogErrorFormat("Invalid worker {0}", config.worker.name);
                continue;
            }
            this.pendingList.Enqueue(task);
            this.configDictionary.Add(task, config);
        }
    }

    private void Start()
    {
        this.StartNextTask();
        var manager = BindingManager.Instance;
        manager.AddSource(this, "Startup");
    }

    private void OnDestroy()
    {
        var manager = BindingManager.Instance;
        if (manager != null)
        {
            manager.RemoveSource(this);
        }
    }

    private void Update()
    {
        if (this.currentTask == null)
        {
            return;
        }

        if (this.currentTask.IsDone)
        {
            this.StartNextTask();
            return;
        }

        var config = this.configDictionary[this.currentTask];
        this.Progress = doneProgress + this.currentTask.Progress * config.percentage;
    }

    private void StartNextTask()
    {
        if (this.pendingList.Count == 0)
        {
            if (this.enableDebug)
            {
                Debug.Log("All done");
            }
            this.currentTask = null;
            this.Progress = 1;
            this.done = true;
            return;
        }
        if (this.currentTask != null)
        {
            var lastConfig = this.configDictionary[this.currentTask];
            // The finished task's whole share is added before switching, so the bar reaches the
            // completed total even if its last polled progress was below 1.
            this.doneProgress += lastConfig.percentage;
            this.Progress = this.doneProgress;
        }
        this.currentTask = this.pendingList.Dequeue();
        if (this.enableDebug)
        {
            var nextConfig = this.configDictionary[this.currentTask];
            Debug.LogFormat("Start next task {0}", nextConfig.worker.name);
        }
        this.currentTask.StartTask();
    }
}
