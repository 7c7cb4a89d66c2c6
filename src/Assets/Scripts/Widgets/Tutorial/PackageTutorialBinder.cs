/*
 * Tutorial item for a package view that registers itself with the tutorial guide manager and
 * reports its stage state. Registration first happens in Init, which runs from the first Update.
 * OnEnable retries registration and OnDisable drops it, and the related objects are hidden while
 * registered. Setting EnableTutorial to true counts the step, pops the item through PopManager for
 * its condition and package type, and reports to the manager. Several other ITutorialItem members
 * return fixed values or ignore assignments.
 */
using System.Collections.Generic;
using Gravity.DataBinding;
using UnityEngine;
using Gravity.IxvoVia;

public class PackageTutorialBinder : MonoBehaviour, ITutorialItem
{
    public GuideStageType stage;
    public GuideStepType step;

    public int waitFrameCount = 2;
    public Camera canvasCamera;

    public bool isConditionTutorial;
    public ConditionTutorialStage conditionStage;
    public TutorialItemBinder.ConditionCheck conditioncCheck;

    public bool enableHightLight;
    public bool onlyApplyFirstChild;
    public ContentPosition contentPosition;
    public PackageCategoryFlag packageType;

    public PopupCondition Condition = PopupCondition.Other;
    public GameObject[] relateItems;
    public ContentPosition ContentPosition { get { return contentPosition; } }

    private int currentValue;
    private bool enableTutorial;

    private IDataContext dataContext;
    private List<IBinding> bindingList;

    private bool registerSuccess;
    private bool init;
    public GuideStageType Stage { get { return this.stage; } }

    public GuideStepType Step { get { return this.step; } }

    public int CurrentValue
    {
        get { return this.currentValue; }
        set
        {
            if (this.currentValue == value)
            {
                return;
            }
            this.currentValue = value;
        }
    }

    public bool EnableTutorial
    {
        get { return this.enableTutorial; }
        set
        {
            // Only a change from false to true pops and reports. Setting true again does nothing,
            // and setting false just clears the flag.
            if (this.enableTutorial == value)
            {
                return;
            }
            this.enableTutorial = value;
            if (this.enableTutorial)
            {
                this.CurrentValue++;
                PopManager.Instance.PopItem(this.Condition, this.packageType);
                TutorialGuideManagerIxvoVia.Instance.CompleteTutorialStageState(this, false);
            }
        }
    }

    public string Content { get {return string.Empty; } set{} }

    public int ExtraConditionValue { set {} }

    public KPICompleteFunction CompleteFunction {set{} }

    public bool IsConditionTutorial { get { return this.isConditionTutorial; } }

    public ConditionTutorialStage ConditionStage { get { return this.conditionStage; } }

    public bool DisableView { get { return true; } }

    public bool EnableHightLight { get {return false;} set {} }

    public bool IsSameExtraCondition(int value){return true;}

    void Start()
    {
        // The data context is found in Start, before the first Update runs Init, which depends on
        // it.
        this.dataContext = BindingUtility.FindDataContext(this.transform);
    }

    void OnDestroy()
    {
        if (this.dataContext != null)
        {
            this.dataContext.RemoveBinding(this.bindingList);
        }
    }

    private void OnEnable()
    {
        // Before Init has run, OnEnable does nothing, leaving the first registration to Init.
        if (!init)
        {
            return;
        }
        if (registerSuccess)
        {
            return;
        }
        if (TutorialGuideManagerIxvoVia.Instance)
        {
            this.registerSuccess = TutorialGuideManagerIxvoVia.Instance.RegisterTutorialChildNode(this);
        }
        // Related items are shown when registration fails and hidden when it succeeds.
        foreach (var item in relateItems)
        {
            item.SetActive(!registerSuccess);
        }
    }

    private void OnDisable()
    {
        // Unregisters only when registered, and clears the flag so OnEnable will register again.
        if (!registerSuccess)
        {
            return;
        }
        if (TutorialGuideManagerIxvoVia.Instance)
        {
            TutorialGuideManagerIxvoVia.Instance.UnRegisterTutorialChildNode(this);
        }
        registerSuccess = false;
    }

    void Update()
    {

        Init();
    }

    private void Init()
    {
        // Runs once; if registration fails here, only a later OnEnable tries again.
        if (init) return;
        init = true;
        
        if (this.canvasCamera == null)
        {
            this.canvasCamera = this.FindCanvasCamera(this.transform);
        }

        // This same list instance is removed from the data context in OnDestroy.
        this.bindingList = new List<IBinding>();
        if (this.dataContext == null)
        {
            Debug.LogError("Failed to find DataContext", this.gameObject);
        }
        else
        {
            this.dataContext.AddBinding(this.bindingList);
        }

        if (!registerSuccess)
        {
            this.registerSuccess = TutorialGuideManagerIxvoVia.Instance.RegisterTutorialChildNode(this);
        }
        // When registration fails here, the related items are left as they are.
        if (registerSuccess)
        {
            foreach(var item in relateItems)
            {
                item.SetActive(!this.registerSuccess);
            }
        }
    }

    /// <summary>
    /// Walks up the parents to the first canvas that is a root canvas and returns its world camera,
    /// or null when the walk reaches the top without one.
    /// </summary>
    private Camera FindCanvasCamera(Transform current)
    {
        Canvas canvas = null;
        while (current != null)
        {
            canvas = current.GetComponent<Canvas>();
            if (canvas != null && canvas.isRootCanvas)
            {
                break;
            }
            current = current.parent;
        }

        return canvas ? canvas.worldCamera : null;
    }
}
