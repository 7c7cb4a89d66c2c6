/*
 * Feeds data-context values into the UIPointProgress on the same object. Each non-empty source
 * path becomes a binding to MaxValue, CurrentValue or NextValue, which is registered in Start with
 * the nearest data context and removed in OnDestroy.
 */
using UnityEngine;
using Gravity.DataBinding;
using System.Collections.Generic;

public class UIPointProgressBinder : MonoBehaviour {

    public string maxValueSourcePath;
    public string currentValueSourcePath;
    public string nextValueSourcePath;

    private List<IBinding> bindingList;
    private IDataContext dataContext;

    void Start()
    {
        CreateBinding();

        dataContext = BindingUtility.FindDataContext(transform);

        // Without a data context the bindings are built but never registered, and the error is
        // logged.
        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext");
            return;
        }

        dataContext.AddBinding(bindingList);
    }

    void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(bindingList);
        }
    }

    /// <summary>
    /// An empty path leaves that value unbound, so any subset of the three can be used.
    /// </summary>
    void CreateBinding()
    {
        UIPointProgress progress = GetComponent<UIPointProgress>();
        bindingList = new List<IBinding>();

        if (!string.IsNullOrEmpty(maxValueSourcePath))
        {
            Binding maxValueBinding = new Binding(maxValueSourcePath, progress, "MaxValue");
            bindingList.Add(maxValueBinding);
        }
        if (!string.IsNullOrEmpty(currentValueSourcePath))
        {
            Binding currentValueBinding = new Binding(currentValueSourcePath, progress, "CurrentValue");
            bindingList.Add(currentValueBinding);
        }
        if (!string.IsNullOrEmpty(nextValueSourcePath))
        {
            Binding nextValueBinding = new Binding(nextValueSourcePath, progress, "NextValue");
            bindingList.Add(nextValueBinding);
        }
    }
}
