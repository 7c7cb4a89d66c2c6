// Stand-in for the Unity engine's PropertyAttribute (the base of the inspector field attributes).
using System;

namespace UnityEngine
{
    // The base of the attributes that change how a field shows in the inspector (the game's own derive from it).
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
