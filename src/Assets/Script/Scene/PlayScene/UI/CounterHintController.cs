/*
 * Scene-wide UI for timed directional button prompts, found lazily through Instance.
 * CreateHintItems builds one arrow for each queued virtual button, in order. SetHintItemState then
 * marks the arrows one at a time as answers arrive. OnFillProgress drives a countdown fill, and
 * SetEnablePerfect shows the outcome. EnableCounterHint shows or hides the panel; a hide that is
 * not forced waits delayDisableTime in Update, then destroys every arrow created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CounterHintController : MonoBehaviour
{
    /// <summary>
    /// CounterHintItem uses the numeric value (0, 1, 2) as an index into its sprites, so the order
    /// matters.
    /// </summary>
    public enum HintState
    {
        Normal,
        Correct,
        Error,
    }

    public GameObject renderRoot;
    public Transform hintParent;
    public GameObject hintPrefab;
    public GameObject perfectHint;
    public GameObject failHint;
    public Image downCountFill;
    public float delayDisableTime;
    public Animator hintAnimator;


    public Color correctColor = Color.green;            // 弃用
    public Color errorColor = Color.red;                // 弃用

    /// <summary>
    /// Arrows still waiting for a state, front first; instanceContainer keeps every created object
    /// so each one can be destroyed after it leaves the queue.
    /// </summary>
    private Queue<CounterHintItem> hintInstanceQueue;
    private List<GameObject> instanceContainer;

    private bool disableFlag;
    private float timer;

    private static CounterHintController instance;

    /// <summary>
    /// Z-axis rotations for each arrow's rotating child; Left uses the +90 degree rotation and
    /// Right the -90 degree one.
    /// </summary>
    private Quaternion UpRotation = Quaternion.identity;
    private Quaternion DownRotation = Quaternion.Euler(0f, 0f, 180f);
    private Quaternion LeftRotation = Quaternion.Euler(0f, 0f, -90f);
    private Quaternion RightRotation = Quaternion.Euler(0, 0, 90);

    public static CounterHintController Instance
    {
        get
        {
            // Unity's null check also treats a destroyed component as missing, so the scene search
            // runs again.
            if (!instance)
            {
                instance = FindObjectOfType<CounterHintController>();
            }
            return instance;
        }
    }

    private void OnDisable()
    {
        // Clearing on disable makes the next Instance access search the scene again.
        instance = null;
    }

    private void Update()
    {
        if (!disableFlag)
            return;

        // Scaled time is used, so a zero time scale keeps the panel on screen.
        timer += Time.deltaTime;

        if (timer > delayDisableTime)
        {
            timer = 0f;
            disableFlag = false;
            renderRoot.SetActive(false);
            perfectHint.SetActive(false);
            failHint.SetActive(false);
            ClearHintInstances();
        }
    }

    public void SetEnablePerfect(bool perfect)
    {
        // The Scale trigger fires on every call, whatever the outcome.
        hintAnimator.SetTrigger("Scale");
        if (perfect)
        {
            perfectHint.SetActive(true);
            failHint.SetActive(false);
        }
        else
        {
            perfectHint.SetActive(false);
            failHint.SetActive(true);
        }
    }

    public void EnableCounterHint(bool flag, bool force)
    {
        // Showing, or any forced call, cancels a pending delayed hide and applies flag at once;
        // force with flag false hides immediately.
        if (flag || force)
        {
            disableFlag = false;
            renderRoot.SetActive(flag);
            perfectHint.SetActive(false);
            failHint.SetActive(false);
        }
        else
        {
            // A plain hide only starts the countdown; the panel stays visible until Update passes
            // delayDisableTime.
            disableFlag = true;
            timer = 0f;
        }
    }

    public void OnFillProgress(float normalizedTime)
    {
        if (downCountFill == null)
            return;

        downCountFill.fillAmount = normalizedTime;
    }

    public void ClearHintInstances()
    {
        hintInstanceQueue.Clear();

        foreach (var item in instanceContainer)
        {
            UnityEngine.Object.Destroy(item);
        }

        instanceContainer.Clear();
    }

    public void SetHintItemState(HintState state)
    {
        // Each call consumes the next arrow in input order; Queue.Dequeue throws if more calls are
        // made than arrows were created.
        var hintItem = hintInstanceQueue.Dequeue();

        hintItem.SetState(state);
    }

    public void CreateHintItems(Queue<GameInput.VirtualButton> inputContainer)
    {
        if (hintInstanceQueue == null)
        {
            hintInstanceQueue = new Queue<CounterHintItem>();
        }
        else
        {
            // Only the queue's entries are cleared; objects from earlier rounds stay in
            // instanceContainer until ClearHintInstances destroys them.
            hintInstanceQueue.Clear();
        }

        if (instanceContainer == null)
        {
            instanceContainer = new List<GameObject>();
        }

        var index = 0;
        // Enumerating a Queue does not remove items, so the caller's input queue stays intact.
        foreach (GameInput.VirtualButton button in inputContainer)
        {
            var instance = GameObject.Instantiate(hintPrefab);
            instance.transform.SetParent(hintParent);
            instance.transform.localScale = Vector3.one;
            // The sibling index follows the button's position in the input, so the display order
            // matches the answer order.
            instance.transform.SetSiblingIndex(index);
            instance.transform.localPosition = Vector3.zero;
            index++;

            instanceContainer.Add(instance);

            // The prefab must carry a CounterHintItem, enqueued in input order for
            // SetHintItemState.
            var hintItem = instance.GetComponent<CounterHintItem>();
            hintInstanceQueue.Enqueue(hintItem);

            switch (button)
            {
                case GameInput.VirtualButton.Left:
                    hintItem.rotationItem.transform.rotation = RightRotation;
                    break;
                case GameInput.VirtualButton.Right:
                    hintItem.rotationItem.transform.rotation = LeftRotation;
                    break;
                case GameInput.VirtualButton.Up:
                    hintItem.rotationItem.transform.rotation = UpRotation;
                    break;
                case GameInput.VirtualButton.Down:
                    hintItem.rotationItem.transform.rotation = DownRotation;
                    break;
                // Buttons other than the four directions keep the prefab's rotation.
                default:
                    break;
            }


        }

    }
}
