/*
 * Component that only holds a root Transform reference, set in the inspector.
 */
using UnityEngine;

public class GameElementRemodifier : MonoBehaviour {


    public Transform rootNode;
}
