/*
 * Pickup that adds one dog food, reports it to the task, plays the level target sound and returns
 * itself to the pool.
 */
using UnityEngine;

public class DogFood : CollectableItem
{

    protected override void CollectionAction()
    {
        GameData.Instance.DogFoodCount += 1;
        TaskViewModel.Instance.AddData(1f, Gravity.IxvoVia.KPIType.DogFood);
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlayMultipleAudio(AudioName.LevelTarget,this);
        }
        Kill();
    }
}
