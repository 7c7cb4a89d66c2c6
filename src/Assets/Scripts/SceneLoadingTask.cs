/*
 * Loads the scene named by sceneName asynchronously with activation held back. Update then allows
 * activation once loading reaches 0.9 and marks the task done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoadingTask : MonoBehaviour, ITask
{
	public bool enableDebug;

	/// <summary>
	/// Must be set before StartTask, since LoadScene reads it immediately.
	/// </summary>
	internal string sceneName;

	private bool done;
	private AsyncOperation async;

	public float Progress
	{
		get
		{
			if (done)
			{
				return 1f;
			}
			// Unity's async progress stops at 0.9 while activation is disallowed, so adding 0.1
			// maps that point to 1. For example, 0.45 reports 0.55.
			var progress = Mathf.Clamp01(async.progress + 0.1f);
			return progress;
		}
	}

	public bool IsDone
	{
		get { return done; }
	}

	void Update()
	{
		if (async != null)
		{
			var allow = async.progress >= 0.9f;
			if (allow && !done)
			{
				if (enableDebug)
				{
					Debug.LogFormat("Activate scene {0}", sceneName);
				}
				async.allowSceneActivation = true;
				done = true;
			}
		}
	}

	public void StartTask()
	{
		StartCoroutine(LoadScene());
	}

	IEnumerator LoadScene()
	{
		Application.backgroundLoadingPriority = ThreadPriority.High;
        async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
		async.allowSceneActivation = false;
		yield return async;
	}
}
