/*
 * Read-write mission id, current progress value and MissionState for mission messages.
 */
namespace Gravity.IxvoVia
{
    public interface IMissionMessage
    {
        int MissionID { get; set; }
        int CurrentValue { get; set; }
        MissionState State { get; set; }
    }
}
