/*
 * Holds the target Transform that AutoMoveTargetPosition finds by walking up its parents.
 */
using UnityEngine;

public class AutoMoveTargetPositionContainer : MonoBehaviour {
	public	Transform	target;
}
