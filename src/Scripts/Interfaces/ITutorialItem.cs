using Gravity.IxvoVia;

/// <summary>
/// A widget that the tutorial guide drives: its stage and step, and the content it shows.
/// </summary>
public interface ITutorialItem
{
    GuideStageType Stage { get; }

    GuideStepType Step { get; }

    bool IsConditionTutorial { get; }

    ConditionTutorialStage ConditionStage { get; }

    ContentPosition ContentPosition { get; }

    bool EnableTutorial { get; set; }

    bool EnableHightLight { get; set; }

    bool DisableView { get; }

    string Content { get; set; }

    int CurrentValue { get; set; }

    int ExtraConditionValue { set; }

    KPICompleteFunction CompleteFunction { set; }

    bool IsSameExtraCondition(int value);
}
