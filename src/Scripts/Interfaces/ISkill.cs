/// <summary>
/// A skill with a cool-down.
/// </summary>
public interface ISkill
{
    string SkillName { get; set; }

    float CurrentTimer { get; set; }

    float CoolDownTime { get; set; }

    bool SkillCanTake { get; }

    bool IsLocked { get; set; }

    float NormalizedCount { get; }

    bool TakeSkill();

    void OnUpdate();
}
