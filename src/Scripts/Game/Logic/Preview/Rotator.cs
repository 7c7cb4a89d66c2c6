/*
 * Spins the object every frame by rotateSpeed degrees per second on each local axis.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{

    public Vector3 rotateSpeed;

    private void Update()
    {
        transform.localRotation *= Quaternion.Euler( rotateSpeed * Time.deltaTime );
    }
}
