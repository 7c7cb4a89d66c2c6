/*
 * Resizes its RectTransform along one axis to show a bound 0–1 fill, using the size found in Start
 * as the full size. The binding targets FillAmount, which lerps the chosen axis and keeps the
 * other at full size. revert mirrors the fill.
 */
using UnityEngine;
using System.Collections.Generic;
using Gravity.DataBinding;

public class MaskFillBinder : MonoBehaviour
{
    public bool revert;

    public bool isHorizontal;
    public string fillAmountSourcePath;

    RectTransform rectTransform;
    List<IBinding> bindingList;
    IDataContext dataContext;

    float fillAmount;

    public float FillAmount
    {
        get { return fillAmount; }
        set
        {
            fillAmount = value;
            Vector2 v = Vector2.zero;
            if (isHorizontal)
            {
                // Lerps from 1 rather than 0: width 200 and fill 0.25 give 50.75, or 150.25 with
                // revert. Mathf.Lerp clamps the fill to 0–1.
                v.x = Mathf.Lerp(1, width, revert ? 1 - fillAmount : fillAmount);
                v.y = height;
            }
            else
            {
                v.x = width;
                v.y = Mathf.Lerp(1, height, revert ? 1 - fillAmount : fillAmount);
            }
            rectTransform.sizeDelta = v;
        }
    }

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // The full size must be read before InitFill, which overwrites sizeDelta.
        width = rectTransform.sizeDelta.x;
        height = rectTransform.sizeDelta.y;
        InitFill();
        CreatBinding();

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


    float width;
    float height;
    void InitFill()
    {
        Vector2 v = Vector2.zero;
        if (isHorizontal)
        {
            // Starting from 0, the initial fill of 0 collapses the axis, or leaves it at full size
            // when revert is set.
            v.x = Mathf.Lerp(0, width, revert ? 1 - fillAmount : fillAmount);
            v.y = height;
        }
        else
        {
            v.x = width;
            v.y = Mathf.Lerp(0, height, revert ? 1 - fillAmount : fillAmount);
        }
        rectTransform.sizeDelta = v;
    }

    private void CreatBinding()
    {
        bindingList = new List<IBinding>();
        Binding binding = new Binding(fillAmountSourcePath, this, "FillAmount");
        bindingList.Add(binding);
    }

}
