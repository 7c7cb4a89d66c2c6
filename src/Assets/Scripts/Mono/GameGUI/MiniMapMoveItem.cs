/*
 * Binds a 0–1 ratio from sourcePath into Ratio, which places moveItem on the line between the
 * local positions of startPoint and endPoint and copies the ratio into fillImage when one is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Gravity.DataBinding;

public class MiniMapMoveItem : MonoBehaviour {
    public string sourcePath;
    public Image fillImage;
    public Transform moveItem;
    public Transform startPoint;
    public Transform endPoint;

    float ratio;
    List<IBinding> bindingList;
    IDataContext dataContext;

    public float Ratio
    { 
        get { return ratio; }
        set
        {
            // ratio starts at 0, so a first bound value of 0 leaves moveItem where it is.
            if(ratio == value)
            {
                return;
            }
            ratio = value;
            // Vector3.Lerp clamps the ratio to 0–1, and y is rounded to a whole unit.
            Vector3 v3 = Vector3.Lerp(startPoint.localPosition, endPoint.localPosition, ratio);
            v3.y = Mathf.Round(v3.y);
            moveItem.localPosition = v3;
            if(fillImage)
            {
                fillImage.fillAmount = ratio;
            }

        }
    }

	// Use this for initialization
	void Start () {
        CreateBinding();
        dataContext = BindingUtility.FindDataContext(transform);
        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext");
            return;
        }

        dataContext.AddBinding(bindingList);
    }

    void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(bindingList);
        }
    }

    void CreateBinding()
    {
        bindingList = new List<IBinding>();
        Binding binding = new Binding(sourcePath, this, "Ratio");
        bindingList.Add(binding);
    }
}
