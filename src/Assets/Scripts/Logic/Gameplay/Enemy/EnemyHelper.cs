/*
 * Static helpers shared by enemies. EnemyUpdateTransform steps a LaneLocomotion and moves the
 * CharacterController by the horizontal gap to the new world position. It replaces vertical
 * movement with gravity, then copies the locomotion's local rotation. EnemyStatistic applies a
 * kill's rewards: score, exp, extra coin and a mecha skill cooldown change through GameData, fever
 * energy, and one unit per task KPI.
 */
using System;
using DevTools;
using Gravity.IxvoVia;
using UnityEngine;
using Object = UnityEngine.Object;

public sealed class EnemyHelper
{
    public static void EnemyUpdateTransform(LaneLocomotion locomotion, bool disableLocomotion,
        CharacterController characterController, float gravitySpeed)
    {
        // When disabled, neither position nor rotation is touched.
        if (disableLocomotion)
        {
            return;
        }

        Transform transform = characterController.transform;

        // With the controller disabled, locomotion is not stepped but rotation is still copied.
        if (characterController.enabled)
        {
            Vector3 lastPosition = transform.position;
            locomotion.UpdateLocomotion();
            Vector3 current = locomotion.WorldPosition;
            Vector3 delta = current - lastPosition;
            // For example, gravitySpeed -10 at 60 fps gives a y step of about -0.17, whatever the
            // spline's height is.
            delta.y = gravitySpeed * Time.deltaTime;
            characterController.Move(delta);
        }

        transform.localRotation = locomotion.LocalRotation;
    }

    public static void EnemyStatistic(IEnemy enemy, KPIType[] tasks)
    {
        GameData gameData = GameData.Instance;

        if (gameData)
        {
            float score = enemy.Score;
            gameData.Score += GameData.CalculateFloatScore(score);
            gameData.Exp += enemy.Exp;
            float coin = gameData.dataSource.GetFloatParameter(ModifyDataType.KillEnemyExtraCoin);
            gameData.GoldNumber += coin;

            if (ScoreAddController.Instance)
            {
                // The coin is truncated for display.
                ScoreAddController.Instance.AddCoinItem((int) coin);
            }
            // Mecha 技能
            var mechaSkill = PlayerController.Instance
                ? PlayerController.Instance.skillManager.mechaSkill
                : null;
            if (mechaSkill)
            {
                var apply = gameData.dataSource.GetFloatParameter(ModifyDataType.KillEnemySkillCoolDown);
                mechaSkill.ApplyCoolDownTime(apply);
            }
        }

        if (FeverTimeViewModel.Instance)
        {
            FeverTimeViewModel.Instance.CurrentValue += enemy.FeverEnergy;
        }

        UpdateEnemyTaskData(tasks);
    }

    static void UpdateEnemyTaskData(KPIType[] tasks)
    {
        TaskViewModel viewModel = TaskViewModel.Instance;

        if (!viewModel)
        {
            return;
        }

        foreach (var kpiType in tasks)
        {
            viewModel.AddData(1, kpiType);
        }
    }
}
