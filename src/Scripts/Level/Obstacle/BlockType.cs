/*
 * Obstacle block kinds with explicit values 0 to 5.
 */
using UnityEngine;

public enum BlockType
{
	NormalStaticBlock = 0,
	RollStaticBlock = 1,
	JumpStaticBlock = 2,
	NormalMoveBlock = 3,
	JumpMoveBlock = 4,
	EventBlock = 5,
}
