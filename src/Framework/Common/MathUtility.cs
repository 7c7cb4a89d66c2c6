using System;

public static class MathUtility
{
    public const float DefaultEpsilon = 0.00001f;

    /// <summary>True when a and b differ by no more than epsilon; also `value.Approximately(b, epsilon)`.</summary>
    public static bool Approximately(this float a, float b, float epsilon = DefaultEpsilon)
    {
        return Math.Abs(a - b) <= epsilon;
    }
}
