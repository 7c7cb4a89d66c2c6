/*
 * Treasure pickup that counts a treasure, shows a popup, and flies to the GUI's treasure icon with
 * a trail effect before being recycled. It overrides the base reuse methods. Init only clears
 * flags, restores scale and re-enables colliders. ActiveInstance leaves the glow flag alone, and
 * DeActiveInstance also restores the starting rotation. Navigation can push the item away with
 * GoAway, and UpdateTransform lets outside code move it.
 */
using UnityEngine;

public class TreasureItem : CollectableItem
{
    public GameObject flyFxPrefab;
    public Transform flyFxParent;
    public float heightOffset;
    public GameObject moveOverFx;

    private GameObject moveOverFxInstance;
    private Quaternion startRotation;
    private GameObject flyFxInstance;

    void Start()
    {
        // Records both position and rotation so DeActiveInstance can put the item back exactly.
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
    }

    protected override void CollectionAction()
    {
        if (GameData.Instance)
        {
            GameData.Instance.TreasureCount += 1;
        }
        UpdateDataToTask();
        DoSplineMove();
        if (GameAudioManager.GetInstance())
        {
        }

        ScoreAddController.Instance.AddTreasureItem(1);
        // The endless tutorial hint is raised only in endless levels.
        if (LevelManager.Instance.levelType == LevelType.EndlessLevel)
        {
            TutorialManager.Instance.SetEndlessTutorial(TutorialManager.TutorialTrigger.TreasureGotHint);
        }
        GameAudioManager gsm = GameAudioManager.GetInstance();
        if (gsm)
        {
            gsm.PlayMultipleAudio(AudioName.Acquire, this);
        }
    }

    [ContextMenu("DoSplineMove")]
    protected override void DoSplineMove()
    {
        this.splineMove = true;
        var splineMove = GameElementSplineMove.Instance;
        if (IsCollectPop && splineMove && splineMove.CanFlying())
        {
            splineMove.OnCollectItem(transform, SplineMoveEnd, TargetPosition, true);
            if (flyFxPrefab && GameElementController.Instance)
            {
                flyFxInstance = GameElementController.Instance.PlayParticle(flyFxPrefab, flyFxParent);
            }
        }
        else
        {
            Kill();
        }
    }

    protected override bool IsCollectPop
    {
        get
        {
            return true;
        }
    }

    protected override Vector3 TargetPosition
    {
        get
        {
            GameGUIInstance gui = GameGUIInstance.Instance;
            // Zero vector when the GUI or its treasure target is missing.
            return gui && gui.treasureTarget ? gui.treasureTarget.position : Vector3.zero;
        }
    }
    public override void ActiveInstance()
    {
        if (!markedRecycled) { return; }
        gameObject.SetActive(true);
        collected = false;
        splineMove = false;
        transform.localScale = Vector3.one;
    }

    public override void Init()
    {
        markedAsMagnetEffected = false;
        collected = false;
        transform.localScale = Vector3.one;
        if (colliders != null)
        {
            foreach (var c in colliders) { c.enabled = true; }
        }
    }

    public override void DeActiveInstance()
    {
        // Restored before the base call, which resets the position again and hides the object.
        transform.localPosition = startPosition;
        transform.localRotation = startRotation;
        base.DeActiveInstance();
    }

    /// <summary>
    /// Needs a trail camera and a ParticleDestroyer on the prefab, and logs an error when the
    /// destroyer is absent. The instance is placed at the trail camera's ScreenToWorldPoint of
    /// TargetPosition, with z set 10 units past the camera.
    /// </summary>
    private void CreateMoveOverFx()
    {
        Camera targetCamera = GameElementSplineMove.Instance ? GameElementSplineMove.Instance.trailCamera : null;
        if (!targetCamera)
        {
            return;
        }

        if (moveOverFx.GetComponent<ParticleDestroyer>() == null)
        {
            Debug.LogError(moveOverFx.name + " Don't have destroyer");
            return;
        }

        GameObject fxInstance = Instantiate(moveOverFx);
        Vector3 pos = targetCamera.ScreenToWorldPoint(TargetPosition);
        pos.z = targetCamera.transform.position.z + 10f;
        fxInstance.transform.position = pos;
        fxInstance.transform.localRotation = Quaternion.identity;
        fxInstance.transform.localScale = Vector3.one;

        moveOverFxInstance = fxInstance;
    }

    private void SplineMoveEnd()
    {
        if (flyFxInstance && GameElementController.Instance)
        {
            GameElementController.Instance.StopParticle(flyFxInstance);
            flyFxInstance = null;
        }
        if (GameData.Instance)
        {
            GameData.Instance.EnableTreasureIcon = true;
        }
        Kill();
    }
    private void UpdateDataToTask()
    {
        TaskViewModel taskModel = TaskViewModel.Instance;
        if (!taskModel)
        {
            return;
        }
    }

    /// <summary>
    /// Only GoAway is handled, by hiding and resetting the item as on recycling.
    /// </summary>
    public void OnNavagationAction(PathFindGuid.ActionType action)
    {
        if (action == PathFindGuid.ActionType.GoAway)
        {
            DeActiveInstance();
        }
    }

    /// <summary>
    /// motion is added in world space, and rotation replaces the world rotation.
    /// </summary>
    public void UpdateTransform(Vector3 motion, Quaternion rotation)
    {
        this.transform.position += motion;
        this.transform.rotation = rotation;
    }
}
