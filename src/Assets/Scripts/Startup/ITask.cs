/// <summary>A startup step that StartupController starts and then watches until it is done.</summary>
public interface ITask
{
    bool IsDone { get; }

    /// <summary>How far the task is, from 0 to 1.</summary>
    float Progress { get; }

    void StartTask();
}
