/*
 * Spawns particle effects under configured parent nodes once the player comes within viewDistance,
 * and stops them all when the component is disabled. A coroutine started in OnEnable polls every
 * checkInterval seconds. Spawned objects are tracked per item, so each item is spawned at most
 * once between a disable and the next spawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeneralParticleSystemController : MonoBehaviour {
    [System.Serializable]
    public class ParticleItem {
        public Transform[] parentNodes;
        public GameObject prefab;
        /// <summary>
        /// Filled by EnableFx and emptied by OnDisable; a non-empty list marks the item as already
        /// spawned.
        /// </summary>
        public List<GameObject> instances;
    }

    public ParticleItem[] particleItems;
    public float viewDistance = 50f;
    public float checkInterval = 1;
    private bool gfxEnabled;

    void OnEnable() {
        gfxEnabled = true;
        StartCoroutine(ScheduledUpdate());
    }

    private IEnumerator ScheduledUpdate() {
        while (true) {
            yield return new WaitForSeconds(checkInterval);
            CheckFxDistance();
        }
    }

    private void CheckFxDistance() {
        if (PlayerController.Instance != null) {
            // Compares squared 3D distance with viewDistance squared, which avoids a square root.
            // Example: a viewDistance of 50 allows a squared distance of up to 2500.
            float distance = Vector3.SqrMagnitude(PlayerController.Instance.transform.position - this.transform.position);
            if (distance > viewDistance * viewDistance) {
                return;
            } else {
                EnableFx();
            }
        }
    }

    void OnDisable() {
        if (GameElementController.Instance == null)
            return;
        GameElementController gec = GameElementController.Instance;
        foreach (ParticleItem item in particleItems) {
            foreach (var go in item.instances) {
                gec.StopParticle(go);
            }
            item.instances.Clear();
        }
    }

    void EnableFx() {
        if (GameElementController.Instance == null)
            return;
        GameElementController gec = GameElementController.Instance;
        foreach (ParticleItem item in particleItems) {
            if (item.instances.Count > 0)
                continue;
            foreach (var node in item.parentNodes) {
                item.instances.Add(gec.PlayParticle(item.prefab, node));
            }
        }
    }
}
