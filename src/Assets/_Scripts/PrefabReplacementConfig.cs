/*
 * Asset that lists pairs of prefabs, each source paired with a target.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabReplacementConfig : ScriptableObject {
    [System.Serializable]
    public class Item {
        public GameObject source;
        public GameObject target;
    }

    public List<Item> itemList;
}
