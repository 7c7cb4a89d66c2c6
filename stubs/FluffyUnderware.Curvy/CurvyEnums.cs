// Stand-in for Curvy's enums (interpolation, clamping and connection heading).
namespace FluffyUnderware.Curvy
{
    /// <summary>How a spline interpolates between its control points. The stand-in draws straight segments for all of them.</summary>
    public enum CurvyInterpolation
    {
        Linear,
        CatmullRom,
        TCB,
        Bezier
    }

    /// <summary>What a move does when it reaches the end of an open spline.</summary>
    public enum CurvyClamping
    {
        /// <summary>Stop at the end.</summary>
        Clamp,
        /// <summary>Start over at the other end.</summary>
        Loop,
        /// <summary>Turn around.</summary>
        PingPong
    }

    /// <summary>The direction a move takes on the spline it follows into through a connection.</summary>
    public enum ConnectionHeadingEnum
    {
        Minus = -1,
        Sharp = 0,
        Plus = 1,
        Auto = 2
    }
}
