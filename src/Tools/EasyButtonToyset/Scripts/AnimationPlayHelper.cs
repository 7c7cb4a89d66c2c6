using System.Collections;
using UnityEngine;

/// <summary>
/// Restarts a named Animator state from its beginning whenever the object is enabled, optionally
/// after delayTime seconds, and on demand through ResetAnimation.
/// </summary>
public class AnimationPlayHelper : MonoBehaviour {
	/// <summary>
	/// 动画状态名
	/// </summary>
	public string animationStateName;
	/// <summary>
	/// 动画所在层
	/// </summary>
	public int layerIndex = 0;
	/// <summary>
	/// 动画对象
	/// </summary>
	public Animator animator;

	[Header("Delay")]
	public bool enableDelay;
	public float delayTime = 0.3f;

	void OnEnable () {
		if (animator == null) {
			animator = GetComponent<Animator> ();
		}
		if(enableDelay)
		{
			StartCoroutine (DelayExe ());
		}
		else
		{
			animator.Play (animationStateName, layerIndex, 0);
			// Update(0) evaluates the new state at once, so the first pose shows this frame
			// instead of the next.
			animator.Update (0);
		}
	}

	public void ResetAnimation()
	{
		if (animator == null) {
			animator = GetComponent<Animator> ();
		}
		animator.Play (animationStateName, layerIndex, 0);
		animator.Update (0);
	}

	IEnumerator DelayExe()
	{
		// WaitForSeconds uses scaled time, and the coroutine stops if the object is disabled
		// before it finishes.
		yield return new WaitForSeconds (delayTime);
		animator.Play (animationStateName, layerIndex, 0);
		animator.Update (0);
	}
}
