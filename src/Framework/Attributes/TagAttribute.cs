using UnityEngine;

/// <summary>Inspector attribute: the string (or string[]) field holds tag names, picked from the project's tags.</summary>
public class TagAttribute : PropertyAttribute
{
}
