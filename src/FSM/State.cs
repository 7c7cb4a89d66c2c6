using UnityEngine;

/// <summary>
/// A state of an owner of type T, run by a HierarchicalStateMachine. Its name is its class name.
/// </summary>
public class State<T> : IState
{
    protected T owner;
    protected HierarchicalStateMachine hsm;

    private IState parent;

    public State(T owner, HierarchicalStateMachine hsm)
    {
        this.owner = owner;
        this.hsm = hsm;
    }

    public virtual string Name
    {
        get { return GetType().Name; }
    }

    public string HierachicalName
    {
        get { return parent == null ? Name : parent.HierachicalName + HierarchicalStateMachine.Separator + Name; }
    }

    public IState Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void Update()
    {
    }

    public override string ToString()
    {
        return HierachicalName;
    }
}
