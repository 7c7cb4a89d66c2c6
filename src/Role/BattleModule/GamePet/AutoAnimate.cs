using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays idle animations on an Animator on a timer or a click. The interval is rate plus a random
/// extra drawn from randomRate; for example, rate 15 with randomRate (2, 5) waits 17 to 20 seconds.
/// The timer only advances while layer 0 is in an Idle-tagged state. Entering and leaving a
/// Talk-tagged state switches roleViewModel.EnableTalkView when talk view is enabled.
/// </summary>
public class AutoAnimate : MonoBehaviour, IPointerClickHandler
{
    public Vector2 randomRate;

    public float startTime = 12;

    public float rate = 15;

    public string[] triggerNames;

    public Animator anim;

    public bool randomTrigger;

    public bool enableTalkView;

    public bool inGamePet;

    static readonly int IdleTag = Animator.StringToHash("Idle");

    static readonly int TalkAnimationTag = Animator.StringToHash("Talk");

    float duration = 0;

    bool cancelRepeat = false;

    int triggerIndex;

    float runningTimeRate;

    int previousTagHash;

    void OnEnable()
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        duration = 0;
        this.cancelRepeat = false;
        // Rolls the first interval here; AnimateAction rolls a new one after every trigger.
        this.runningTimeRate = rate + UnityEngine.Random.Range(this.randomRate.x, this.randomRate.y);
        this.anim.SetBool("Battle",inGamePet);
        // Game pets keep the Inspector value of enableTalkView. Other objects take it from the
        // character manager's statisticMode when that manager exists.
        if (this.inGamePet)
        {
            return;
        }
        CharacterCustomManager manager = CharacterCustomManager.GetInstance();
        if (manager!=null)
        {
            this.enableTalkView = !manager.statisticMode;
        }
    }

    void Update()
    {
        if (this.cancelRepeat)
        {
            return;
        }
        AnimatorStateInfo info = this.anim.GetCurrentAnimatorStateInfo(0);
        // Compares against the previous frame's tag so the view flag changes only on the frame the
        // Talk state is entered or left.
        if (info.tagHash == TalkAnimationTag && this.previousTagHash != TalkAnimationTag)
        {
            if (this.enableTalkView)
            {
                InstanceManager.Instance.roleViewModel.EnableTalkView = true;
            }
        }
        else if (info.tagHash != TalkAnimationTag && this.previousTagHash == TalkAnimationTag)
        {
            if (this.enableTalkView)
            {
                InstanceManager.Instance.roleViewModel.EnableTalkView = false;
            }
        }
        this.previousTagHash = info.tagHash;
        if (this.anim)
        {
            // Any state not tagged Idle returns here, so the timer does not advance during other
            // animations.
            if (info.tagHash != IdleTag)
            {
                return;
            }
        }

        this.duration += Time.deltaTime;

        if (duration > runningTimeRate)
        {
            AnimateAction();
            
            duration = 0;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (this.anim)
        {
            // Clicks outside an Idle-tagged state are ignored. A click inside one fires a trigger
            // at once and restarts the timer.
            if (this.anim.GetCurrentAnimatorStateInfo(0).tagHash != IdleTag)
            {
                return;
            }
        }
        this.duration = 0;
        this.AnimateAction();
    }

    public void ResetAutoAnimate(string[] triggerNames, float startTime, float repeatRate)
    {
        this.startTime = startTime;
        this.triggerNames = triggerNames;
        this.triggerIndex = 0;
        this.rate = repeatRate;
        this.duration = 0;
        this.cancelRepeat = false;
    }

    /// <summary>
    /// Stops all per-frame work, including Talk tracking, until ResetAutoAnimate or the next
    /// OnEnable clears the flag.
    /// </summary>
    public void CancelInvokeAutoAnimate()
    {
        this.cancelRepeat = true;
    }

    void AnimateAction()
    {
        string trigger = string.Empty;
        runningTimeRate = rate + UnityEngine.Random.Range(this.randomRate.x, this.randomRate.y);
        if (this.randomTrigger)
        {
            // The integer Range excludes its upper bound, so the index stays within the array.
            trigger = triggerNames[UnityEngine.Random.Range(0, triggerNames.Length)];
        }
        else
        {
            // Cycles through the triggers in order. With three names the indices run 0, 1, 2, 0.
            trigger = triggerNames[triggerIndex];

            triggerIndex++;

            if (triggerIndex >= triggerNames.Length)
            {
                triggerIndex = 0;
            }
        }

        // An empty or null entry skips this turn but still counts toward the cycle and the new
        // interval.
        if (string.IsNullOrEmpty(trigger))
        {
            return;
        }

        anim.SetTrigger(trigger);
    }
}
