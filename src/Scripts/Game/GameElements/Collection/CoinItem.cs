/*
 * Handles a coin collectable being picked up. CollectionAction adds gold, a score bonus for silver
 * coins, a task KPI count, an optional score pop-up and a collect sound. It then either triggers a
 * coin explosion and kills the item, or sends the item along a spline toward the gold target. Each
 * step is skipped when its singleton is absent. Enemies that collect the coin receive its value
 * and type instead.
 */
using UnityEngine;

public class CoinItem : CollectableItem
{
    public GameObject wreckPrefab;
    public Vector3 offset;
    public bool enableCoinPop;
    public bool effectByDoubleEffect;

    [Header("Coin Value")]
    public int value = 1;

    protected override  void CollectionAction()
    {
        float coinValue = value;

        if(GameData.Instance)
        {
            // Only the pop-up uses the doubled value; the gold line below uses the unscaled value.
            // For example, value 3 with isDoubleScale pops 6 but adds CalculateFloatGold(3).
            coinValue = isDoubleScale ? 2 * value : value;

            GameData.Instance.GoldNumber += GameData.CalculateFloatGold(value);

            if(gpeType == CollectableGPEType.CoinSilver)
            {
                GameData.Instance.Score += Mathf.RoundToInt(GameData.Instance.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.CollectSilverExtraScore));
            }
        }

        UpdateDataToTask();
        
        PopScoreAddTip(Mathf.FloorToInt(coinValue));

        GameAudioManager audio = GameAudioManager.GetInstance();
        if(audio)
        {
            audio.PlayMultipleAudio(AudioName.CollectCoin, this);
        }

        // The explosion path needs both a wreck prefab and a spline mover; otherwise the item
        // flies to TargetPosition instead.
        if(wreckPrefab && GameElementSplineMove.Instance)
        {         
            GameElementSplineMove.Instance.ApplyCoinExplode(offset, PlayerController.Instance.transform, false, false);
            Kill();
        }
        else        
        {
            DoSplineMove();
        }
    }

    void PopScoreAddTip(int coinValue)
    {
        if(ScoreAddController.Instance == null){ return; }
        if(enableCoinPop)
        {
            ScoreAddController.Instance.AddCoinItem(coinValue);
        }
    }

    public override void CollectedByEnemy(NavagationEnemy enemy)
    {
        enemy.CollectItem(true, value, gpeType);
    }

    void UpdateDataToTask()
    {
        var vm = TaskViewModel.Instance;
        if(!vm)
        {
            return;
        }

        // Each pickup counts as one CollectCoin, whatever the coin's value.
        vm.AddData(1f, Gravity.IxvoVia.KPIType.CollectCoin);
    }

    protected override bool IsCollectPop {
        get {
            return  true;
        }
    }

    protected override Vector3 TargetPosition
    {
        get
        {
            // Falls back to the base class's target when no GUI instance exists.
            return GameGUIInstance.Instance != null ? GameGUIInstance.Instance.goldTarget.position : base.TargetPosition;
        }
    }

}
