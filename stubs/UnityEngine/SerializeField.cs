// Stand-in for the Unity engine's SerializeField (a private field stored with the object).
using System;

namespace UnityEngine
{
    // Marks a private field that the engine stores with the object and copies on Instantiate.
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }
}
