/*
 * Shows short-lived in-level pop-ups in two ways. Prefab copies rise by riseHeight over
 * itemDuration, are then hidden and kept in a per-prefab stack for reuse. Fixed scene marks are
 * switched on and switched off again after itemDuration. Callers go through the Add, Enable and
 * Play methods, and Update, on unscaled time, moves and retires both kinds. The knock counter is
 * triggered on its animator and is not timed here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-level pop-ups: "+score", coins, diamonds and treasures picked up, the Miss and Critical marks,
/// the perfect-collection score and the knock-out counter. Each pop-up shows for a while and goes.
/// </summary>
public class ScoreAddController : MonoBehaviour
{
    private static ScoreAddController instance;

    public static ScoreAddController Instance
    {
        // Set only in Awake and cleared in OnDestroy, with no scene search, so a call through
        // Instance before Awake finds null.
        get { return instance; }
    }

    [Header("Pop-up prefabs (a Text in children shows the value)")]
    public GameObject scoreItemPrefab;
    public GameObject coinItemPrefab;
    public GameObject diamondItemPrefab;
    public GameObject treasureItemPrefab;
    public Transform itemRoot;

    [Header("Marks shown in place")]
    public GameObject missItem;
    public GameObject criticalItem;
    public GameObject perfectCollectionItem;
    public Text perfectCollectionText;
    public Animator knockAnimator;
    public Text knockText;

    /// <summary>Seconds a pop-up stays.</summary>
    public float itemDuration = 1f;

    /// <summary>How far a pop-up rises while it shows.</summary>
    public float riseHeight = 50f;

    private class PopupItem
    {
        public GameObject prefab;
        public GameObject instance;
        public float timer;
        public Vector3 startPosition;
    }

    private readonly List<PopupItem> items = new List<PopupItem>();
    /// <summary>
    /// Idle copies per prefab. An entry is made the first time a prefab is shown, and Update relies
    /// on that entry when it pushes a copy back.
    /// </summary>
    private readonly Dictionary<GameObject, Stack<GameObject>> freeItems = new Dictionary<GameObject, Stack<GameObject>>();
    /// <summary>
    /// Seconds left for each mark that is showing; showing the mark again resets its time.
    /// </summary>
    private readonly Dictionary<GameObject, float> markTimers = new Dictionary<GameObject, float>();

    void Awake()
    {
        instance = this;
        if (itemRoot == null)
        {
            itemRoot = transform;
        }
        // Marks start hidden and become visible only through ShowMark.
        SetMarkActive(missItem, false);
        SetMarkActive(criticalItem, false);
        SetMarkActive(perfectCollectionItem, false);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void AddScoreItem(int score)
    {
        AddScoreItem(score, string.Format("+{0}", score));
    }

    public void AddScoreItem(int score, string text)
    {
        // Non-positive amounts show nothing, in this overload and in the ones for coins, diamonds
        // and treasures.
        if (score <= 0)
        {
            return;
        }
        ShowItem(scoreItemPrefab, text);
    }

    public void AddCoinItem(int coin)
    {
        if (coin <= 0)
        {
            return;
        }
        ShowItem(coinItemPrefab, string.Format("+{0}", coin));
    }

    public void AddDiamondItem(int diamond)
    {
        if (diamond <= 0)
        {
            return;
        }
        ShowItem(diamondItemPrefab, string.Format("+{0}", diamond));
    }

    public void AddTreasureItem(int count)
    {
        if (count <= 0)
        {
            return;
        }
        ShowItem(treasureItemPrefab, string.Format("+{0}", count));
    }

    public void EnableMissItem()
    {
        ShowMark(missItem);
    }

    public void EnableCriticalItem()
    {
        ShowMark(criticalItem);
    }

    public void PlayPerfectCollection(float score)
    {
        if (perfectCollectionText != null)
        {
            // The float score is rounded for display, so 12.5 shows as "+12" because
            // Mathf.RoundToInt rounds halves to even.
            perfectCollectionText.text = string.Format("+{0}", Mathf.RoundToInt(score));
        }
        ShowMark(perfectCollectionItem);
    }

    public void PlayKnockAnimation(int count)
    {
        if (knockText != null)
        {
            knockText.text = count.ToString();
        }
        if (knockAnimator != null)
        {
            // Only activated here; nothing in this class hides the knock animator's object again.
            knockAnimator.gameObject.SetActive(true);
            knockAnimator.SetTrigger("Knock");
        }
    }

    private void ShowItem(GameObject prefab, string text)
    {
        if (prefab == null)
        {
            return;
        }
        Stack<GameObject> free;
        if (!freeItems.TryGetValue(prefab, out free))
        {
            free = new Stack<GameObject>();
            freeItems.Add(prefab, free);
        }
        // A reused copy still sits where it finished rising, so its position is reset from the
        // prefab before it is shown.
        GameObject item = free.Count > 0 ? free.Pop() : Instantiate(prefab, itemRoot, false);
        item.transform.localPosition = prefab.transform.localPosition;
        item.SetActive(true);
        var label = item.GetComponentInChildren<Text>(true);
        if (label != null)
        {
            label.text = text;
        }
        items.Add(new PopupItem
        {
            prefab = prefab,
            instance = item,
            timer = itemDuration,
            startPosition = item.transform.localPosition,
        });
    }

    private void ShowMark(GameObject mark)
    {
        if (mark == null)
        {
            return;
        }
        // Turning the mark off and on again restarts its enable-time effects when it is already
        // showing.
        SetMarkActive(mark, false);
        SetMarkActive(mark, true);
        markTimers[mark] = itemDuration;
    }

    private static void SetMarkActive(GameObject mark, bool active)
    {
        if (mark != null)
        {
            mark.SetActive(active);
        }
    }

    void Update()
    {
        // Unscaled time keeps pop-ups moving and expiring while Time.timeScale is 0.
        float deltaTime = Time.unscaledDeltaTime;
        for (int i = items.Count - 1; i >= 0; i--)
        {
            var item = items[i];
            item.timer -= deltaTime;
            if (item.instance == null)
            {
                items.RemoveAt(i);
                continue;
            }
            // normalized grows from 0 to 1. With itemDuration 1 and 0.25 s left it is 0.75, so the
            // item is 37.5 up when riseHeight is 50. A non-positive itemDuration puts the item at
            // full height and frees it on its first frame.
            float normalized = itemDuration > 0f ? 1f - Mathf.Clamp01(item.timer / itemDuration) : 1f;
            item.instance.transform.localPosition = item.startPosition + Vector3.up * riseHeight * normalized;
            if (item.timer <= 0f)
            {
                item.instance.SetActive(false);
                freeItems[item.prefab].Push(item.instance);
                items.RemoveAt(i);
            }
        }

        if (markTimers.Count > 0)
        {
            // The keys are copied because the dictionary is changed while they are walked.
            var marks = new List<GameObject>(markTimers.Keys);
            foreach (var mark in marks)
            {
                float timer = markTimers[mark] - deltaTime;
                if (timer <= 0f)
                {
                    markTimers.Remove(mark);
                    SetMarkActive(mark, false);
                }
                else
                {
                    markTimers[mark] = timer;
                }
            }
        }
    }
}
