/*
 * Sends an OnTargetInsight message to owner the first time a Player-tagged collider enters this
 * trigger. After that, triggered blocks further messages until something resets it.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class AttackSensor : MonoBehaviour {

    public GameObject owner;

    public bool triggered;

    public bool enableDebug;

    private void OnTriggerEnter(Collider target) {
        if (!triggered && target.CompareTag("Player")) {
            if (enableDebug) {
                Debug.Log("Target in sight");
            }

            owner.SendMessage("OnTargetInsight", target.gameObject);
            triggered = true;
        }
    }

}
