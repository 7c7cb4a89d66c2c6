// Stand-in for the Unity engine's RequireComponent attribute (components that must stand beside the marked one).
using System;

namespace UnityEngine
{
    // The components that must stand on the same object as the marked one.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
