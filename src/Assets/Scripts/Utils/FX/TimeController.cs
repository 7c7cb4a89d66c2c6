/*
 * Combines named time-scale factors into Unity's global Time.timeScale. Each caller adds or
 * replaces a factor under its own name, and the product of all registered factors is applied after
 * every change. A static instance is set in Awake and cleared on disable. When that instance is
 * absent, GetInstance finds one by searching the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeController : MonoBehaviour
{
	//开启DEBUG
	public bool enableDebug;
	Dictionary<string,float> timeScaleDictionary = new Dictionary<string,float>();

	float timeScale;

    private static TimeController instance = null;

    public static TimeController GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(TimeController)) as TimeController;
            if (instance == null)
            {
                Debug.Log("Can not find TimeController instance");
            }
        }
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Clearing the static here makes GetInstance search the scene again on its next call.
    /// </summary>
    void OnDisable()
    {
        instance = null;
    }

	/// <summary>
	/// 设置时间缩放系数
	/// </summary>
	public void SetTimeScale(string name, float scaleFactor)
	{
		if(!timeScaleDictionary.ContainsKey(name))
		{
			timeScaleDictionary.Add(name,scaleFactor);
		}
		else
			timeScaleDictionary[name] = scaleFactor;

        UpdateTimeScale();
	}

	/// <summary>
	/// 消除之前的时间缩放系数
	/// </summary>
	public void RemoveTimeScale(string name)
	{
		if(!timeScaleDictionary.ContainsKey(name))
		{
			Debug.LogWarning("Unknown time scale name: " + name, gameObject);
			return;
		}

		timeScaleDictionary.Remove(name);

        UpdateTimeScale();
	}

    private void UpdateTimeScale()
    {
        // With factors 0.5 and 0.2, the scale is 0.1. With no factors registered, the scale
        // returns to 1.
        timeScale = 1;

        foreach (var id in timeScaleDictionary)
        {
            timeScale *= id.Value;
        }

        Time.timeScale = timeScale;

        if (enableDebug)
        {
            Debug.Log("TimeScale changed: " + timeScale, gameObject);
        }
    }
}
