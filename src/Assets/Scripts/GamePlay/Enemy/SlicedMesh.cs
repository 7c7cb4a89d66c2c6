using UnityEngine;

/// <summary>
/// The fill of an enemy's world-space health bar: FillAmount (0..1) stretches the bar along its x axis from
/// its pivot at the bar's left end.
/// </summary>
public class SlicedMesh : MonoBehaviour
{
    /// <summary>The stretched part; this object when none is set.</summary>
    public Transform fillTransform;

    [SerializeField]
    private float fillAmount = 1f;

    private Vector3 fullScale;

    private bool hasFullScale;

    public float FillAmount
    {
        get { return fillAmount; }
        set
        {
            fillAmount = Mathf.Clamp01(value);
            Apply();
        }
    }

    private void Awake()
    {
        Apply();
    }

    private void Apply()
    {
        var target = fillTransform != null ? fillTransform : transform;
        if (!hasFullScale)
        {
            fullScale = target.localScale;
            hasFullScale = true;
        }

        target.localScale = new Vector3(fullScale.x * fillAmount, fullScale.y, fullScale.z);
    }
}
