using System;
using UnityEngine;

/// <summary>Inspector attribute: the string field holds the name of a member of the given enum, picked from its names.</summary>
public class EnumStringAttribute : PropertyAttribute
{
    public readonly Type enumType;

    public EnumStringAttribute(Type enumType)
    {
        this.enumType = enumType;
    }
}
