/*
 * Relays Unity's OnTriggerExit on this GameObject to the SensorController's tag-filtered
 * TriggerExit event.
 */
using UnityEngine;

[RequireComponent (typeof (SensorController))]
public class SensorExitHandler : MonoBehaviour {

    private SensorController owner;

    private void Awake()
    {
        owner = GetComponent<SensorController>();
    }

    private void OnTriggerExit(Collider other)
    {
        owner.HandleTriggerExit(other);
    }

}
