// Stand-in for the Unity engine's DisallowMultipleComponent attribute (one such component an object).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
