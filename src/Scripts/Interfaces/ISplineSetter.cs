using FluffyUnderware.Curvy;

/// <summary>
/// Something that is given the spline it works on.
/// </summary>
public interface ISplineSetter
{
    CurvySpline Spline { set; }
}
