/*
 * A timed magnet that pulls collectables entering its trigger toward the player. Each captured
 * item keeps its own speed and elapsed time, and is snapped to the player once maxMoveTime passes.
 * On removal the trigger is switched off, but the object stays alive to move the remaining items
 * from Update, and it destroys itself when none are left. Repeat pickups are merged through
 * CombineEffect, which extends the timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gravity;

public class MagnetEffect : BaseEffect, IEffectCombinable, IParaModifiable {
    [Serializable]
    class TargetItemUnit {
        public Transform target = null;
        public float speed;
        public float timeMoved;

        public TargetItemUnit(Transform pTarget) {
            speed = 0;
            target = pTarget;
        }
    }

    public float                    maxMoveTime = 2f;
    public float                    acceleration;
    public Vector3                  offset;
    public bool                     ignoreUpdateTimer;

    List<TargetItemUnit>            movingTargets;
    List<TargetItemUnit>            pendingList;

    Transform                       destination = null;

    readonly string                 effectName = "MagnetEffect";

    public override string EffectName { get { return effectName; } }

    // Use this for initialization
    void Start () {
        movingTargets = new List<TargetItemUnit>();
        pendingList = new List<TargetItemUnit>();

        destination = PlayerController.Instance ? PlayerController.Instance.transform : null;
    }

    void OnTriggerEnter(Collider other) {
        if(!other.CompareTag("Collectable")){
			return;
		}

        // Items already on a spline or already marked by a magnet are skipped, so an item is
        // captured once.
        CollectableItem collectableItem = other.attachedRigidbody.GetComponent<CollectableItem>();

        if (collectableItem.splineMove || collectableItem.markedAsMagnetEffected)
            return;

        if (collectableItem) {
            collectableItem.markedAsMagnetEffected = true;
        }

        ItemDropping itemDropping = collectableItem.GetComponent<ItemDropping>();
        if (itemDropping) {
            itemDropping.SetRigidbodyKinematic(true);
        }

		movingTargets.Add(new TargetItemUnit(other.attachedRigidbody.transform));
    }

    /// <summary>
    /// Set when the effect is removed. It stops OnRemoveEffect from running twice and lets Update
    /// take over movement.
    /// </summary>
    bool disabled = false;

    /// <summary>
    /// combined and timerBeforeCombined record the latest merge, so ModifyDuration can rebase the
    /// timer on the pre-merge value.
    /// </summary>
    bool combined;
    float timerBeforeCombined;

    public override Gravity.IxvoVia.ModifyDataType ExtraDurationType {
        get { return Gravity.IxvoVia.ModifyDataType.MagnetExtraDuration; }
    }

    public override void OnAddEffect() {
        base.OnAddEffect();

        GameData gameData = GameData.Instance;
        // A nonzero duration receives the configured magnet bonus, and the countdown restarts from
        // the new total.
        if (gameData && this.EffectDuration != 0) {
            this.EffectDuration += gameData.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.MagnetExtraDuration);
            this.CurrentTimer = this.EffectDuration;
        }

        if (GameAudioManager.GetInstance()) {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Magnet);
        }
    }

    public override void OnRemoveEffect() {
        if (disabled) {
            return;
        }

        disabled = true;
        GetComponent<Collider>().enabled = false;

        TaskViewModel taskViewModel = TaskViewModel.Instance;
        if(taskViewModel){
            // Reports the time the magnet was active, e.g. a 10 s duration with 3 s left adds 7.
            taskViewModel.AddData(this.EffectDuration - this.CurrentTimer, Gravity.IxvoVia.KPIType.MagnetDuration);
        }

        // With nothing in flight the object is destroyed now; otherwise UpdateTargetsPosition
        // destroys it after the last item leaves.
        if (movingTargets.Count == 0) {
            Destroy(gameObject);
        }

        OnEffectEnd();

        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().StopSingleAudio(AudioName.Magnet);
        }
    }

    public override void OnUpdate() {
        if (!ignoreUpdateTimer) {
            base.OnUpdate();
        }

        if (LevelStateMachine.GetInstance() && LevelStateMachine.GetInstance().IsPaused) {
			return;
		}

        UpdateTargetsPosition();
    }

    /// <summary>
    /// Adds the other copy's duration to the remaining time, clamped to 0..999, and makes that the
    /// full duration. E.g. 4 s left plus a 10 s pickup gives 14 s for both.
    /// </summary>
    public bool CombineEffect(BaseEffect other) {
        combined = true;

        timerBeforeCombined = CurrentTimer;
        CurrentTimer = Mathf.Clamp(CurrentTimer + other.EffectDuration, 0, 999);

        EffectDuration = CurrentTimer;

        return true;
    }

    /// <summary>
    /// Asks each captured item to run its Kill handler, ignoring items without one, then forgets
    /// them all.
    /// </summary>
    public void ClearTarget() {
        foreach (TargetItemUnit unit in movingTargets) {
            if (unit != null && unit.target) {
                unit.target.SendMessage("Kill", null, SendMessageOptions.DontRequireReceiver);
            }
        }
        movingTargets.Clear();
    }

    /// <summary>
    /// Update moves items only after removal; while the effect is active, OnUpdate drives movement,
    /// so items move once per frame.
    /// </summary>
    void Update() {
        if (disabled && movingTargets.Count > 0) {
            UpdateTargetsPosition();
        }
    }

    void UpdateTargetsPosition() {
        if (movingTargets == null) return;

        if (MathUtility.Approximately(Time.timeScale, 0f, 0.001f)) {
            return;
        }

        for (int i = 0; i < movingTargets.Count; i++) {
            TargetItemUnit unit = movingTargets[i];

            // Items that are gone, inactive or taken by a spline mover are released. Their removal
            // waits until after the loop so indexes stay valid.
            if (unit.target == null || !unit.target.gameObject.activeInHierarchy) {
                pendingList.Add(unit);
                continue;
            }

            unit.timeMoved += Time.deltaTime;
            CollectableItem collectableItem = unit.target.GetComponent<CollectableItem>();
            if (collectableItem != null && collectableItem.splineMove) {
                pendingList.Add(unit);
                continue;
            }

            // Speed accumulates acceleration times deltaTime and is applied as a per-frame step
            // with no second deltaTime factor. E.g. acceleration 20 at 60 fps gives a step of
            // about 10 units per frame after 0.5 s.
            unit.speed += this.acceleration * Time.deltaTime;
            Vector3 movingDirection = this.destination.position + offset - unit.target.position;
            movingDirection = movingDirection.normalized * unit.speed;
           
            unit.target.position += movingDirection;
            if (unit.timeMoved >= this.maxMoveTime) {
                unit.target.position = this.destination.position;
            }
		}

		for(int i = 0;i < pendingList.Count; i++){
			movingTargets.Remove(pendingList[i]);
			pendingList[i] = null;
		}

        pendingList.Clear();

        if (disabled && movingTargets.Count == 0) {
            Destroy(gameObject);
        } 
    }

    public override void ModifyValue(float newValue) {
    }

    public bool IsCombinedEffect()
    {
        return this.combined;
    }

    /// <summary>
    /// Before any merge, the base logic applies. After a merge, the new duration is scaled by
    /// EffectDurationScale and added to the saved pre-merge timer. E.g. 4 s saved, 10 s and a scale
    /// of 1.5 give 19 s.
    /// </summary>
    public override void ModifyDuration(float newDuration) {
        if (!combined) {
            base.ModifyDuration(newDuration);
            return;
        } 

        GameData gameData = GameData.Instance;
        if (gameData) {
            newDuration *= gameData.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.EffectDurationScale);
        }
        CurrentTimer = Mathf.Clamp(timerBeforeCombined + newDuration, 0, Single.MaxValue);
        EffectDuration = CurrentTimer;
    }
}
