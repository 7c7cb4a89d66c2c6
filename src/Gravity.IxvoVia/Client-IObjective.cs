/*
 * Objective fed KPIType events with int values through ReceiveEvent, exposing Completed,
 * OnComplete and an object Tag.
 */
namespace Gravity.IxvoVia
{
    public interface IObjective
    {
        object Tag { get; }
        bool Completed { get; }
        void ReceiveEvent(KPIType type, int value);
        void OnComplete();
    }
}
