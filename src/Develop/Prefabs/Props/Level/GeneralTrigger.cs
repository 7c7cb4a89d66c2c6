/*
 * Runs one level event the first time the player enters the trigger volume: reaching the goal,
 * spawning a boss, starting an animation or changing the sky box, followed by an optional sound. A
 * triggered flag blocks repeats until ActiveInstance clears it when the instance is reused, which
 * also rewinds animation-trigger animators. Goal zones register their position as a minimap hint
 * in Start. OnTriggered is public, so the event can also be fired without a collision.
 */
using UnityEngine;

public class GeneralTrigger : MonoBehaviour, IRecyclableInstance, ITriggeredGameElement
{
    public enum TriggerType
    {
        GoalZone,
        BossZone,
        AnimationTrigger,
        ChangeSkyBox,
        Animation,
    }

    public static bool enableDebug = false;

    public GameObject Trigger
    {
        get { return trigger; }
    }

    public FluffyUnderware.Curvy.CurvySpline spline;

    public TriggerType triggerType;

    public string skyBoxName;

    public Animator animator;

    public EnemySpawnPoint spawnPoint;

    public ParticleSystem victoryFx;

    [Header("Fx For Stone")]
    public ParticleSystem animationFx;

    public ParticleSystem triggeredFx;

    public GameObject trigger;

    public string audioName;

    public string animationName;

    /// <summary>
    /// Set by OnTriggered and cleared only by ActiveInstance; while it is true, OnTriggerEnter
    /// ignores further player entries.
    /// </summary>
    private bool triggered;//过载只播放一次

    /// <summary>
    /// A goal zone adds a minimap hint at the trigger's own position on its spline, and the stone
    /// animation fx starts hidden until PlayFx turns it on.
    /// </summary>
    void Start()
    {
        if (triggerType == TriggerType.GoalZone)
        {
            if (MiniMapController.Instance)
            {
                MiniMapController.Instance.AddHintPoint(new HintPoint
                {
                    Spline = spline,
                    Icon = null,
                    Position = transform.position,
                });
            }
        }
        if (animationFx)
        {
            animationFx.gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player") || triggered)
        {
            return;
        }
        OnTriggered();
    }

    /// <summary>
    /// Reactivates the fx object that Start hid before playing it, because a particle system on an
    /// inactive object does not render.
    /// </summary>
    void PlayFx()
    {
        if (animationFx)
        {
            animationFx.gameObject.SetActive(true);
            animationFx.Play();
        }
    }

    /// <summary>
    /// Clears the one-shot flag for reuse. For AnimationTrigger it also drops any pending
    /// StartAnimation trigger and jumps layer 0 to the Null state, skipping animators that are not
    /// initialized yet.
    /// </summary>
    public void ActiveInstance()
    {
        triggered = false;
        if (triggerType != TriggerType.AnimationTrigger)
        {
            return;
        }
        
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
        if (animator && animator.isInitialized)
        {
            animator.ResetTrigger("StartAnimation");
            animator.Play("Null", 0);
        }
    }

    public void DeActiveInstance()
    {
    }

    public void OnTriggered()
    {
        // The flag is set before the switch, so later entries are ignored whichever branch runs.
        triggered = true;
        switch (triggerType)
        {
            case TriggerType.BossZone:
                // The boss spawns on the spline next to the center spline of the player's current
                // lane, which is written into the spawn point config before SpawnEnemy is called.
                Lane lane = PlayerController.Instance.locomotion.CurrentLane;
                FluffyUnderware.Curvy.CurvySpline centerSpline = CurvySplineHelper.GetCenterSpline(lane);
                spawnPoint.initConfig.curvySpline = CurvySplineHelper.GetNextSpline(centerSpline);
                EnemySpawner.Instance.SpawnEnemy(gameObject);
                break;
            case TriggerType.GoalZone:
                // Counts one GoalZone KPI and starts the player's victory with the configured fx.
                TaskViewModel.Instance.AddData(1, Gravity.IxvoVia.KPIType.GoalZone);
                PlayerController.Instance.DoVictory(victoryFx);
                break;
            case TriggerType.AnimationTrigger:
                if (animator == null)
                {
                    animator = GetComponentInChildren<Animator>();
                }
                animator.SetTrigger("StartAnimation");
                ParticleSystemPlayHelper.PlayFx(triggeredFx, true);
                break;
            case TriggerType.Animation:
                if (animator == null)
                {
                    animator = GetComponentInChildren<Animator>();
                }
                // Plays the named state on layer 0 from normalized time 0, so a repeat play starts
                // at the beginning.
                animator.Play(animationName,0,0);
                ParticleSystemPlayHelper.PlayFx(triggeredFx, true);
                break;
            case TriggerType.ChangeSkyBox:
                AmbientManager ambientManager = AmbientManager.Instance;
                // A sky box change needs an ambient manager and a nonempty name; otherwise nothing
                // changes.
                if (ambientManager && !string.IsNullOrEmpty(skyBoxName))
                {
                    ambientManager.ChangeAmbientSetting(skyBoxName);
                }
                break;
            default:
                break;
        }

        //播放音效
        if (GameAudioManager.GetInstance() && !string.IsNullOrEmpty(audioName))
        {
            // The sound plays after whichever event ran, for every trigger type, when an audio
            // name is set and the audio manager exists.
            GameAudioManager.GetInstance().PlayMultipleAudio(audioName, this);
        }
    }

    public GameObject GameObject
    {
        get { return null; }
    }
}
