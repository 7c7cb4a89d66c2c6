/*
 * Extends IObjective with a per-level completion flag and an OnCurrentComplete hook.
 */
namespace Gravity.IxvoVia
{
    public interface ILevelObjective : IObjective
    {
        void OnCurrentComplete();
        bool CurrentLevelCompleted { get; }
    }
}
