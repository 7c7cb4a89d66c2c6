/*
 * Pickup that adds its value to the fever gauge when one exists. It then goes through
 * DoSplineMove, which kills it at once because IsCollectPop stays false.
 */
using UnityEngine;

public class FeverEnergyItem : CollectableItem
{
    public float value;

    protected override void CollectionAction()
    {
        FeverTimeViewModel feverViewModel = FeverTimeViewModel.Instance;
        if (feverViewModel)
        {
            feverViewModel.CurrentValue += value;
        }
        DoSplineMove();
    }
}
