/*
 * Wraps the binding manager's source registration so a null source or a missing manager is
 * ignored, and a name already in use keeps its first source.
 */
using UnityEngine;
using Gravity.DataBinding;

public class BindUtility
{
    public static void AddSource(object source, string name)
    {
        if(source == null)
        {
            return;
        }

        BindingManager mgr = BindingManager.Instance;
        
        if(mgr != null)
        {
            // Same name source can be added only once.
            if(mgr.GetSource(name) != null)
            {
                return;
            }

            mgr.AddSource(source, name);
        }
    }

    /// <summary>
    /// Removal goes by object reference, not by name.
    /// </summary>
    public static void RemoveSource(object source)
    {
        if(source == null)
        {
            return;
        }

        BindingManager mgr = BindingManager.Instance;

        if(mgr != null)
        {
            mgr.RemoveSource(source);
        }
    }
}
