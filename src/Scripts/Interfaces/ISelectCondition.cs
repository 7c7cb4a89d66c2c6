/// <summary>
/// Says whether a bag item may be picked (the pet food chooser).
/// </summary>
public interface ISelectCondition
{
    bool CheckCanSelect();

    bool CheckIsOwn();
}
