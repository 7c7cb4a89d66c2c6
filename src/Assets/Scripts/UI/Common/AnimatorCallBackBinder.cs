/*
 * Links an AnimationEventCallback's start, process and end hooks to commands supplied by data
 * binding. Start points the callback's hooks at this object's handlers, binds each non-empty
 * source path to the matching write-only command property, and registers the bindings with the
 * nearest data context. OnDestroy unregisters them. Each handler runs its command only when one is
 * bound and CanExecute allows it.
 */
using System.Collections.Generic;
using Gravity.DataBinding;
using UnityEngine;

public class AnimatorCallBackBinder : MonoBehaviour
{
    /// <summary>
    /// An empty path creates no binding, so that animation event does nothing.
    /// </summary>
    public string startEventSourcePath;
    public string processEventSourcePath;
    public string endEventSourcePath;

    /// <summary>
    /// If left unassigned, CreateBinding uses the AnimationEventCallback on the same GameObject.
    /// </summary>
    [SerializeField] private AnimationEventCallback animatorCallBack;

    #region Binding

    private IDataContext dataContext;
    /// <summary>
    /// All bindings are kept in one list so that a single call adds them to the context and a
    /// single call removes them.
    /// </summary>
    private List<IBinding> bindings;

    private ICommand startEventCommand;
    private ICommand processEventCommand;
    private ICommand endEventCommand;

    #endregion

    /// <summary>
    /// Write-only and set through the binding by the name "StartEventCommand"; the string and the
    /// property name must match.
    /// </summary>
    public ICommand StartEventCommand
    {
        set { startEventCommand = value; }
    }

    public ICommand ProcessEventCommand
    {
        set { processEventCommand = value; }
    }

    public ICommand EndEventCommand
    {
        set { endEventCommand = value; }
    }

    void Start()
    {
        // Runs before the context lookup, so the hooks are attached even when no context is found;
        // the commands then stay null.
        CreateBinding();

        dataContext = BindingUtility.FindDataContext(transform);

        if (dataContext == null)
        {
            Debug.LogError("Failed to find data context");
            return;
        }

        dataContext.AddBinding(bindings);
    }

    void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(bindings);
        }
    }

    private void CreateBinding()
    {
        if (animatorCallBack == null)
        {
            animatorCallBack = GetComponent<AnimationEventCallback>();
        }

        bindings = new List<IBinding>();

        // Replaces whatever was assigned to these callback fields before.
        animatorCallBack.startEvent = StartEventAction;
        animatorCallBack.processEvent = ProcessEventAction;
        animatorCallBack.endEvent = EndEventAction;

        if (!string.IsNullOrEmpty(startEventSourcePath))
        {
            bindings.Add(new Binding(startEventSourcePath, this, "StartEventCommand"));
        }

        if (!string.IsNullOrEmpty(processEventSourcePath))
        {
            bindings.Add(new Binding(processEventSourcePath, this, "ProcessEventCommand"));
        }

        if (!string.IsNullOrEmpty(endEventSourcePath))
        {
            bindings.Add(new Binding(endEventSourcePath, this, "EndEventCommand"));
        }
    }

    private void StartEventAction()
    {
        if (startEventCommand != null && startEventCommand.CanExecute())
        {
            startEventCommand.Execute();
        }
    }

    private void ProcessEventAction()
    {
        if (processEventCommand != null && processEventCommand.CanExecute())
        {
            processEventCommand.Execute();
        }
    }

    private void EndEventAction()
    {
        if (endEventCommand != null && endEventCommand.CanExecute())
        {
            endEventCommand.Execute();
        }
    }
}
