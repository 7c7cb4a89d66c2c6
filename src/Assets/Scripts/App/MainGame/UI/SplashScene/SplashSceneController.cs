/*
 * Runs a timed sequence of splash actions, then waits for a Continue command. Awake lays out the
 * actions that pass the platform filter back to back and starts the first one. Update advances
 * through them as the timer passes each action's end, and running out of actions sets the end
 * flag. Continue is ignored until then; after that it marks Done, opens the info panel, starts
 * config loading and activates startUp when loading finishes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Gravity.IxvoVia;
using Gravity.DataBinding;
using Gravity.Platform;

public class SplashSceneController : BindableMonoBehaviour
{
    private const string BindName = "SplashSceneController";
    public bool enableDebug = true;
    public GameObject startUp;

    [System.Serializable]
    public class Action
    {
        public float duration;
        public PlatformType platformFilter;
        public Function function;
        public string stringValue;
        /// <summary>
        /// The action's start offset on the timeline, filled in by ResetAction.
        /// </summary>
        internal float time;

    }

    public enum Function
    {
        ChangeMenu,
    }

    public Action[] actions;

    private Timer timer;
    private Action current;
    private List<Action> pendingActionList;
    private float totalTimer;
    private bool end;
    private bool done;

    public bool Done
    {
        get { return done; }
        set { SetProperty(ref this.done, value, "Done"); }
    }

    public ICommand ContinueCommand { get; private set; }

    private void Awake()
    {
        pendingActionList = new List<Action>();

        if (Application.isMobilePlatform)
        {
            Application.targetFrameRate = 60;
        }
        ResetAction();
    }

    private void Start()
    {
        ContinueCommand = new RelayCommand(StartGameLoading);
        BindUtility.AddSource(this, BindName);
    }

    private void OnDestroy()
    {
        BindUtility.RemoveSource(this);

        ConfigLoader.ConfigLoadFinish -= ConfigLoadFinish;
    }

    private void Update()
    {
        timer.Update();

        while (current != null)
        {
            // A loop rather than an if, so that several short actions whose end times have all
            // passed run in one frame.
            if (timer.Exceed(current.time + current.duration))
                Advance();
            else
                break;
        }
    }

    private void Advance()
    {
        // On the first call current is null, so nothing is removed.
        pendingActionList.Remove(current);
        current = GetCurrentAction();
        if (current == null)
            OnEnd();
        else
            ExecuteAction(current);
    }

    private void OnEnd()
    {
        if (enableDebug)
            Debug.LogFormat("OnEnd, elapsed={0}", timer.Elapsed);
        end = true;
    }

    private void ResetAction()
    {
        pendingActionList.Clear();
        for (int i = 0; i < actions.Length; ++i)
        {
            Action action = actions[i];
            // Only actions filtered to None or Test are kept; the others are skipped and take up
            // no time.
            if (action.platformFilter != PlatformType.None && action.platformFilter != PlatformType.Test)
                continue;

            // Start times are cumulative: durations 2, 0 and 3 give times 0, 2 and 2, and the
            // sequence ends at 5.
            action.time = totalTimer;
            totalTimer += action.duration;

            pendingActionList.Add(action);
        }

        // List.Sort is not stable, so actions with equal start times, such as the one after a
        // zero-duration action, may not keep their array order.
        pendingActionList.Sort((Action lhs, Action rhs) => {
            return lhs.time.CompareTo(rhs.time);
        });

        current = null;
        Advance();
    }

    private Action GetCurrentAction()
    {
        if (pendingActionList.Count == 0)
            return null;

        return pendingActionList[0];
    }

    private void ExecuteAction(Action action)
    {
        switch (action.function)
        {
            case Function.ChangeMenu:
                ScreenManager.Instance.ChangeState(action.stringValue);
                break;
            default:
                Debug.LogErrorFormat("Unhandled function {0}", action.function);
                break;
        }

        if (enableDebug)
            Debug.LogFormat("Execute action={0}, value={1}, elapsed={2}",
                action.function, action.stringValue, timer.Elapsed);
    }

    private void StartGameLoading()
    {
        if (!end)
            return;

        Done = true;

        ScreenManager.Instance.EnterMenu("InfoPanel");

        BaseSingleton<GameMain>.Instance.LoadConfig();
        ConfigLoader.ConfigLoadFinish += ConfigLoadFinish;
    }

    private void ConfigLoadFinish()
    {
        startUp.SetActive(true);
    }
}
