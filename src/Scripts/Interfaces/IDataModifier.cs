/// <summary>
/// Something that changes the run's data (character, pet, mecha, effects).
/// </summary>
public interface IDataModifier
{
    void Modify(GameDataSourceModel sourceModel);
}
