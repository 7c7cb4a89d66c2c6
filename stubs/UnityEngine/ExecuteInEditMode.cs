// Stand-in for the Unity engine's ExecuteInEditMode attribute (a script that runs in the editor too).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
