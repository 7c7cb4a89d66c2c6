using UnityEngine;

/// <summary>Inspector attribute: the int field holds a sorting layer's id, picked from the project's sorting layers.</summary>
public class SortingLayerAttribute : PropertyAttribute
{
}
