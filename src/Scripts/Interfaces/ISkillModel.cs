/// <summary>
/// A skill as the skill-unlock box shows it.
/// </summary>
public interface ISkillModel
{
    string SkillDescName { get; }

    string SkillDescInfo { get; }

    string SkillIconName { get; }
}
