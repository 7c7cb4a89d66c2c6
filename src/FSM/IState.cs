// A state of the hierarchical state machine (HierarchicalStateMachine).
public interface IState
{
    /// <summary>The state's own name: its class name.</summary>
    string Name { get; }

    /// <summary>The names from the top state down to this one, joined by "::" (e.g. "SpringRunState::SpringJumpState").</summary>
    string HierachicalName { get; }

    /// <summary>The composite state that holds this state, or null for a top state.</summary>
    IState Parent { get; set; }

    void OnEnter();
    void OnExit();
    void Update();
}
