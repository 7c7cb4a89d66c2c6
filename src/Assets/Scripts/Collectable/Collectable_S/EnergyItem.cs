/*
 * Pickup that reports a collected rune to the task, plays the level target sound and returns to
 * the pool at once.
 */
using UnityEngine;

public class EnergyItem : CollectableItem
{
    public float energy = 100;


    protected override bool IsCollectPop
    {
        get
        {
            return false;
        }
    }


    protected override void CollectionAction()
    {
        TaskViewModel.Instance.AddData(1f, Gravity.IxvoVia.KPIType.CollectRunes);
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlayMultipleAudio(AudioName.LevelTarget, this);
        }
        Kill();
    }
}
