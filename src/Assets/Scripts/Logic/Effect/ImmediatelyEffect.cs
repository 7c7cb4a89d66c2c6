/*
 * A pickup trigger that applies its effect the moment the player enters it: it either reveals a
 * coin group hidden at Awake or adds HP to the player. It then spawns a collect particle effect,
 * sends a fly animation toward the HP bar and destroys itself.
 */
using UnityEngine;
using Gravity;

public class ImmediatelyEffect : MonoBehaviour {
    public enum EffectType {
        CoinGroupActivator,
        HPRecoverEffect
    }

    public int          value;
    public EffectType   effectType;

    public GameObject   coinGroupRoot;
    public GameObject   collectFxPrefab;
    public GameObject   flyMovePrefab = null;
    public GameObject   moveOverFx = null;

    /// <summary>
    /// The coin group is hidden up front so that it appears only once the player touches this
    /// trigger.
    /// </summary>
    void Awake() {
        if (coinGroupRoot != null) {
            coinGroupRoot.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other) {
        if(!other.CompareTag("Player"))
            return;

        switch (effectType) {
            case EffectType.CoinGroupActivator:
                if (coinGroupRoot == null) {
                    Debug.LogError("Coin group root not set yet");
                } else { 
                    coinGroupRoot.SetActive(true);
                }
            break;
            case EffectType.HPRecoverEffect:
                GameData gameData = GameData.Instance;
                if (gameData) {
                    // The configured extra value is truncated to int and added to value before
                    // healing, e.g. a base of 20 with a bonus of 5.7 heals 25.
                    value += (int)gameData.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.ResumeHpExtraValue);
                }
                PlayerController.Instance.attributeConfig.HP += value;
                break;
        }

        if (collectFxPrefab) {
            ParticlePool.Instance.CreateFx(collectFxPrefab, transform.position, transform.rotation);
        }
		
		// Without the GUI or the spline mover, the pickup is destroyed with no fly animation.
		if (GameGUIInstance.Instance == null || GameElementSplineMove.Instance == null)
		{
			Destroy(gameObject);
			return;
		}

        Vector3 fromPos = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 destPos = GameGUIInstance.Instance.hpTarget.position;

        GameElementSplineMove.Instance.CreateSplineMoveItemInGUISpace(flyMovePrefab, fromPos, destPos, null, moveOverFx);
		Destroy(gameObject);
    }
}
