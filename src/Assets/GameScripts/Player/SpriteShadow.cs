/*
 * Each LateUpdate casts a ray down from half a unit above the parent and, on a hit, puts this
 * object just above the ground and scales it down with the parent's height. With no parent or no
 * hit, it returns to the local pose recorded in Awake.
 */
using UnityEngine;

/// <summary>
/// A blob shadow under its parent: kept on the ground below the parent, shrinking as the parent rises.
/// </summary>
public class SpriteShadow : MonoBehaviour
{
    public LayerMask groundLayer = ~0;
    public float maxHeight = 10f;
    public float groundOffset = 0.05f;
    public float minScale = 0.3f;

    private Vector3 baseScale;
    private Vector3 baseLocalPosition;

    void Awake()
    {
        baseScale = transform.localScale;
        baseLocalPosition = transform.localPosition;
    }

    void LateUpdate()
    {
        Transform parent = transform.parent;
        if (parent == null)
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(parent.position + Vector3.up * 0.5f, Vector3.down, out hit, maxHeight, groundLayer))
        {
            transform.position = hit.point + Vector3.up * groundOffset;
            // Example: a parent 5 above the hit with maxHeight 10 gives 0.5, so the scale is
            // baseScale × Lerp(1, 0.3, 0.5) = 0.65 × baseScale. The clamp keeps the scale at
            // minScale or above.
            float height = Mathf.Clamp01((parent.position.y - hit.point.y) / maxHeight);
            transform.localScale = baseScale * Mathf.Lerp(1f, minScale, height);
        }
        else
        {
            transform.localPosition = baseLocalPosition;
            transform.localScale = baseScale;
        }
    }
}
