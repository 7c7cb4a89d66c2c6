/*
 * Each LateUpdate, in edit mode as well, places this object at the target's position plus offset
 * and can copy the target's rotation or keep the one captured at Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowPlayer : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    public bool ignoreOwnerRotation;
    public bool onlyFollowPosition;
    /// <summary>
    /// Rotation captured at Start, held while ignoreOwnerRotation is set.
    /// </summary>
    private Quaternion rotation;

    void Start()
    {
        rotation = transform.rotation;
    }

    void LateUpdate()
    {
        if (target == null)
            return;

        transform.position = target.transform.position + offset;

        if (onlyFollowPosition == true)
            return;

        if (ignoreOwnerRotation)
        {
            transform.rotation = rotation;
        }
        else
        {
            transform.rotation = target.rotation;
        }
    }
}
