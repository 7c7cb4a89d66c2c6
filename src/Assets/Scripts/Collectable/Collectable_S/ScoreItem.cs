/*
 * Score pickup. It adds its value to the game score, shows a popup for some types and plays the
 * coin sound. It then flies to the score icon through DoSplineMove, because IsCollectPop is true.
 */
using UnityEngine;
using Gravity.IxvoVia;

public class ScoreItem : CollectableItem
{
    [Header("Score Value")]
    public float value;

    private bool needFlyToTaskTarget = false;
    protected override void CollectionAction()
    {
        var gameData = GameData.Instance;
        var updateValue = value;

        if (gameData)
        {
            // Doubles first, then scales: value 10 with isDoubleScale becomes 20 before
            // CalculateFloatScore. The extra drumstick score is added after scaling, and only for
            // ScoreMedium3 and ScoreSmall3.
            updateValue = isDoubleScale ? 2 * value : value;
            updateValue = GameData.CalculateFloatScore(updateValue);

            if (gpeType == CollectableGPEType.ScoreMedium3 || gpeType == CollectableGPEType.ScoreSmall3)
            {
                updateValue += GameData.Instance.dataSource.
                                    GetFloatParameter(ModifyDataType.CollectDrumstickExtraScore);
            }

            gameData.Score += updateValue;
        }

        AddDataToTask();
        // Floored for display. Without GameData, the raw value is shown and nothing is added to
        // the score.
        PopScoreAddTip(Mathf.FloorToInt(updateValue));
        GameAudioManager gsm = GameAudioManager.GetInstance();
        if (gsm)
        {
            gsm.PlayMultipleAudio(AudioName.CollectCoin, this);
        }
        DoSplineMove();
    }

    /// <summary>
    /// Only medium and flying score types show a popup; other types show nothing.
    /// </summary>
    private void PopScoreAddTip(int scoreValue)
    {
        if(ScoreAddController.Instance == null) { return; }
        switch (gpeType)
        {
            case CollectableGPEType.ScoreMedium1:
            case CollectableGPEType.ScoreMedium2:
            case CollectableGPEType.ScoreMedium3:
            case CollectableGPEType.ScoreMedium4:
            case CollectableGPEType.ScoreFly:
                ScoreAddController.Instance.AddScoreItem(scoreValue);
                break;
            default:break;
        }
    }

    public override void CollectedByEnemy(NavagationEnemy enemy)
    {
        // Gives the enemy the raw value, without doubling or scaling.
        enemy.CollectItem(false, value, gpeType);
    }

    private void AddDataToTask()
    {
        TaskViewModel taskModel = TaskViewModel.Instance;
        if (!taskModel)
        {
            return;
        }
    }

    /// <summary>
    /// Flies to the score icon unless needFlyToTaskTarget is set. With no GUI instance it falls
    /// back to the zero vector.
    /// </summary>
    protected override Vector3 TargetPosition
    {
        get
        {
            if (needFlyToTaskTarget)
            {
                return GameGUIInstance.Instance != null ? GameGUIInstance.Instance.taskTarget.position : base.TargetPosition;
            }
            return GameGUIInstance.Instance != null ? GameGUIInstance.Instance.scoreTarget.position : base.TargetPosition;
        }
    }

    protected override bool IsCollectPop
    {
        get
        {
            return true;
        }
    }

}
