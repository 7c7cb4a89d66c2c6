/*
 * Component holding an array of baked spline data and a size value defaulting to 0.2.
 */
using UnityEngine;

public class SplineBakeDataContainer : MonoBehaviour
{
    public SplineBumper.SplineBakeData[] data;
    public float size = 0.2f;
}
