/*
 * Shows one particle effect chosen by a bound string. The value is looked up by GameObject name
 * among fxList, and an instance from ParticlePool is parented here with localScale and quaternion
 * applied. A new value first recycles the current instance, and a null or unknown name leaves
 * nothing playing. The binding is registered in Start, and it is removed in OnDestroy along with
 * any live instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Gravity.DataBinding;

public class UIParticleNameBinder : MonoBehaviour {

    public string sourcePath;

    public List<GameObject> fxList;

    public Vector3 localScale = new Vector3(120, 120, 120);

    [Rotation]
    public Quaternion quaternion;

    private IBinding binding;
    private IDataContext dataContext;

    private GameObject currentItem;

    private Dictionary<string, GameObject> fxDic;

    private string stringValue;
    public string StringValue
    {
        set 
        {
            // Repeating the current value does not restart the effect.
            if (stringValue != value)
            {
                stringValue = value;
                PlayParticleItem();
            }
        }
    }

    void Awake()
    {
        fxDic = new Dictionary<string, GameObject>();
        foreach (GameObject gameObj in fxList)
        {
            // Names must be unique; a duplicate makes Dictionary.Add throw.
            fxDic.Add(gameObj.name, gameObj);
        }
    }

    void Start()
    {
        CreateBinding();

        dataContext = BindingUtility.FindDataContext(transform);

        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext" , gameObject);
            return;
        }

        dataContext.AddBinding(binding);
    }

    void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(binding);
        }

        if (ParticlePool.Instance != null && currentItem != null)
        {
            ParticlePool.Instance.RecycleFx(currentItem);
        }
    }

    void CreateBinding()
    {
        if (!string.IsNullOrEmpty(sourcePath))
        {
            binding = new Binding(sourcePath, this, "StringValue");
        }
    }

    void PlayParticleItem()
    {
        if (currentItem != null)
        {
            ParticlePool.Instance.RecycleFx(currentItem);
            currentItem = null;
        }

        GameObject particleItem = null;
        if(stringValue == null || !fxDic.TryGetValue(stringValue, out particleItem))
        {
            return;
        }

        currentItem = ParticlePool.Instance.CreateFx(particleItem);

        // Assigning parent keeps the world transform, which is why local position, scale and
        // rotation are all set afterwards.
        currentItem.transform.parent = transform;
        currentItem.transform.localPosition = Vector3.zero;
        currentItem.transform.localScale = localScale;
        currentItem.transform.localRotation = quaternion;
    }
}
