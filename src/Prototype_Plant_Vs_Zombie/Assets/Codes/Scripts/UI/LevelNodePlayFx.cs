/*
 * Keeps a named effect from the shared EffectManager placed on this level node, and switched on
 * while the node is enabled. The effect is repositioned whenever the enclosing scroll view moves.
 * OnEnable fetches the manager and places the effect. OnDisable turns the effect off and drops the
 * manager reference, which also stops scroll updates until the next enable.
 */
using Gravity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LevelNodePlayFx : MonoBehaviour
{
    [SerializeField]
    private string effectItemName;
    private EffectManager effectManager;
    private ScrollRect scrollRect;

    public string EffectItemName {
        get { return effectItemName; }
        set { effectItemName = value; }
    }

    private void OnEnable()
    {       
        if (effectManager == null)
        {
            effectManager = EffectManager.Instance;
        }
        if (effectManager != null)
        {
            effectManager.SetEffectPosition(effectItemName, transform);
            effectManager.SetEffectActive(effectItemName, true, transform);
        }
    } 

    // Use this for initialization
    void Start()
    {
        scrollRect = FindScrollRect(transform);
        scrollRect.onValueChanged.AddListener(UpdatePosition);
        // A single call with a zero delta places the effect before any scrolling happens.
        UpdatePosition(Vector2.zero);
    }

    private void OnDisable()
    {
        if (effectManager != null)
        {
            effectManager.SetEffectActive(effectItemName, false);
        }
        effectManager = null;
    }

    void OnDestroy()
    {    
        if (scrollRect != null)
        {
            scrollRect.onValueChanged.RemoveListener(UpdatePosition);
        }
        scrollRect = null;
        effectManager = null;
    }

    void UpdatePosition(Vector2 delta)
    {
        if (effectManager != null)
        {
            effectManager.SetEffectPosition(effectItemName, transform);
            effectManager.SetEffectActive(effectItemName, true);
        }
    }

    /// <summary>
    /// Checks the given transform first, then each parent in turn. It returns the first ScrollRect
    /// found, or null after passing the root.
    /// </summary>
    public ScrollRect FindScrollRect(Transform current)
    {
        var rect = null as ScrollRect;

        for (; current != null; current = current.parent)
        {
            rect = current.GetComponent<ScrollRect>();

            if (rect != null)
            {
                break;
            }
        }

        return rect;
    }
}
