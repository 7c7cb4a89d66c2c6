/*
 * Loads a background prefab by name through Resources.LoadAsync and places an instance as the
 * first child of bgParent, replacing the previous one. Setting BgPrefabName to a new non-empty
 * name starts the load. The coroutine hands the loaded prefab to SetupBG, which destroys the old
 * instance, parents the new one and asks the nearest GridLayoutGroup up the hierarchy to rebuild
 * its layout. The page and node properties only store values.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoryModelLoadBg : MonoBehaviour, IStoryModelPage {

    private const string bgPath = "";
    public Transform bgParent;
    public bool debug;

    [SerializeField]
    private string bgPrefabName;

    private GameObject currentBgObj;
    private LayoutGroup layoutGroup;
    private RectTransform layoutGroupRectTransform;

    private UnityEvent rollDoneEvent = new UnityEvent();

    public string BgPrefabName
    {
        get { return bgPrefabName; }
        set
        {
            if (!string.IsNullOrEmpty(value) && !bgPrefabName.Equals(value))
            {
                bgPrefabName = value;
                LoadBg();
            }
            
        }
    }
	public int CurrentPage{get;set;}
	public int CurrentNode{get;set;}
    public int ContentChildCount
    {
        get;
        set;
    }
    public UnityEvent RollDoneEvent
    {
        get { return rollDoneEvent; }
    }

    void Start()
    {
        if (bgParent == null)
        {
            bgParent = transform;
        }

        layoutGroup = FindTransformWithComponent<GridLayoutGroup>(transform);
        if (layoutGroup != null)
        {
            layoutGroupRectTransform = layoutGroup.GetComponent<RectTransform>();
        }
            
        // With debug set, the serialized name is loaded at Start without waiting for a bound
        // value.
        if (debug)
        {
            LoadBg();
        }

		SetLayoutGroupDirty();
    }

	void SetLayoutGroupDirty()
	{
		if(layoutGroup != null && layoutGroupRectTransform != null && layoutGroup.IsActive())
		{
			LayoutRebuilder.MarkLayoutForRebuild(layoutGroupRectTransform);
		}
	}

    void LoadBg()
    {
        GetBgPrefabAsync(bgPrefabName, SetupBG);
    }

    void SetupBG(GameObject prefab)
    {
        // A failed load yields null, and the current background stays.
        if (prefab == null)
        {
            return;
        }
		if (currentBgObj != null)
			Destroy(currentBgObj);
		currentBgObj = Instantiate(prefab) as GameObject;
		currentBgObj.transform.SetParent(bgParent,false);
		// As the first sibling it draws behind the other children of bgParent.
		currentBgObj.transform.SetAsFirstSibling();
        SetLayoutGroupDirty();
    }

    void GetBgPrefabAsync(string name, Action<GameObject> callback)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        // The path is the name prefixed by bgPath, resolved relative to a Resources folder.
        string path = bgPath + name;
        StartCoroutine(LoadPrefabAsync(path, callback));
    }
   
    System.Collections.IEnumerator LoadPrefabAsync(string path, Action<GameObject> callBack)
    {
        ResourceRequest request = Resources.LoadAsync(path, typeof(GameObject));
        yield return request;
        GameObject modelPrefab = request.asset as GameObject;
		if(callBack != null)
        	callBack(modelPrefab);
    }

	/// <summary>
	/// Walks from current up through its parents and returns the first component of type T found,
	/// or default(T) when none has one.
	/// </summary>
	public static T FindTransformWithComponent<T>(Transform current)
	{
		T go = default(T);
        while (current != null)
        {
            go = current.GetComponent<T>();
            if (go != null)
            {
                break;
            }
            current = current.parent;
        }
		return go;
	}

    public void ScrollPage()
    {

    }
}
