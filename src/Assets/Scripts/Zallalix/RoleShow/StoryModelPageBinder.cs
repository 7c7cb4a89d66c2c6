/*
 * Connects data-context values to the IStoryModelPage component on the same object. CreateBinding
 * builds one binding per non-empty source path, pointing child count, page, node and background
 * name at the page, and a command and a bool event at this binder. When the page raises
 * RollDoneEvent, the bound command runs if it can execute, and a true value from the bound event
 * calls the page's ScrollPage. OnDestroy removes the bindings and the listeners it added.
 */
using UnityEngine;
using Gravity.DataBinding;
using System.Collections.Generic;

public class StoryModelPageBinder: MonoBehaviour
{
    private IStoryModelPage target;
    private IDataContext dataContext;
    private List<IBinding> bindings;
    private ICommand command;
    private BoolUnityEvent rollPageEvent; 

    public string childCountSourcePath;
    public string pageSourcePath;
	public string nodeSourcePath;
	public string pageBgNameSourcePath;
    public string rollDoneSourcePath;
    public string ScrollPageSourcePath;
	
	void Start()
	{
		CreateBinding();
		
		dataContext = BindingUtility.FindDataContext(transform);
		
		if(dataContext == null)
		{
			Debug.LogError("Failed to find DataContext");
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
        if(target != null && target.RollDoneEvent != null)
        {
            target.RollDoneEvent.RemoveListener(onRollDone);
        }
        if (rollPageEvent != null)
        {
            rollPageEvent.RemoveListener(RollBackListener);
            rollPageEvent = null;
        }
        target = null;
    }

    void CreateBinding()
    {
        // The page must be on this same GameObject; its roll-done listener is attached before any
        // binding exists.
        target = GetComponent<IStoryModelPage>();
        bindings = new List<IBinding>();
        if (target.RollDoneEvent != null)
        {
            target.RollDoneEvent.AddListener(onRollDone);
        }

        if (!string.IsNullOrEmpty(childCountSourcePath))
        {
            bindings.Add(new Binding(childCountSourcePath, target, "ContentChildCount"));
        }
		if(!string.IsNullOrEmpty(pageSourcePath))
		{
			bindings.Add(new Binding(pageSourcePath, target, "CurrentPage"));
		}
		if(!string.IsNullOrEmpty(nodeSourcePath))
		{
			bindings.Add(new Binding(nodeSourcePath, target, "CurrentNode"));
		}
		if(!string.IsNullOrEmpty(pageBgNameSourcePath))
		{
			bindings.Add(new Binding(pageBgNameSourcePath, target, "BgPrefabName"));
		}
        // These two bindings target properties of this binder by name, so the setters below
        // receive their values.
        if(!string.IsNullOrEmpty(rollDoneSourcePath))
        {
            bindings.Add(new Binding(rollDoneSourcePath, this, "Command"));
        }
        if (!string.IsNullOrEmpty(ScrollPageSourcePath))
        {
            bindings.Add(new Binding(ScrollPageSourcePath, this, "RollPageEvent"));
        }
    }

    public ICommand Command
    {
        set 
        {
            command = value;
        }
    }

    public BoolUnityEvent RollPageEvent
    {
        set 
        {
            // Swapping events moves the listener, so a replaced event no longer scrolls the page.
            if (rollPageEvent != null)
            {
                rollPageEvent.RemoveListener(RollBackListener);
            }
            if (value != null)
            {
                value.AddListener(RollBackListener);
            }
            rollPageEvent = value;
        }
    }

    void onRollDone()
    {
        // With no command bound yet, a finished roll does nothing.
        if (command != null && command.CanExecute())
        {
            command.Execute();
        }
    }

    void RollBackListener(bool value)
    {
        // False values are ignored.
        if(value)
        {
            target.ScrollPage();
        }
    }
}
