using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The layout of a map canvas (a chapter's scrolling scene): its height and the nodes placed on it, each with
/// its position, its index on the map and the JSON metadata that NodeMetadata wrote for it.
/// </summary>
public class CanvasData : ScriptableObject
{
    [Serializable]
    public class Node
    {
        /// <summary>The node's index on the map (the level node's order in its chapter).</summary>
        public int index;

        /// <summary>Where the node stands on the canvas.</summary>
        public Vector2 anchoredPosition;

        /// <summary>What the node shows.</summary>
        public GameObject prefab;

        /// <summary>The node's metadata as JSON (NodeMetadata.GetJson), empty for a plain picture.</summary>
        public string metadata;
    }

    /// <summary>The canvas height.</summary>
    public float height;

    public List<Node> nodeList = new List<Node>();
}
