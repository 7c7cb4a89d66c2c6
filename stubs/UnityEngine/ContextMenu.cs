// Stand-in for the Unity engine's ContextMenu attribute (a command in the component's inspector menu).
using System;

namespace UnityEngine
{
    // Adds a command of the given name to the component's inspector menu.
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }
}
