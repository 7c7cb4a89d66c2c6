/// <summary>
/// What an EnviromentSensor trigger does.
/// </summary>
public enum TriggerType
{
    None = 0,
}
