using System;
using UnityEngine;

/// <summary>
/// Definition of Initial-Up of a CurvySpline.
/// </summary>
[Obsolete]
public enum CurvyInitialUpDefinition
{
    /// <summary>
    /// Each use of this Obsolete enum draws a build warning.
    /// </summary>
    ControlPoint,
    MinAxis,
}
