/*
 * Forwards a collider's trigger enter, exit and stay messages as C# events, filtered by an exact
 * match against targetTags. Each message is dropped before the tag check when no handler is
 * subscribed. SetEnable turns the whole object on or off, and when turning it on also wakes the
 * Rigidbody cached in Awake.
 */
using UnityEngine;

public class CollisionBox : MonoBehaviour
{
    public event System.Action<Collider> TriggerEnter;

    public event System.Action<Collider> TriggerExit;

    public event System.Action<Collider> TriggerStay;

    public string[] targetTags;

    public bool enableDebug;

    private new Rigidbody rigidbody;

    void Awake()
    {
        // Cached once for SetEnable.
        rigidbody = GetComponent<Rigidbody>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (TriggerEnter == null) { return; }
        if (CheckTag(other.tag))
        {
            if (enableDebug)
            {
                Debug.Log("CollisionBox OnTriggerEnter " + other.name, other.gameObject);
            }
            TriggerEnter(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (TriggerExit == null) { return; }
        if (CheckTag(other.tag))
        {
            if (enableDebug)
            {
                Debug.Log("CollisionBox OnTriggerExit " + other.name, other.gameObject);
            }
            TriggerExit(other);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (TriggerStay == null) { return; }
        if (CheckTag(other.tag))
        {
            if (enableDebug)
            {
                Debug.Log("CollisionBox OnTriggerStay " + other.name, other.gameObject);
            }
            TriggerStay(other);
        }
    }

    /// <summary>
    /// Plain string equality over targetTags. An empty array matches nothing.
    /// </summary>
    private bool CheckTag(string otherTag)
    {
        foreach (var tag in targetTags)
        {
            if (tag == otherTag)
            {
                return true;
            }
        }
        return false;
    }

    public void SetEnable(bool enable)
    {
        if (enable)
        {
            gameObject.SetActive(true);
            rigidbody.WakeUp();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
