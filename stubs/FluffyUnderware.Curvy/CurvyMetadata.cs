// Stand-in for Curvy's control-point metadata: the metadata interfaces and the metadata component base class.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>Marks a component as metadata of the control point it sits on.</summary>
    public interface ICurvyMetadata
    {
    }

    /// <summary>Metadata whose value can be blended between two control points.</summary>
    public interface ICurvyInterpolatableMetadata : ICurvyMetadata
    {
        object Value { get; }

        object InterpolateObject(ICurvyMetadata b, float f);
    }

    /// <summary>Metadata whose value of type U can be blended between two control points.</summary>
    public interface ICurvyInterpolatableMetadata<U> : ICurvyInterpolatableMetadata
    {
        U Interpolate(ICurvyMetadata b, float f);
    }

    /// <summary>Base class of metadata components placed on control points (CurvySplineSegment objects).</summary>
    public class CurvyMetadataBase : MonoBehaviour, ICurvyMetadata
    {
    }
}
