/*
 * Pickup that adds its value to the diamond count and the diamond task, returns itself to the
 * pool, then shows a diamond popup and plays the acquire sound.
 */
using UnityEngine;

public class DiamondItem : CollectableItem 
{
    public int value;

    protected override void CollectionAction()
    {
        GameData.Instance.DiamondCount += value;
        TaskViewModel.Instance.AddData(value, Gravity.IxvoVia.KPIType.EndlessGetDiamond);
        Kill();
        ScoreAddController.Instance.AddDiamondItem(Mathf.RoundToInt((float)value));

        GameAudioManager gsm = GameAudioManager.GetInstance();
        if (gsm)
        {
            gsm.PlayMultipleAudio(AudioName.Acquire, this);
        }
    }
}
