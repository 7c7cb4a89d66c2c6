/// <summary>
/// One step of the startup (StartupController runs them in order).
/// </summary>
public interface ITask
{
    float Progress { get; }

    bool IsDone { get; }

    void StartTask();
}
