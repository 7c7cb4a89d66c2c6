/*
 * A pooled obstacle that holds blocking and jump-over settings, and shows or hides either rootNode
 * or its own object. Kill returns that object to the GameElementController pool when one exists,
 * and otherwise deactivates it. ignoreKillEvent blocks both.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

[DisallowMultipleComponent]
public class Obstacle : MonoBehaviour, IMultipleElement, IRecyclableInstance, IJumpOverElement, IDynamicGroupElement
{
	public BlockType blockType;
	public bool canJumpOver;
	public PlayerController.DeadType effectPlayerDeadType;
	public bool reviveWithSafePoint;
	public bool ignoreKillEvent;
	public GameObject rootNode;
	[Header("Set If Override Safe Spline")]
	public CurvySpline overridedReviveSpline;
	public int elementCount = 1;
	public int safePointDirection = 1;
	private bool markedRecycled;

	public virtual void ActiveInstance()
	{
		// Only an object that has been deactivated at least once is shown again. A fresh instance
		// is left as it is.
		if (!this.markedRecycled)
		{
			return;
		}
		GameObject go = this.rootNode ? this.rootNode : base.gameObject;
		go.SetActive(true);
	}

	public void Kill()
	{
		if (this.ignoreKillEvent)
		{
			return;
		}
		if (GameElementController.Instance)
		{
			// The pool receives the root node when one is set, the same object that GameObject
			// reports.
			GameElementController.Instance.pool.SetFreeObject(this.rootNode ? this.rootNode : base.gameObject);
		}
		else
		{
			this.DeActiveInstance();
		}
	}

	public virtual void DeActiveInstance()
	{
		this.markedRecycled = true;
		GameObject go = this.rootNode ? this.rootNode : base.gameObject;
		go.SetActive(false);
	}

	public int ElementCount
	{
		get
		{
			return this.elementCount;
		}
	}

	public GameObject GameObject
	{
		get
		{
			return this.rootNode ? this.rootNode : base.gameObject;
		}
	}

	public bool CanJumpOver
	{
		get
		{
			return this.canJumpOver;
		}
	}
}
