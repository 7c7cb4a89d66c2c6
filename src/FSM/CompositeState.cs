using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A state that holds child states. Entering it enters its default child; the machine exits and enters the
/// children itself (leaf first on exit, parent first on enter) and updates every state on the active path,
/// so OnEnter/OnExit/Update here have nothing to forward and overriders may call them or not.
/// </summary>
public class CompositeState<T> : State<T>, ICompositeState
{
    private readonly List<IState> children = new List<IState>();
    private IState defaultState;

    public CompositeState(T owner, HierarchicalStateMachine hsm) : base(owner, hsm)
    {
    }

    public IList<IState> Children
    {
        get { return children; }
    }

    public IState DefaultState
    {
        get { return defaultState; }
    }

    /// <summary>The child that is active while this state is active, or null.</summary>
    public IState ActiveChild { get; set; }

    public void Init(List<IState> states, string initialState)
    {
        children.Clear();
        defaultState = null;
        foreach (var state in states)
        {
            if (state == null)
            {
                continue;
            }
            state.Parent = this;
            children.Add(state);
            if (state.Name == initialState)
            {
                defaultState = state;
            }
        }

        if (defaultState == null)
        {
            Debug.LogErrorFormat("{0}: unknown default state {1}", Name, initialState);
            if (children.Count > 0)
            {
                defaultState = children[0];
            }
        }
    }
}

/// <summary>What the machine needs of a composite state, whatever its owner type.</summary>
public interface ICompositeState : IState
{
    IList<IState> Children { get; }
    IState DefaultState { get; }
    IState ActiveChild { get; set; }
}
