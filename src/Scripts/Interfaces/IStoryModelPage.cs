using UnityEngine.Events;

/// <summary>
/// A story-map page that scrolls and says when it is done.
/// </summary>
public interface IStoryModelPage
{
    UnityEvent RollDoneEvent { get; }

    void ScrollPage();
}
