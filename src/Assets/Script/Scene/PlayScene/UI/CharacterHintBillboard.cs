/*
 * Turns this object every frame to face the main camera, and skips frames that have none.
 */
using UnityEngine;

public class CharacterHintBillboard : MonoBehaviour
{
    void Update()
    {
        if (Camera.main == null)
            return;

        transform.LookAt(Camera.main.transform);
    }
}
