/*
 * Tracks one section of spawned items: how many are still uncollected and the sum of their section
 * scores. Each collected item calls SpwanItemCountDecrease. When the count reaches zero, the point
 * awards the summed score, reports to its PerfectCollectGroup if it has one, and triggers the
 * perfect-collection rewards. OnEnable and ResetSectionParam clear the state so the point can be
 * spawned again.
 */
using FluffyUnderware.Curvy;
using UnityEngine;
using Gravity.IxvoVia;

public class CollectableItemSpwanPoint : MonoBehaviour
{
    public CollectableGPEType gpeType;

    public Transform groupNode;

    public CurvySpline spline;

    public bool isNeedHappyAnimation; //角色单次吃掉道具 是否播放开心的表情动作

    /// <summary>
    /// Raised by the spawner for each spawned item and lowered for each collection.
    /// </summary>
    internal int spwanItemCount;

    /// <summary>
    /// Set by a PerfectCollectGroup parent in its Start. It is null when the point is not grouped.
    /// </summary>
    internal PerfectCollectGroup groupOwner;

    internal bool triggered = false;

    private float sectionScore;

    public float SectionScore
    {
        get { return sectionScore; }
    }

    private void OnEnable()
    {
        triggered = false;
        ResetSectionParam();
    }

    public void ResetSectionParam()
    {
        sectionScore = 0;
        spwanItemCount = 0;
    }

    /// <summary>
    /// Ignores calls once the count is empty, so late or extra collections cannot push it negative
    /// or award twice. The rewards run only on the call that takes the count from 1 to 0.
    /// </summary>
    public void SpwanItemCountDecrease(int itemScore)
    {
        if (IsSpwanItemEmpty()) { return; }
        sectionScore += itemScore;
        spwanItemCount--;
        if (IsSpwanItemEmpty())
        {
            if (GameData.Instance != null)
            {
                GameData.Instance.Score += GameData.CalculateFloatScore(SectionScore);
            }

            if (isNeedHappyAnimation)
            {
                PlayerController.Instance.PlayerHappy();
            }

            if (groupOwner != null)
            {
                groupOwner.SpwanItemCountDecrease(SectionScore);
            }

            if (TaskViewModel.Instance)
            {
                TaskViewModel.Instance.AddData(1f, KPIType.PerfectCollection);
            }

            // Goes by the enum name, so any type whose name begins with "Coin" shortens the mecha
            // skill cooldown.
            if (gpeType.ToString().StartsWith("Coin"))
            {
                ApplyPerfectCollectSkillCoolDown();
            }

            float extraScore = GameData.Instance.dataSource.
                                        GetFloatParameter(ModifyDataType.SmallScoreCollectExtraScore);
            // Rounded only for the popup text. An extra of 2.6 adds 2.6 to the score and shows
            // "+3", while 0.4 rounds to 0 and is neither added nor shown.
            int extraValue = Mathf.RoundToInt(extraScore);

            if (extraValue != 0)
            {
                GameData.Instance.Score += extraScore;
                ScoreAddController.Instance.AddScoreItem(GameData.CalculateIntegerScore(SectionScore), string.Format("+{0}",extraValue));
            }
            else
            {
                ScoreAddController.Instance.AddScoreItem(GameData.CalculateIntegerScore(SectionScore));
            }

            PowerUpItemCreator.Instance.AddCharacterSkillConditionNumber(1, PowerUpItemCreator.ConditionType.PerfectCollection);
        }
    }

    public bool IsSpwanItemEmpty()
    {
        return spwanItemCount < 1 ? true : false;
    }

    /// <summary>
    /// Reads a cooldown value through CheckHasAbility's ref parameter and applies it to the
    /// player's mecha skill. If any piece is missing, it just returns.
    /// </summary>
    private void ApplyPerfectCollectSkillCoolDown()
    {
        float seconds = 0;
        GameDataSourceModel dataModel = GameData.Instance? GameData.Instance.dataSource:null;

        if (dataModel == null)
        {
            return;
        }
        if (!dataModel.CheckHasAbility(ModifyDataType.PerfectColloectSkillCoolDown,ref seconds))
        {
            return;
        }

        BaseCharacterSkill mechaSkill = PlayerController.Instance ? 
                                        PlayerController.Instance.skillManager.mechaSkill : null;
        if (mechaSkill == null)
        {
            return;
        }
        mechaSkill.ApplyCoolDownTime(seconds);
    }
}
