using System.Collections.Generic;

/// <summary>
/// An item that lists its skills (the item detail views).
/// </summary>
public interface IShowItem
{
    IList<ISkillModel> GetSkillItemList();
}
