/*
 * Binds a UnityEvent<bool> from the data context at sourcePath to this component's TriggerEvent,
 * then plays or stops fx whenever that event fires. Start finds the context and applies initEnable
 * once, and OnDestroy removes the binding.
 */
using UnityEngine;
using Gravity.DataBinding;
using UnityEngine.Events;

public class EnableParticleBinder : MonoBehaviour
{
    public bool initEnable = false;
    public string sourcePath;
    public ParticleSystem fx;

    private UnityEvent<bool> triggerEvent;
    private IBinding binding;
    private IDataContext dataContext;

    public UnityEvent<bool> TriggerEvent
    {
        set
        {
            if (triggerEvent != null)
            {
                // A new delegate for the same method on the same object matches the earlier
                // listener, so the old hook is removed before the new event is hooked.
                triggerEvent.RemoveListener(new UnityAction<bool>(SetTrigger));
            }

            if (value != null)
            {
                value.AddListener(new UnityAction<bool>(SetTrigger));
            }
            triggerEvent = value;
        }
    }

    void Start()
    {
        if (fx == null)
        {
            // Falls back to a ParticleSystem on this object when none is assigned.
            fx = this.GetComponent<ParticleSystem>();
        }

        binding = new Binding(sourcePath, this, "TriggerEvent");
        dataContext = BindingUtility.FindDataContext(this.transform);
        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext");
        }
        else
        {
            dataContext.AddBinding(binding);
        }

        SetTrigger(initEnable);
    }

    void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(binding);
        }
    }

    private void SetTrigger(bool value)
    {
        ParticleSystemPlayHelper.PlayFx(this.fx, value);
    }
}
