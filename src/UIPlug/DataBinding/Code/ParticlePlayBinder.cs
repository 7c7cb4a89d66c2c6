/*
 * Plays or stops a particle system when a bound bool event fires: the binding hands a
 * UnityEvent<bool> to TriggerEvent, which moves the SetTrigger listener onto it. A true value also
 * restarts the animator's stateName from its beginning. With isUseDelayTime the effect object
 * stays hidden, is shown on each trigger and is hidden again delayTime seconds later.
 */
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class ParticlePlayBinder : MonoBehaviour
{
	public string sourcePath;
	public ParticleSystem fx;
	public bool isUseDelayTime;
	public float delayTime;
    public Animator animator;
    public string stateName;
	private UnityEvent<bool> triggerEvent;
	private IBinding binding;
	private IDataContext dataContext;

	public UnityEvent<bool> TriggerEvent
	{
		set
		{
			if (triggerEvent != null)
			{
				triggerEvent.RemoveListener(SetTrigger);
			}
			if (value != null)
			{
				value.AddListener(SetTrigger);
			}
			triggerEvent = value;
		}
	}

	void Start()
	{
		binding = new Binding(sourcePath, this, "TriggerEvent");
		dataContext = BindingUtility.FindDataContext(transform);

		if (dataContext == null)
		{
			Debug.LogError("Failed to find DataContext");
		}
		else
		{
			dataContext.AddBinding(binding);
		}
		if (isUseDelayTime)
		{
			fx.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		if (dataContext != null && binding != null)
		{
			dataContext.RemoveBinding(binding);
		}
		// Setting null removes the listener from the current event.
		TriggerEvent = null;
	}

	private void SetTrigger(bool value)
	{
		if (isUseDelayTime && !fx.gameObject.activeInHierarchy)
		{
			fx.gameObject.SetActive(true);
		}

		ParticleSystemPlayHelper.PlayFx(fx, value);

        if (value && animator)
        {
            animator.Play(stateName, 0, 0);
            // Update(0) applies the restarted state in the same frame.
            animator.Update(0);
        }


		if (isUseDelayTime)
		{
			StartCoroutine(DelayExe());
		}
	}

	IEnumerator DelayExe()
	{
		yield return new WaitForSeconds(delayTime);
		fx.gameObject.SetActive(false);
	}
}
