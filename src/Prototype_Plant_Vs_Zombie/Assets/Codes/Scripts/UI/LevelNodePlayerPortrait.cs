/*
 * Keeps a followed object parented to this level node and snapped to its world position, both on
 * enable and on every value change of the nearest enclosing ScrollRect. Disabling the node hides
 * the followed object, and re-enabling shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LevelNodePlayerPortrait : MonoBehaviour
{
    public Transform followTransform;
    public float offsetPosY;

    private ScrollRect rootScrollRect;
    private float posY;
    private bool isActive;

    private void OnEnable()
    {
        if(followTransform != null)
        {
            isActive = true;
            // Parenting before the position copy makes the follower move with the node from then
            // on.
            followTransform.SetParent(transform);
            followTransform.transform.position = transform.position;
            followTransform.gameObject.SetActive(isActive);
        }
        
    }

    // Use this for initialization
    void Start()
    {
        rootScrollRect = FindScrollRect(transform);
        // InitPosition uses followTransform without a null check, so a follower must be assigned
        // before Start.
        InitPosition();
        if(rootScrollRect != null)
        {
            rootScrollRect.onValueChanged.AddListener(UpdatePosition);
        }
    }

    private void OnDisable()
    {
        if (followTransform != null)
        {
            isActive = false;
            followTransform.gameObject.SetActive(isActive);
        }
        
    }

    void OnDestroy()
    {
        if(rootScrollRect != null)
        {
            rootScrollRect.onValueChanged.RemoveListener(UpdatePosition);
        }
        rootScrollRect = null;
    }

    void InitPosition()
    {
        if(transform != null)
        {
            posY = transform.position.y;
            followTransform.transform.SetParent(transform);
            followTransform.transform.position = transform.position;
        }
        else
        {
            followTransform.transform.SetParent(transform);
        }
    }

    /// <summary>
    /// Every scroll step re-parents and re-snaps the follower to the node.
    /// </summary>
    void UpdatePosition(Vector2 delta)
    {
        InitPosition();
    }

    /// <summary>
    /// Same upward walk as in LevelNodePlayFx: the first ScrollRect on this transform or an
    /// ancestor, or null.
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
