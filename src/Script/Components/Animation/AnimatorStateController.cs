/*
 * Tracks the tag hash and normalized time of the current state on each Animator layer, so callers
 * can ask whether a tagged state is active, was just entered or was just left. A tag must first be
 * bound to a layer with BindTagLayer. Each Update then snapshots every bound layer, and the
 * queries compare the current tag with the one from the previous Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatorStateController : MonoBehaviour {

    private Animator animator;

    private Dictionary<int, LayerData> layerDataDictionary;

    private Dictionary<int, int> tagToLayerDictionary;

    private void Awake() {
        animator = GetComponentInChildren<Animator>();
        layerDataDictionary = new Dictionary<int, LayerData>();
        tagToLayerDictionary = new Dictionary<int, int>();
    }

    void Update() {
        foreach (var pair in layerDataDictionary) {
            var tData = pair.Value;
            // The old tag is moved aside before the new one is read; this is what lets IsEnter and
            // IsExit see a change for exactly one Update interval. LayerData is a class, so these
            // writes update the stored entry.
            tData.previousStateTagHash = tData.stateTagHash;
            var tInfo = animator.GetCurrentAnimatorStateInfo(tData.layer);
            tData.stateTagHash = tInfo.tagHash;
            tData.stateTime = tInfo.normalizedTime;
        }
    }

    public class LayerData {
        public int layer;
        public int stateTagHash;
        public int previousStateTagHash;
        public float stateTime;
    }

    public void BindTagLayer(int tagHash, int layer) {
        // The first binding of a tag wins, and later calls with another layer are ignored. Several
        // tags may share one layer and its LayerData.
        if (tagToLayerDictionary.ContainsKey(tagHash)) {
            return;
        }

        tagToLayerDictionary.Add(tagHash, layer);
        if (!layerDataDictionary.ContainsKey(layer)) {
            var tLayerData = new LayerData();
            tLayerData.layer = layer;
            tLayerData.stateTagHash = animator.GetCurrentAnimatorStateInfo(layer).tagHash;
            // Seeding previous with the current tag keeps IsEnter from firing for a state that was
            // already playing when it was bound.
            tLayerData.previousStateTagHash = tLayerData.stateTagHash;
            layerDataDictionary.Add(layer, tLayerData);
        }
    }

    /// <summary>
    /// Returns null with a warning when the tag was never bound, so every query then answers false.
    /// </summary>
    private LayerData GetLayerData(int tagHash) {
        int tLayer;
        if (!tagToLayerDictionary.TryGetValue(tagHash, out tLayer)) {
            Debug.LogWarning("Unknown tag hash " + tagHash, gameObject);
            return null;
        }

        LayerData tLayerData;
        if (!layerDataDictionary.TryGetValue(tLayer, out tLayerData)) {
            Debug.LogWarning("Invalid layer " + tLayer, gameObject);
            return null;
        }

        return tLayerData;
    }

    public bool IsIn(int tagHash) {
        var tData = GetLayerData(tagHash);
        if (tData == null) {
            return false;
        }

        if (tData.stateTagHash == tagHash) {
            return true;
        }

        return false;
    }

    public bool IsEnter(int tagHash) {
        var tData = GetLayerData(tagHash);
        if (tData == null) {
            return false;
        }

        // Example: the previous Update saw tag A and the latest sees B. IsEnter(B) stays true
        // until the next Update copies B into previous.
        if (tData.stateTagHash == tagHash && tData.previousStateTagHash != tagHash) {
            return true;
        }

        return false;
    }

    public bool IsExit(int tagHash) {
        var tData = GetLayerData(tagHash);
        if (tData == null) {
            return false;
        }

        if (tData.stateTagHash != tagHash && tData.previousStateTagHash == tagHash) {
            return true;
        }

        return false;
    }

    public bool CheckAnimatorStateTime(int tagHash, float time) {
        var tData = GetLayerData(tagHash);
        if (tData == null) {
            return false;
        }

        // normalizedTime reaches 1 at the end of one pass and keeps rising on looping states. So a
        // time of 0.5 is true from the halfway point onward.
        if (tData.stateTagHash == tagHash && tData.stateTime >= time) {
            return true;
        }

        return false;
    }

}
