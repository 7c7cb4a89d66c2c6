/*
 * Simulates a timed task by advancing progress in stepNumber equal waits spread over duration
 * seconds.
 */
using System.Collections;
using UnityEngine;

public class DummyTask : MonoBehaviour, ITask
{
	public int stepNumber;
	public float duration;

	private float progress;
	private bool done;

	public float Progress
	{
		get
		{
			return progress;
		}
	}

	public bool IsDone
	{
		get { return done; }
	}

	public void StartTask()
	{
		StartCoroutine(DoWork());
	}

	IEnumerator DoWork()
	{
		// Example: duration 2 and stepNumber 4 wait 0.5 s per step while progress reads 0, 0.25,
		// 0.5 and 0.75, then 1. With stepNumber 0 the loop is skipped and the task finishes at
		// once.
		var delta = duration / stepNumber;
		for (var i = 0; i < stepNumber; ++i)
		{
			progress = (float)i / (float)stepNumber;
			yield return new WaitForSeconds(delta);
		}
		progress = 1f;
		done = true;
	}
}
