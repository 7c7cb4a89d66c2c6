using UnityEngine;

public static class UITools
{
    /// <summary>The first descendant of parent (depth first, inactive ones included) with the name, or null.</summary>
    public static Transform RecursiveSearch(Transform parent, string name)
    {
        if (parent == null)
        {
            return null;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            var found = RecursiveSearch(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
