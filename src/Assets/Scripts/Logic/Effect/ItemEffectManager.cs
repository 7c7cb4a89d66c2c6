/*
 * Owns the player's running item effects. It instantiates effect prefabs by name under itself,
 * groups them by name, ticks them each frame and removes those whose time runs out. Adding an
 * effect first checks the player's state, then either merges it into a running combinable instance
 * or registers it, replacing the earlier cancelable state effect. One effect at a time occupies
 * CurrentDisplayEffectList while others wait in pendingDisplayEffectList. Both observable lists
 * are published to the binding manager under BindName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gravity.DataBinding;
using Gravity;

public class ItemEffectManager : BindableMonoBehaviour {
    public MagnetEffect                     moveToPlayerEffect;

    /// <summary>
    /// AddEffect finds these prefabs by their GameObject name, which becomes the lookup key in
    /// Start.
    /// </summary>
    public GameObject[]                     prefabs;
    public bool enableDebug;

    public int                              windowID;
    public Rect                             windowRect;

    public Dictionary<string, GameObject>   itemPrefabDictionary;
    /// <summary>
    /// Live instances grouped by effect name. A combinable effect keeps one entry here because
    /// later copies are merged into element 0.
    /// </summary>
    public Dictionary<string, List<BaseEffect>> nameDictionary;

    /// <summary>
    /// The list of effects ticked each frame. pendingList is scratch space that collects entries to
    /// drop after a loop, so the list being walked is never changed mid-iteration.
    /// </summary>
    List<BaseEffect>                        updateList;
    List<BaseEffect>                        pendingList;
    /// <summary>
    /// Effects flagged WillCancelOnSpecailState, removed together by CancelEffect.
    /// </summary>
    List<BaseEffect>                        cancelableEffectList;

    /// <summary>
    /// The single cancelable PlayerStateEffect; adding another such effect removes this one first.
    /// </summary>
    PlayerStateEffect currentStateEffect;

    /// <summary>
    /// Particle systems of registered effects, which SetEffectFxEnable switches on or off together.
    /// </summary>
    List<ParticleSystem>                    effectFxList;

    /// <summary>
    /// Effects waiting for the one display slot in CurrentDisplayEffectList.
    /// </summary>
    List<BaseEffect>                        pendingDisplayEffectList;

    ObservableList<BaseEffect> currentDisplayEffectList;

    public ObservableList<BaseEffect> CurrentDisplayEffectList {
        get { return currentDisplayEffectList; }
        set { base.SetProperty(ref currentDisplayEffectList, value, "CurrentDisplayEffectList"); }
    }

    ObservableList<BaseEffect> boughtEffectList;

    public ObservableList<BaseEffect> BoughtEffectList
    {
        get { return boughtEffectList; }
        set { base.SetProperty(ref boughtEffectList, value, "BoughtEffectList"); }
    }

    static ItemEffectManager instance;

    /// <summary>
    /// When the cached reference is missing, the getter searches the scene; it can still return
    /// null after logging a warning.
    /// </summary>
    public static ItemEffectManager Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType<ItemEffectManager>();
                if (!instance) {
                    Debug.LogWarning("Can't find ItemEffeceManager instance");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// The only effect names CheckStateValid accepts while the player is dead.
    /// </summary>
    public readonly string[] DeadCanAddEffect = { "DeadBoostPlayerStateEffect", "FuryAttackEffect" };
    public readonly string BindName = "ItemEffectManager";

    void Awake() {
        instance = this;
    }

    void OnDisable() {
        instance = null;
    }

    // Use this for initialization
    void Start () {
        // Every collection is created here, so Update and AddEffect depend on Start having run.
        // The binding source is registered last, after the observable lists exist.
        cancelableEffectList = new List<BaseEffect>();
        pendingDisplayEffectList = new List<BaseEffect>();
        CurrentDisplayEffectList = new ObservableList<BaseEffect>();
        BoughtEffectList = new ObservableList<BaseEffect>();

        itemPrefabDictionary    = new Dictionary<string, GameObject>();
        nameDictionary          = new Dictionary<string, List<BaseEffect>>();

        updateList              = new List<BaseEffect>();
        pendingList             = new List<BaseEffect>();

        effectFxList = new List<ParticleSystem>();

        // Each prefab is keyed by its GameObject name, the string AddEffect expects. Two prefabs
        // with the same name make Dictionary.Add throw.
        for (int i = 0; i < prefabs.Length; i++) {
            itemPrefabDictionary.Add(prefabs[i].name, prefabs[i]);
        }

        BindingManager bindingManager = BindingManager.Instance;
        bindingManager.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        BindingManager bindingManager = BindingManager.Instance;
        if(bindingManager!=null)
            bindingManager.RemoveSource(this);
    }

    // Update is called once per frame
    void Update () {
        //Timer first
        if (moveToPlayerEffect) {
            // The magnet effect is ticked here directly, not through updateList.
            moveToPlayerEffect.OnUpdate();
        }

        // First pass: each effect is ticked. Destroyed entries and expired ones are queued in
        // pendingList, and expired ones also go through RemoveEffect, so updateList is not
        // modified during the walk.
        for (int i = 0; i < updateList.Count; i++) {
            BaseEffect effectInstance = updateList[i];

            if (effectInstance == null || effectInstance.gameObject == null) {
                pendingList.Add(effectInstance);
                continue;
            }

            effectInstance.OnUpdate();
            if (effectInstance.IsTimeEnd) {
                RemoveEffect(effectInstance);
                pendingList.Add(effectInstance);
            }

            effectInstance = null;
        }

        // Second pass: queued effects are dropped from updateList and from the cancelable list,
        // then the scratch list is emptied for reuse below.
        for(int i = 0;i < pendingList.Count; i++){
            BaseEffect effectInstance = pendingList[i];
            updateList.Remove(effectInstance);
            if (cancelableEffectList.Contains(effectInstance)) {
                cancelableEffectList.Remove(effectInstance);
            }
            pendingList[i] = null;
        }
        if (pendingList.Count > 0) {
            pendingList.Clear();
        }

        // Waiting display entries that are destroyed, expired or inactive are dropped so that they
        // never reach the display slot.
        for (int i = 0; i < pendingDisplayEffectList.Count; i++) {
            BaseEffect effectInstance = pendingDisplayEffectList[i];

            if (effectInstance == null || effectInstance.gameObject == null || effectInstance.IsTimeEnd || !effectInstance.gameObject.activeInHierarchy) {
                pendingList.Add(effectInstance);
            }
        }

        for(int i = 0;i < pendingList.Count; i++){
            pendingDisplayEffectList.Remove(pendingList[i]);
            pendingList[i] = null;
        }

        // When the slot is free, the oldest waiting effect is promoted, one per frame. E.g. with A
        // shown and B, C waiting, removing A shows B on the next frame, and C appears only after B
        // leaves.
        if (CurrentDisplayEffectList.Count == 0 && pendingDisplayEffectList.Count > 0) {
            CurrentDisplayEffectList.Add(pendingDisplayEffectList[0]);
            pendingDisplayEffectList.RemoveAt(0);
        }

        if (pendingList.Count > 0) {
            pendingList.Clear();
        }
    }

    /// <summary>
    /// The body of a GUI window with one button per prefab; each press adds that effect as if it
    /// were collected.
    /// </summary>
    void DebugWindow(int id) {
        GUILayout.BeginVertical();

        GUILayout.Label("AddEffect");
        foreach (GameObject prefab in prefabs) {
            if (GUILayout.Button(prefab.name)) {
                AddEffect(prefab.name, EffectDisplayType.Collected);
            }
        }

        GUILayout.EndVertical();
    }

    void ClearMagnetTarget() {
        moveToPlayerEffect.ClearTarget();
    }

    /// <summary>
    /// Places an effect in the single display slot. None leaves the display unchanged, and an
    /// effect already shown is a no-op. Anything else shown is pushed back to the waiting queue
    /// with its icon position cleared. The new effect is then taken out of the waiting queue so it
    /// is not listed twice.
    /// </summary>
    void UpdateView(EffectDisplayType type, BaseEffect effectInstance) {
        if (type == EffectDisplayType.None) {
            return;
        } else if(CurrentDisplayEffectList.Count > 0) {
            if (CurrentDisplayEffectList[0] == effectInstance) {
                return;
            } else {
                foreach(BaseEffect entry in CurrentDisplayEffectList) {
                    entry.IconPosition = null;
                }
                pendingDisplayEffectList.AddRange(CurrentDisplayEffectList);
                CurrentDisplayEffectList.Clear();
            }
        }

        CurrentDisplayEffectList.Add(effectInstance);
        if(pendingDisplayEffectList.Contains(effectInstance))
            pendingDisplayEffectList.Remove(effectInstance);
    }

    /// <summary>
    /// Returns false after victory. While the player is dead, only names in DeadCanAddEffect pass,
    /// e.g. FuryAttackEffect is allowed but MagnetEffect is not.
    /// </summary>
    public bool CheckStateValid(string effectName) {
        if (PlayerController.Instance.IsVictory)
        {
            return false;
        }

        if (PlayerController.Instance && PlayerController.Instance.IsDead)
        {
            foreach (string name in DeadCanAddEffect)
            {
                if (name == effectName)
                {
                    return true;
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// An overload that sets an explicit duration and always calls OnLoadData, with no force flag.
    /// It returns null if the state check fails, the name is unknown or the prefab has no
    /// BaseEffect.
    /// </summary>
    public BaseEffect AddEffect(string effectName, EffectDisplayType type, float duration) {
        if (!CheckStateValid(effectName))
            return null;

		if(!itemPrefabDictionary.ContainsKey(effectName))
            return null;

        GameObject prefab = itemPrefabDictionary[effectName];

        // The new object is parented to the manager with a reset local transform, so it follows
        // the manager.
        GameObject obj = (GameObject)Instantiate(prefab);
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;

        BaseEffect effectInstance = obj.GetComponent<BaseEffect>();

        if (effectInstance == null){
            Debug.Log("Invalid effect prefab");
            return null;
        }

        // The duration is set before OnAddEffect because some effects add their configured bonus
        // to it there.
        effectInstance.EffectDuration = duration;

        if (enableDebug) {
            Debug.Log("Add item effect " + effectInstance.EffectName);
        }

        effectInstance.OnLoadData();

        // A running combinable effect absorbs the new copy. The duplicate object is destroyed,
        // spline movement is turned off on the survivor, and the survivor is returned, skipping
        // registration and OnAddEffect.
        if (nameDictionary.ContainsKey(effectName)) {
            if (effectInstance is IEffectCombinable && nameDictionary[effectName].Count > 0) {
                BaseEffect effectObj = nameDictionary[effectName][0];
                (effectObj as IEffectCombinable).CombineEffect(effectInstance);

                Destroy(effectInstance.gameObject);

                effectObj.DisableSplineMove = true;
                UpdateView(type, effectObj);
                return effectObj;
            } else {
                nameDictionary[effectName].Add(effectInstance);
            }
        } else {
            nameDictionary.Add(effectName, new List<BaseEffect>() { effectInstance });
        }

        // Only one cancelable player-state effect is kept; the previous one is removed before the
        // new one takes its place.
        PlayerStateEffect stateEffect = effectInstance as PlayerStateEffect;
        if (stateEffect && stateEffect.WillCancelOnSpecailState) {
            if (currentStateEffect != null) {
                RemoveEffect(currentStateEffect);
            }
        
            currentStateEffect = effectInstance as PlayerStateEffect;
        }
        
        updateList.Add(effectInstance);

        if (effectInstance.effectFx) {
            effectFxList.Add(effectInstance.effectFx);
        }

        effectInstance.OnAddEffect();

        if (effectInstance.WillCancelOnSpecailState && !cancelableEffectList.Contains(effectInstance)) {
            cancelableEffectList.Add(effectInstance);
        }

        UpdateView(type, effectInstance);

        return effectInstance;
    }

    /// <summary>
    /// The default-duration overload. force skips the player-state check, and OnLoadData runs only
    /// when the display type is Collected.
    /// </summary>
    public BaseEffect AddEffect(string effectName, EffectDisplayType type = EffectDisplayType.None, bool force = false) {
        if (!CheckStateValid(effectName) && !force)
            return null;

        if(!itemPrefabDictionary.ContainsKey(effectName))
            return null;

        GameObject prefab = itemPrefabDictionary[effectName];

        GameObject obj = (GameObject)Instantiate(prefab);
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;

        BaseEffect effectInstance = obj.GetComponent<BaseEffect>();

        if(effectInstance == null){
            Debug.Log("Invalid effect prefab");
            return null;
        }

        if (type == EffectDisplayType.Collected) {
            effectInstance.OnLoadData();
        }

        if (enableDebug) {
            Debug.Log("Add item effect " + effectInstance.EffectName);
        }

        if (nameDictionary.ContainsKey(effectName)) {
            if (effectInstance is IEffectCombinable && nameDictionary[effectName].Count > 0) {
                BaseEffect effectObj = nameDictionary[effectName][0];
                (effectObj as IEffectCombinable).CombineEffect(effectInstance);

                Destroy(effectInstance.gameObject);

                effectObj.DisableSplineMove = true;
                UpdateView(type, effectObj);
                return effectObj;
            } else {
                nameDictionary[effectName].Add(effectInstance);
            }
        } else {
            nameDictionary.Add(effectName, new List<BaseEffect>() { effectInstance });
        }

        PlayerStateEffect stateEffect = effectInstance as PlayerStateEffect;
        if (stateEffect && stateEffect.WillCancelOnSpecailState) {
            if (currentStateEffect != null) {
                RemoveEffect(currentStateEffect);
            }
            currentStateEffect = effectInstance as PlayerStateEffect;
        }
        
        updateList.Add(effectInstance);

        if (effectInstance.effectFx) {
            effectFxList.Add(effectInstance.effectFx);
        }

        effectInstance.OnAddEffect();

        if (effectInstance.WillCancelOnSpecailState && !cancelableEffectList.Contains(effectInstance)) {
            cancelableEffectList.Add(effectInstance);
        }

        UpdateView(type, effectInstance);

        return effectInstance;
    }

    /// <summary>
    /// Plays or stops every tracked effect particle system at once.
    /// </summary>
    public void SetEffectFxEnable(bool enable) {
        foreach (ParticleSystem entry in effectFxList) {
            ParticleSystemPlayHelper.PlayFx(entry, enable);
        }
    }

    /// <summary>
    /// Runs RemoveEffect on every cancelable effect, skipping destroyed entries, then empties the
    /// cancelable list.
    /// </summary>
    public void CancelEffect() {
        foreach (BaseEffect effect in cancelableEffectList) {
            if (effect == null) {
                continue;
            }
            RemoveEffect(effect);
        }
        cancelableEffectList.Clear();
    }

    /// <summary>
    /// Remove the specify effect instance
    /// </summary>
    /// <param name="effectObj"></param>
    public bool RemoveEffect(BaseEffect effectObj) {
        // Returns false unless the instance is registered under its EffectName. On success it runs
        // OnRemoveEffect and drops the instance from both observable lists and the fx list; it
        // does not touch updateList or cancelableEffectList.
        if (!nameDictionary.ContainsKey(effectObj.EffectName))
            return false;

        if (!nameDictionary[effectObj.EffectName].Contains(effectObj))
            return false;

        nameDictionary[effectObj.EffectName].Remove(effectObj);

        effectObj.OnRemoveEffect();

        if (CurrentDisplayEffectList.Contains(effectObj)) {
            CurrentDisplayEffectList.Remove(effectObj);
        }

        if (BoughtEffectList.Contains(effectObj)) {
            BoughtEffectList.Remove(effectObj);
        }

        effectFxList.Remove(effectObj.effectFx);
   
        if (enableDebug) {
            Debug.Log("Remove item effect " + effectObj.EffectName);
        }

        return true;
    }

    /// <summary>
    /// Removes every instance registered under the name at once. The name leaves the dictionary,
    /// each instance leaves updateList and the display slot, and OnRemoveEffect runs for each.
    /// Returns false when the name has no entry.
    /// </summary>
    public bool RemoveEffect(string effectName) {
        List<BaseEffect> list = null;
        if(nameDictionary.ContainsKey(effectName)) {
            list = nameDictionary[effectName];
            nameDictionary.Remove(effectName);

            for (int i = 0; i < list.Count; i++) {
                BaseEffect effectInstance = list[i];
                updateList.Remove(effectInstance);
                if (CurrentDisplayEffectList.Contains(effectInstance)) {
                    CurrentDisplayEffectList.Remove(effectInstance);
                }
                pendingList.Add(effectInstance);
            }

            // pendingList serves as scratch space here and is cleared before returning.
            foreach (BaseEffect effect in pendingList) {
                list.Remove(effect);
                effect.OnRemoveEffect();
            }
            pendingList.Clear();
            return true;
        }
     
        return false;
    }

    /// <summary>
    /// Searches only the ticking effects in updateList, not the name dictionary.
    /// </summary>
    public bool HasEffect(string effectName) {
        foreach (BaseEffect effect in updateList) {
            if (effect.EffectName != effectName)
                continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// On death, kills the items the magnet is pulling, then removes every effect flagged
    /// IsDeadRemove and takes it off updateList. Candidates are collected first because
    /// RemoveEffect edits the dictionary lists being enumerated, which would break the foreach.
    /// </summary>
    public void DeadRemove() {

        ClearMagnetTarget();
     
        List<BaseEffect> deadRemoveList = new List<BaseEffect>();

        foreach (KeyValuePair<string, List<BaseEffect>> entry in nameDictionary) {
            foreach (BaseEffect effect in entry.Value) {
                if (!effect.IsDeadRemove) {
                    continue;
                }
                deadRemoveList.Add(effect);
            }
        }

        for(int i = 0;i < deadRemoveList.Count; i++){
            RemoveEffect(deadRemoveList[i]);
            updateList.Remove(deadRemoveList[i]);
        }
    }
}
