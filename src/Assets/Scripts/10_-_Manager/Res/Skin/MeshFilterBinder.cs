/*
 * Switches the MeshFilter's mesh by index: a binding from sourcePath writes an int into IntValue,
 * which picks the matching entry of targets. The binding is made in Start, registered with the
 * nearest data context found from this transform, and removed again in OnDestroy.
 */
using UnityEngine;
using Gravity.DataBinding;

[RequireComponent(typeof(MeshFilter))]
public class MeshFilterBinder : MonoBehaviour
{
	public string sourcePath;
	public Mesh[] targets;
	private IBinding binding;
	private IDataContext dataContext;
    private MeshFilter meshFilter;

    void Start()
	{
		CreateBinding();
		
		dataContext = BindingUtility.FindDataContext(transform);

		if(dataContext == null)
		{
			Debug.LogError("Failed to find DataContext");
			return;
		}
		dataContext.AddBinding(binding);
	}
	
	void OnDestroy()
	{
		if(dataContext != null)
		{
			dataContext.RemoveBinding(binding);
		}
	}
	
	void CreateBinding()
	{
        meshFilter = GetComponent<MeshFilter>();
		// The binding writes into the IntValue property by name, so renaming it breaks the link.
		binding = new Binding(sourcePath, this, "IntValue");
	}

    public int IntValue
    {
        set 
        {
            // A negative or too-large index, e.g. 3 with three targets, is logged and leaves the
            // current mesh in place.
            if (value < 0 || value >= targets.Length)
            {
                Debug.LogError("value out of range "+value, this);
                return;
            }
            if (targets[value] == null)
            {
                Debug.LogError("targets[value] is null." + value);
                return;
            }
            meshFilter.mesh = targets[value];
        }
    }
}
