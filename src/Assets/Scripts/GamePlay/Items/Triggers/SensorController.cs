/*
 * Filters physics trigger contacts by tag and rebroadcasts them as C# events. Separate Enter, Exit
 * and Stay handler components on the same GameObject receive Unity's trigger callbacks and pass
 * the collider to the matching Handle method here. Each Handle method returns at once when the
 * event has no subscribers, and otherwise forwards only colliders that pass Tag.CheckTag against
 * targetTags.
 */
using System;
using UnityEngine;

public class SensorController : MonoBehaviour {

    [Tag]
    public string[] targetTags;

    public bool showGizmos = false;
    public bool enableDebug = false;

    public event Action<Collider> TriggerEnter;
    public event Action<Collider> TriggerExit;
    public event Action<Collider> TriggerStay;

    private Rigidbody rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    public void HandleTriggerEnter(Collider other)
    {
        if (null == TriggerEnter) return;
        if (Tag.CheckTag(other, targetTags))
        {
            if (enableDebug)
            {
                Debug.Log("SensorController OnTriggerEnter " + other.name, other.gameObject);
            }
            TriggerEnter(other);
        }
    }

    public void HandleTriggerExit(Collider other)
    {
        if (null == TriggerExit) return;
        if (Tag.CheckTag(other, targetTags)) {
            if (enableDebug) {
                Debug.Log("SensorController OnTriggerExit " + other.name, other.gameObject);
            }
            TriggerExit(other);
        }
    }

    public void HandleTriggerStay(Collider other)
    {
        if (null == TriggerStay) return;
        if (Tag.CheckTag(other, targetTags))
        {
            if (enableDebug)
            {
                Debug.Log("SensorController OnTriggerStay " + other.name, other.gameObject);
            }

            TriggerStay(other);
        }
    }

    /// <summary>
    /// Turning on reactivates the whole GameObject and then wakes the Rigidbody cached in Awake.
    /// Turning off only deactivates the object, which stops the handler components from getting
    /// trigger callbacks.
    /// </summary>
    public void SetEnable(bool enable)
    {
        if (enable)
        {
            this.gameObject.SetActive(true);
            rigidbody.WakeUp();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void OnDrawGizmos()
    {
        if (!showGizmos) return;

        // Only a BoxCollider's outline is drawn; with any other collider shape nothing appears.
        var collider = GetComponent<BoxCollider>();
        if (collider != null)
        {
            Gizmos.color = Color.cyan;
            Gizmos.matrix = transform.localToWorldMatrix; //计算local坐标到世界坐标的矩阵
            Gizmos.DrawWireCube(collider.center, collider.size);
        }
    }

}
