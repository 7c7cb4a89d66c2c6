/*
 * Publishes this object's RectTransform to the source at sourcePath, pushing from target to source
 * once, in the first LateUpdate.
 */
using UnityEngine;
using Gravity.DataBinding;

public class RectTransformPositionBinder : MonoBehaviour
{

    public string sourcePath;

    Binding binding;
    IDataContext dataContext;
    RectTransform positionReference;
    bool init;

    public RectTransform PositionReference
    {
        get { return positionReference; }
        set
        {
            positionReference = value;
        }
    }

    void Start()
    {
        CreateBinding();

        dataContext = BindingUtility.FindDataContext(transform);
        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext");
        }
        else
        {
            dataContext.AddBinding(binding);
        }
        // Set after the binding is added but before the first LateUpdate, so the push carries the
        // RectTransform rather than null.
        PositionReference = GetComponent<RectTransform>();
        
    }

    void LateUpdate()
    {
        // The init flag limits the push to a single frame.
        if (init)
            return;
        binding.UpdateSource();
        init = true;
    }
    
    void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(binding);
        }
    }

    private void CreateBinding()
    {
        binding = new Binding(sourcePath, this, "PositionReference");
    }
}
