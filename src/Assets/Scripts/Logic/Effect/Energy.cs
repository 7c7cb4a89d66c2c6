/*
 * A rune collectable that, when picked up, adds one to the CollectRunes task counter and plays the
 * level-target sound. It then launches a fly animation from its screen position to the GUI energy
 * target and removes itself.
 */
using UnityEngine;
using Gravity;

public class Energy : CollectableItem {
    public GameObject			flyMovePrefab = null;
    public GameObject			moveOverFx = null;

    protected override bool     IsCollectPop { get { return false; } }
    public float                energy		= 10.0f;

    protected override void CollectionAction ()
    {
        PlayerController playerController = PlayerController.Instance;
        TransformSkill transformSkill = playerController.skillManager.transformSkill;

        TaskViewModel.Instance.AddData(1, Gravity.IxvoVia.KPIType.CollectRunes);
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlayMultipleAudio(AudioName.LevelTarget, this);
        }

        // If the GUI, the spline mover or the fly prefab is missing, the item is removed at once
        // with no fly animation.
        if (GameGUIInstance.Instance == null || GameElementSplineMove.Instance == null || flyMovePrefab == null)
        {
            Kill();
            return;
        }

        Vector3 fromPos = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 destPos = GameGUIInstance.Instance.energyTarget.position;

		GameElementSplineMove.Instance.CreateSplineMoveItemInGUISpace(flyMovePrefab, fromPos, destPos, null, moveOverFx);
        Kill ();
    }
}
