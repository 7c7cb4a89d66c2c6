/*
 * Serializable per-enemy setup: the spline to follow, a runtime start position, escape speed, and
 * shield hit points with a scale.
 */
using System;
using FluffyUnderware.Curvy;
using UnityEngine;

[Serializable]
public class InitConfig 
{
    
    public CurvySpline curvySpline;
    internal Vector3 position;
    [Header("Escape Enemy")]
    public float moveSpeed = 2.0f;

    [Header("Rush Enemy Shield")]
    public float shiledHp = 1.0f;
    internal float shieldHpScale = 1.0f;

}
