/*
 * Holds an inspector-set environment description (type, start point and move line level,
 * defaulting to Normal and 0) together with a trigger type, and its trigger handler only filters
 * out colliders not tagged Player.
 */
using UnityEngine;

public class EnviromentSensor : MonoBehaviour
{
    [System.Serializable]
    public class EnviromentDescription
    {
        public EnviromentType type;
        public Transform startPoint;
        public int moveLineLevel;

        public EnviromentDescription()
        {
            type = EnviromentType.Normal;
            moveLineLevel = 0;
        }
    }
    public TriggerType triggerType;

    public EnviromentDescription description;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
    }
}
