namespace DevTools
{
    /// <summary>The DevTools name of the game's logger (ServerMessages and others import DevTools): the same members as Gravity.ILogger.</summary>
    public interface ILogger : Gravity.ILogger
    {
    }
}
