using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hierarchical state machine. States are found by their hierarchical name ("Parent::Child") or by their
/// own name. A change exits the old states from the leaf up to the common ancestor, then enters the new ones
/// from below the common ancestor down to the new leaf; a change to a composite state enters its default child.
/// A change asked for while another one is running (from OnEnter/OnExit) runs right after it.
/// </summary>
public class HierarchicalStateMachine
{
    public const string Separator = "::";

    private readonly bool debug;
    private readonly GameObject gameObject;

    private readonly List<IState> states = new List<IState>();
    private readonly Dictionary<string, IState> statesByHierachicalName = new Dictionary<string, IState>();
    private readonly Dictionary<string, IState> statesByName = new Dictionary<string, IState>();

    // The active states, from the top state down to the current leaf.
    private List<IState> activePath = new List<IState>();

    private bool changing;
    private readonly Queue<KeyValuePair<string, bool>> pendingChanges = new Queue<KeyValuePair<string, bool>>();
    private int changeCount;
    private string previousStateName = string.Empty;

    public HierarchicalStateMachine(bool debug, GameObject gameObject)
    {
        this.debug = debug;
        this.gameObject = gameObject;
    }

    /// <summary>The active leaf state, or null before Init.</summary>
    public IState CurrentState
    {
        get { return activePath.Count == 0 ? null : activePath[activePath.Count - 1]; }
    }

    /// <summary>The hierarchical name of the active leaf state.</summary>
    public string CurrentStateName
    {
        get
        {
            var state = CurrentState;
            return state == null ? string.Empty : state.HierachicalName;
        }
    }

    /// <summary>The hierarchical name of the leaf state that was active before the last change.</summary>
    public string PreviousStateName
    {
        get { return previousStateName; }
    }

    public void Init(List<IState> states, string initialState)
    {
        this.states.Clear();
        statesByHierachicalName.Clear();
        statesByName.Clear();
        activePath = new List<IState>();
        previousStateName = string.Empty;

        // Breadth first, so that a top state wins a plain-name lookup over a nested one of the same name.
        var queue = new Queue<IState>();
        foreach (var state in states)
        {
            if (state == null)
            {
                continue;
            }
            state.Parent = null;
            this.states.Add(state);
            queue.Enqueue(state);
        }
        while (queue.Count > 0)
        {
            var state = queue.Dequeue();
            var hierachicalName = state.HierachicalName;
            if (statesByHierachicalName.ContainsKey(hierachicalName))
            {
                Debug.LogErrorFormat("{0}: state {1} is added twice", Owner, hierachicalName);
                continue;
            }
            statesByHierachicalName.Add(hierachicalName, state);
            if (!statesByName.ContainsKey(state.Name))
            {
                statesByName.Add(state.Name, state);
            }

            var composite = state as ICompositeState;
            if (composite != null)
            {
                composite.ActiveChild = null;
                foreach (var child in composite.Children)
                {
                    queue.Enqueue(child);
                }
            }
        }

        ChangeState(initialState, true);
    }

    public IState GetStateByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        IState state;
        if (statesByHierachicalName.TryGetValue(name, out state))
        {
            return state;
        }
        statesByName.TryGetValue(name, out state);
        return state;
    }

    /// <summary>True when one of the active states (the leaf or one of its parents) has one of the names.</summary>
    public bool In(params string[] names)
    {
        if (names == null)
        {
            return false;
        }
        foreach (var state in activePath)
        {
            foreach (var name in names)
            {
                if (state.Name == name || state.HierachicalName == name)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void ChangeState(string name)
    {
        ChangeState(name, false);
    }

    /// <summary>
    /// Changes to the named state. Without force, a change to the active leaf does nothing; with force,
    /// the named state is exited and entered again even if it is active.
    /// </summary>
    public void ChangeState(string name, bool force)
    {
        if (changing)
        {
            pendingChanges.Enqueue(new KeyValuePair<string, bool>(name, force));
            return;
        }

        DoChangeState(name, force);

        while (!changing && pendingChanges.Count > 0)
        {
            var pending = pendingChanges.Dequeue();
            DoChangeState(pending.Key, pending.Value);
        }
    }

    public void ForceChangeState(string name)
    {
        ChangeState(name, true);
    }

    /// <summary>Updates the active states, from the top state down to the leaf; stops if one of them changes the state.</summary>
    public void Update()
    {
        if (changing)
        {
            return;
        }
        var count = changeCount;
        var path = activePath;
        for (int i = 0; i < path.Count; i++)
        {
            path[i].Update();
            if (changeCount != count)
            {
                break;
            }
        }
    }

    private void DoChangeState(string name, bool force)
    {
        var target = GetStateByName(name);
        if (target == null)
        {
            Debug.LogErrorFormat("{0}: unknown state {1}, staying in {2}", Owner, name, CurrentStateName);
            return;
        }

        // The new path: the target's parents, the target, then default children down to a leaf.
        var newPath = new List<IState>();
        for (var state = target; state != null; state = state.Parent)
        {
            newPath.Insert(0, state);
        }
        var targetIndex = newPath.Count - 1;
        var composite = target as ICompositeState;
        while (composite != null && composite.DefaultState != null)
        {
            newPath.Add(composite.DefaultState);
            composite = composite.DefaultState as ICompositeState;
        }

        var oldPath = activePath;
        var common = 0;
        while (common < oldPath.Count && common < newPath.Count && oldPath[common] == newPath[common])
        {
            common++;
        }
        if (common == oldPath.Count && common == newPath.Count && !force)
        {
            return;
        }
        if (force && common > targetIndex)
        {
            common = targetIndex;
        }

        var oldName = CurrentStateName;
        if (debug)
        {
            Debug.LogFormat("{0}: ChangeState {1} => {2}", Owner, oldName, newPath[newPath.Count - 1].HierachicalName);
        }

        changing = true;
        try
        {
            for (int i = oldPath.Count - 1; i >= common; i--)
            {
                if (debug)
                {
                    Debug.LogFormat("{0}: exit {1}", Owner, oldPath[i].HierachicalName);
                }
                oldPath[i].OnExit();
                var exited = oldPath[i] as ICompositeState;
                if (exited != null)
                {
                    exited.ActiveChild = null;
                }
            }

            for (int i = 0; i < newPath.Count; i++)
            {
                var parent = newPath[i] as ICompositeState;
                if (parent != null)
                {
                    parent.ActiveChild = i + 1 < newPath.Count ? newPath[i + 1] : null;
                }
            }

            previousStateName = oldName;
            activePath = newPath;
            changeCount++;

            for (int i = common; i < newPath.Count; i++)
            {
                if (debug)
                {
                    Debug.LogFormat("{0}: enter {1}", Owner, newPath[i].HierachicalName);
                }
                newPath[i].OnEnter();
            }
        }
        finally
        {
            changing = false;
        }
    }

    private string Owner
    {
        get { return gameObject != null ? gameObject.name : "HierarchicalStateMachine"; }
    }
}
