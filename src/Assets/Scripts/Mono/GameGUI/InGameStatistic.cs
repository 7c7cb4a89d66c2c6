/*
 * Pushes statistic updates to the game data and task view model singletons, skipping any instance
 * that is absent.
 */
using UnityEngine;
using Gravity.DataBinding;

public static class InGameStatistic
{
    public static void InGameStatitic()
    {
        var gameData = GameData.Instance;
        if (gameData)
        {
            gameData.UpdateStatisticData();
        }

        var taskModel = TaskViewModel.Instance;
        if (taskModel)
        {
            taskModel.UpdateStatisticData();
        }
    }
}
