/*
 * Shows the GameObject at a bound integer index in targets and hides the others. Start creates a
 * binding from sourcePath to the IntValue property and registers it with the nearest data context
 * found from this transform; OnDestroy removes it again.
 */
using UnityEngine;
using Gravity.DataBinding;

public class IntSingleValueBinder : MonoBehaviour
{

    public string sourcePath;
    public GameObject[] targets;
    public bool ignoreOutOfRange;

    IBinding binding;
   
    IDataContext dataContext;
    public int IntValue
    {
        set
        {
            // Out-of-range values either hide every target (ignoreOutOfRange) or log an error and
            // leave the targets as they were; with 3 targets, 3 is out of range, while 1 shows
            // only targets[1].
            if (value < 0 || value >= targets.Length)
            {
                if (ignoreOutOfRange)
                {
                    for (int i = 0; i < targets.Length; ++i)
                    {
                        if (targets[i] != null)
                            targets[i].SetActive(false);
                    }
                }
                else
                {
                    Debug.LogError("value out of range " + value, this);
                }
                return;
            }
            for (int i = 0; i < targets.Length; ++i)
            {
                if (targets[i] != null)
                    targets[i].SetActive(false);
            }
            if (targets[value] != null)
                targets[value].SetActive(true);
        }
    }

    void Start()
    {
        CreateBinding();
        dataContext = BindingUtility.FindDataContext(this.transform);
        if (dataContext == null)
            Debug.LogError("Failed to find DataContext");
        else
        {
            dataContext.AddBinding(binding);
        }
    }

    void OnDestroy()
    {
        if (dataContext != null)
            dataContext.RemoveBinding(binding);
    }

    void CreateBinding()
    {
        // The string matches this class's IntValue property, the member the binding writes to.
        binding = new Binding(sourcePath, this, "IntValue");
    }

}
