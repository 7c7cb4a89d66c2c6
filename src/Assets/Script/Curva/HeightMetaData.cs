using UnityEngine;

using FluffyUnderware.Curvy;

/// <summary>
/// Height value per control point that Curvy can blend between neighbouring points.
/// </summary>
public class HeightMetaData : CurvyMetadataBase,
    ICurvyInterpolatableMetadata,
    ICurvyInterpolatableMetadata<float>
{
    // -------------------------------------------------------------------------
    /// <summary>
    /// HeightMetaData
    /// </summary>
    [SerializeField]
    private float m_Height;

    // -------------------------------------------------------------------------
    /// <summary>
    /// HeightMetaData
    /// </summary>
    public object Value
    {
        get { return m_Height; }
    }

    /// <summary>
    /// ICurvyInterpolatableMetadata (T)
    /// </summary>
    public float FloatValue
    {
        get
        {
            return m_Height;
        }

        set
        {
            m_Height = value;
        }
    }

    // -------------------------------------------------------------------------
    /// <summary>
    /// Linear interpolation between this height and the height of b.
    /// </summary>
    /// <param name="b"></param>
    /// <param name="f"></param>
    /// <returns></returns>
    public object InterpolateObject(ICurvyMetadata b, float f)
    {
        HeightMetaData vlerpable = b as HeightMetaData;

        // If b is not a HeightMetaData, this height is returned unchanged. Mathf.Lerp clamps f to
        // 0..1, so heights 2 and 6 at f = 0.25 give 3.
        return vlerpable != null ? Mathf.Lerp(FloatValue, vlerpable.FloatValue, f) : Value;
    }

    /// <summary>
    /// ICurvyInterpolatableMetadata
    /// </summary>
    /// <param name="b"></param>
    /// <param name="f"></param>
    /// <returns></returns>
    public float Interpolate(ICurvyMetadata b, float f)
    {
        // The cast always holds because InterpolateObject returns a boxed float on both branches.
        return (float)InterpolateObject(b, f);
    }
}
