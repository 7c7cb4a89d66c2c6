/*
 * Timed score-doubling effect. When added, it extends its duration by a configured bonus, shows
 * its particles and activates a detection collider. Score items that enter that trigger get their
 * child animator's Scale trigger fired and are flagged isDoubleScale; other collectables are
 * ignored.
 */
using UnityEngine;

public class DoubleScoreEffect : BaseEffect {
    public ParticleSystem fx;
    public GameObject detectCollider;

    private readonly string effectName = "DoubleScoreEffect";

    public override string EffectName { get { return effectName; } }

    public override void ModifyValue(float newValue) {
    }

    public override Gravity.IxvoVia.ModifyDataType ExtraDurationType {
        get { return Gravity.IxvoVia.ModifyDataType.DoubleScoreExtraDuration; }
    }

    public override void OnAddEffect() {
        base.OnAddEffect();

        GameData gameData = GameData.Instance;
        // A zero duration is left as it is. Otherwise the bonus is added and the countdown
        // restarts from the new total, e.g. 10 s plus a 5 s bonus gives a 15 s timer.
        if(gameData && this.EffectDuration != 0) {
            this.EffectDuration += gameData.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DoubleScoreExtraDuration);
            this.CurrentTimer = this.EffectDuration;
        }

        PlayFx();
        EnableCollider();
    }

    public void DisableFx() {
        fx.Stop();
        fx.gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other) {
        if(!other.CompareTag("Collectable"))
            return;

        CollectableItem collectableItem = other.attachedRigidbody.GetComponent<CollectableItem>();
        if (!(collectableItem is ScoreItem)) return;

        Animator anime = collectableItem.GetComponentInChildren<Animator>();
        anime.enabled = true;
        anime.SetTrigger("Scale");
        anime.Update(0);
        collectableItem.isDoubleScale = true;
    }

    public void PlayFx() {
        fx.gameObject.SetActive(true);
        fx.Play();
    }

    public void EnableCollider() {
        if (detectCollider != null) {
            detectCollider.SetActive(true);
        }
    }
}
