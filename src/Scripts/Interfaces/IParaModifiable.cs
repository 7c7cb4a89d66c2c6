/// <summary>
/// An effect or skill whose duration and value the item and pet skills can change.
/// </summary>
public interface IParaModifiable
{
    void ModifyDuration(float newDuration);

    void ModifyValue(float newValue);
}
