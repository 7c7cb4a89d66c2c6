using UnityEngine;

/// <summary>Inspector attribute: the Quaternion field is edited as Euler angles.</summary>
public class RotationAttribute : PropertyAttribute
{
}
