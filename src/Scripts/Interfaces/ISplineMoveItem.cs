using FluffyUnderware.Curvy;

/// <summary>
/// An element that moves along a spline.
/// </summary>
public interface ISplineMoveItem
{
    CurvySpline Spline { get; set; }
}
