/*
 * Destroys its own GameObject when a Kill message, like the one KillZone sends, reaches it.
 */
using UnityEngine;

public class KillEventHandler : MonoBehaviour
{
    void Kill()
    {
        Destroy(gameObject);
    }
}
