using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state of a level: InitState (the level's objects start) → IntroState (the intro sequence plays)
/// → NormalState (the run), and PauseState (time stopped) in between.
/// </summary>
public class LevelStateMachine : MonoBehaviour
{
    private static LevelStateMachine instance;

    public static LevelStateMachine GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType(typeof(LevelStateMachine)) as LevelStateMachine;
        }
        return instance;
    }

    public bool enableDebug = false;

    /// <summary>Set when the intro sequence has ended (SequenceAnimatorController).</summary>
    [NonSerialized]
    public bool isIntroEnd;

    /// <summary>Raised once the level's objects have started; the intro begins.</summary>
    public event Action GameInitialized;

    /// <summary>Raised when the intro is over and the run begins.</summary>
    public event Action GameStarted;

    private HierarchicalStateMachine hsm;
    private bool gameStarted;

    public bool IsPaused
    {
        get { return hsm != null && hsm.In("PauseState"); }
    }

    public string CurrentStateName
    {
        get { return hsm != null ? hsm.CurrentStateName : string.Empty; }
    }

    void Awake()
    {
        instance = this;
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);
        var states = new List<IState>
        {
            new InitState(this, hsm),
            new IntroState(this, hsm),
            new NormalState(this, hsm),
            new PauseState(this, hsm),
        };
        hsm.Init(states, "InitState");
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1f;
        }
    }

    void Update()
    {
        hsm.Update();
    }

    public void ChangeState(string stateName)
    {
        hsm.ChangeState(stateName);
    }

    /// <summary>Unloads the given assets (the intro's animator and clips) once they are no longer used.</summary>
    public void StartUnloadAssets(List<UnityEngine.Object> assets)
    {
        StartCoroutine(UnloadAssets(assets));
    }

    private IEnumerator UnloadAssets(List<UnityEngine.Object> assets)
    {
        yield return null;
        foreach (var asset in assets)
        {
            if (asset == null || asset is Component || asset is GameObject)
            {
                continue;
            }
            Resources.UnloadAsset(asset);
        }
        assets.Clear();
        yield return Resources.UnloadUnusedAssets();
    }

    private void RaiseGameInitialized()
    {
        if (GameInitialized != null)
        {
            GameInitialized();
        }
    }

    private void RaiseGameStarted()
    {
        if (gameStarted)
        {
            return;
        }
        gameStarted = true;
        if (GameStarted != null)
        {
            GameStarted();
        }
    }

    /// <summary>True when a sequence plays the intro at the start of the level.</summary>
    private bool HasIntro()
    {
        foreach (SequenceAnimatorController sequence in FindObjectsOfType<SequenceAnimatorController>())
        {
            if (sequence.playOnStart)
            {
                return true;
            }
        }
        return false;
    }

    private class InitState : State<LevelStateMachine>
    {
        public InitState(LevelStateMachine owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        // The first Update runs after every object of the level has had its Start.
        public override void Update()
        {
            owner.RaiseGameInitialized();
            hsm.ChangeState("IntroState");
        }
    }

    private class IntroState : State<LevelStateMachine>
    {
        private bool hasIntro;

        public IntroState(LevelStateMachine owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            hasIntro = owner.HasIntro();
        }

        public override void Update()
        {
            if (!hasIntro || owner.isIntroEnd)
            {
                hsm.ChangeState("NormalState");
            }
        }
    }

    private class NormalState : State<LevelStateMachine>
    {
        public NormalState(LevelStateMachine owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            owner.RaiseGameStarted();
        }
    }

    private class PauseState : State<LevelStateMachine>
    {
        private float previousTimeScale = 1f;

        public PauseState(LevelStateMachine owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            previousTimeScale = Time.timeScale > 0f ? Time.timeScale : 1f;
            Time.timeScale = 0f;
        }

        public override void OnExit()
        {
            Time.timeScale = previousTimeScale;
        }
    }
}
