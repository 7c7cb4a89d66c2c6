/*
 * Relays Unity's OnTriggerStay, raised every physics step while contact lasts, to the
 * SensorController.
 */
using UnityEngine;

[RequireComponent(typeof(SensorController))]
public class SensorStayHandler : MonoBehaviour {

    SensorController owner;

    private void Awake()
    {
        owner = GetComponent<SensorController>();
    }

    private void OnTriggerStay(Collider other)
    {
        owner.HandleTriggerStay(other);
    }
}
