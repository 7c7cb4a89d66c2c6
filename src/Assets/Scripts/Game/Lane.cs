/*
 * Holds references to two Curvy splines, a left and a right one, set in the Inspector.
 */
using UnityEngine;
using System;
using FluffyUnderware.Curvy;

public class Lane : MonoBehaviour
{
    public CurvySpline leftSpline;
    public CurvySpline rightSpline;
}
