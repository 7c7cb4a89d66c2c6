/*
 * Relays Unity's OnTriggerEnter on this GameObject to the SensorController's tag-filtered
 * TriggerEnter event.
 */
using UnityEngine;

[RequireComponent(typeof(SensorController))]
public class SensorEnterHandler : MonoBehaviour {

    private SensorController owner;

    private void Awake()
    {
        owner = GetComponent<SensorController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        owner.HandleTriggerEnter(other);
    }

}
