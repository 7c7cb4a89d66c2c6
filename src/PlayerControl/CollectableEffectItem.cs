/*
 * A pick-up that, when collected, asks ItemEffectManager to add its effect type, choosing a random
 * index when itemType is Random. If overrideEffectDuration is set, it adds shop bonuses to its own
 * duration and applies that duration to the new effect. It then grants extra gold and fever energy
 * from data parameters and reports magnet and shield pick-ups to the task model. Its fly-in
 * animation heads for a stored UI position plus offset and shrinks or grows toward targetScale.
 */
using System;
using UnityEngine;

public class CollectableEffectItem : CollectableItem
{
    public EffectType itemType;
    public bool overrideEffectDuration = false;
    public float effectDuration;
    public Vector3 targetScale;
    public Vector3 offset;

    protected override void CollectionAction()
    {
        // A dead player gets nothing: the item is removed before any effect, gold or fever energy
        // is granted.
        if (PlayerController.Instance && PlayerController.Instance.IsDead)
        {
            Kill();
            return;
        }
        if (ItemEffectManager.Instance)
        {
            BaseEffect effect = (ItemEffectManager.Instance.AddEffect(GetEffectType().ToString(), EffectDisplayType.Collected, false));
            
            if (overrideEffectDuration)
            {
                IParaModifiable modifiable = effect.GetComponent<IParaModifiable>();
                if (modifiable != null)
                {
                    // Passing the field by ref writes the shop bonus into this item's own
                    // effectDuration before it is handed to ModifyDuration.
                    BaseEffect.ApplyExtraData(ref effectDuration, effect.ExtraDurationType);
                    modifiable.ModifyDuration(effectDuration);
                }
            }

            // The item is killed here only when an effect manager exists; the rewards below are
            // granted either way.
            Kill();
        }
        GameData data = GameData.Instance;
        // Both bonuses are rounded to whole numbers, for example 2.5 becomes 2 with RoundToInt's
        // round-to-even.
        data.GoldNumber += Mathf.RoundToInt(data.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.EffectCollectExtraCoin));
        FeverTimeViewModel feverModel = FeverTimeViewModel.Instance;
        feverModel.CurrentValue += Mathf.Round(data.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.EffectCollectExtraFeverEnergy));

        UpdateDataToTask();
    }

    private Vector3 splineMovePositionRef;

    protected override Vector3 TargetPosition
    {
        get
        {
            // The stored RectTransform position is moved by offset to give where the item flies.
            return splineMovePositionRef + offset;
        }
    }

    protected override void DoSplineMove()
    {
        splineMove = true;
        GameElementSplineMove manager = GameElementSplineMove.Instance;
        // IsCollectPop is always true here, so whether the item flies or is killed depends on the
        // flying manager.
        if (IsCollectPop && manager && manager.CanFlying())
        {
            manager.OnCollectItem(transform, PlayScaleRotation, TargetPosition, true);

            if (glowFx && GameElementController.Instance)
            {
                GameElementController.Instance.StopParticle(glowFx);
                glowFx = null;
            }

            SplineMoveItem item = GetComponent<SplineMoveItem>();

            if (item == null)
                return;

            // The flying item is scaled from one up or down to targetScale rather than keeping its
            // own scale.
            item.moveInFxCamera = false;
            item.overrideScale = true;
            item.startScale = Vector3.one;
            item.targetScale = targetScale;
        }
        else
        {
            Kill();
        }
    }

    void PlayScaleRotation()
    {

    }
    
    /// <summary>
    /// With no target rectangle the item is killed. Otherwise its world position is stored and the
    /// fly-in begins.
    /// </summary>
    void InitSplineMovePosition(RectTransform rectTransform)
    {
        if (rectTransform == null)
        {
            Kill();
            return;
        }
        splineMovePositionRef = rectTransform.position;
        DoSplineMove();
    }

    void UpdateDataToTask()
    {
        TaskViewModel model = TaskViewModel.Instance;
        if (!model)
            return;

        // Only magnet and shield pick-ups add a KPI count. A Random item reports nothing, because
        // itemType stays Random even when another effect is rolled.
        switch(itemType)
        {
            case EffectType.MagnetEffect:
                model.AddData(1, Gravity.IxvoVia.KPIType.UseMagnetEffect);
                break;
            case EffectType.ShieldEffect:
                model.AddData(1, Gravity.IxvoVia.KPIType.UseShieldEffect);
                break;
            case EffectType.GaintPlayerStateEffect:
                break;
            case EffectType.DrivingPlayerStateEffect:
                break;
            case EffectType.FlyingPlayerStateEffect:
                break;
            case EffectType.SpringPlayerStateEffect:
                break;
        }
    }

    protected override bool IsCollectPop
    {
        get
        {
            return true;
        }
    }

    EffectType GetEffectType()
    {
        if (itemType == EffectType.Random)
            return (EffectType)UnityEngine.Random.Range(0, 18);

        return itemType;
    }
}
