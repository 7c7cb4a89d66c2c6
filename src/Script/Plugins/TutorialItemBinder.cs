/*
 * Connects a UI element to the tutorial manager singleton through data bindings. Start finds the
 * data context. Init runs once, from Update or after waitFrameCount frames when
 * onlyApplyFirstChild is set. It binds valuePath to CurrentValue and extraConditionPath to
 * ExtraValue, registers with the manager and evaluates extraCondition. Incoming values then
 * re-evaluate the condition against extraConditionValue through completeFunc and ask the manager
 * to refresh or complete the stage. Setting EnableTutorial or EnableHightLight saves or restores
 * the element's parent, sibling index, layers, position and scale, and LateUpdate keeps a moved
 * element over its saved spot.
 */
using UnityEngine;
using UnityEngine.UI;
using Gravity.DataBinding;
using System.Collections;
using System.Collections.Generic;
using Gravity.IxvoVia;
using System;


public class TutorialItemBinder : MonoBehaviour, ITutorialItem
{
    public GuideStageType stage;
    public GuideStepType step;
    public string valuePath;
    public string extraConditionPath;
    public Text contentText;
    public Camera canvasCamera;
    public Transform targetView;
    public GameObject[] trueTargets;
    public GameObject[] falseTargets;
    public bool disableTutorialView;
    public bool useTransparentMask = false;
    public bool isConditionTutorial = false;
    public ConditionTutorialStage conditionStage;
    public bool onlyContent = false;
    /// <summary>
    /// After a successful registration, the pivot is made the first sibling and the pivot's parent
    /// is moved to local position zero.
    /// </summary>
    public bool setAtFirstSlibiling = false;

    /// <summary>
    /// With onlyApplyFirstChild, only the binder whose pivot sits at sibling index 0 registers or
    /// takes extra values. SetToTutorialPanel also reads the pivot to find a layout group.
    /// </summary>
    [Header("Must set when onlyApplyFirstChild")]
    public Transform pivot;

   
    public ConditionCheck conditioncCheck = ConditionCheck.Equal;
    /// <summary>
    /// Read by IsSameExtraCondition, with the last received extra value on the right-hand side of
    /// the comparison.
    /// </summary>
    public enum ConditionCheck
    {
        Equal,
        GreaterEqual,
        LessEqual
    }
    public bool enableHightLight = false;
    public bool onlyApplyFirstChild = false;
    public ContentPosition ContentPosition
    {
        get { return contentPosition; }
    }
    public GuideStageType Stage
    {
        get { return stage; }
    }
    public GuideStepType Step
    {
        get { return step; }
    }
    




    private int currentValue;
    private bool enableTutorial = false;
    private string content;
    private Func<bool> conditionFunc = null;
    public Func<bool> ConditionFunc
    {
        get { return conditionFunc; }
        set { conditionFunc = value; }
    }

    /// <summary>
    /// True when the extra condition holds. CurrentValue changes reach the manager only while it is
    /// true.
    /// </summary>
    private bool extraCondition = false;
    private int extraConditionValue;

    private KPICompleteFunction completeFunc;


    private int layerIndex;
    private int fxLayerIndex;
    private int sliblingIndex;
    /// <summary>
    /// Last value received through ExtraValue. extraConditionValue is the threshold it is compared
    /// with.
    /// </summary>
    private int runingTimeExtraValue;

    public int CurrentValue
    {
        get
        {
            return currentValue;
        }
        set
        {
            // Repeated values are ignored, so the manager hears only real changes.
            if (currentValue == value)
                return;
            currentValue = value;

            if (!extraCondition)
                return;

            TutorialGuideManagerIxvoVia.Instance.CompleteTutorialStageState(this, false);
        }
    }
    public int ExtraValue
    {
        get { return extraConditionValue; }
        set
        {
            // A binder whose pivot is not first drops the value and keeps its previous runtime
            // value.
            if (onlyApplyFirstChild) {
                if (pivot.GetSiblingIndex() != 0) {
                    return;
                }
            }

            runingTimeExtraValue = value;
            extraCondition = false;
            // Registration state is captured before this call can register. A binder that
            // registers here is not refreshed in the same call, and only already registered
            // binders are refreshed below.
            var orgRegisterSuccess = registerSuccess;
            if (gameObject.activeInHierarchy && !registerSuccess) {
                registerSuccess = TutorialGuideManagerIxvoVia.Instance.RegisterTutorialChildNode(this);
                if (setAtFirstSlibiling && registerSuccess) {
                    pivot.parent.localPosition = Vector3.zero;
                    pivot.SetAsFirstSibling();
                }
            }

            // Same comparison as RecalculateCondition but with the incoming value. For example,
            // Less with a threshold of 5 gives true for 3 and false for 5. An unlisted value
            // leaves the condition false.
            switch (completeFunc)
            {
                case KPICompleteFunction.Never:
                    extraCondition = false;
                    break;
                case KPICompleteFunction.Less:
                    if (value < extraConditionValue)
                        extraCondition = true;
                    break;
                case KPICompleteFunction.LessEqual:
                    if (value <= extraConditionValue)
                        extraCondition = true;
                    break;
                case KPICompleteFunction.Greater:
                    if (value > extraConditionValue)
                        extraCondition = true;
                    break;
                case KPICompleteFunction.GreaterEqual:
                    if (value >= extraConditionValue)
                        extraCondition = true;
                    break;
                case KPICompleteFunction.Equal:
                    if (value == extraConditionValue)
                        extraCondition = true;
                    break;
                case KPICompleteFunction.NotEqual:
                    if (value != extraConditionValue)
                        extraCondition = true;
                    break;
                case KPICompleteFunction.Always:
                    extraCondition = true;
                    break;
                default:
                    break;
            }

            if (orgRegisterSuccess)
            {
                if (isConditionTutorial)
                {
                    TutorialGuideManagerIxvoVia.Instance.RefreshConditionTutorialState(this);
                }
                else
                {
                    TutorialGuideManagerIxvoVia.Instance.RefreshTutorialStageState(this);
                }
            }
        }
    }


    public bool EnableTutorial
    {
        get { return enableTutorial; }
        set
        {
            if (enableTutorial == value)
                return;
            enableTutorial = value;
            // trueTargets are shown while the tutorial is on and falseTargets while it is off.
            // Setting the current value again does nothing.
            foreach (var target in trueTargets)
            {
                target.SetActive(enableTutorial);
            }
            foreach (var target in falseTargets)
            {
                target.SetActive(!enableTutorial);
            }
            SetToTutorialPanel(enableTutorial);
        }
    }
    public string Content
    {
        get { return content; }
        set
        {
            if (content == value)
                return;
            content = value;
            // A null or empty content leaves the previous label text in place.
            if (contentText && !string.IsNullOrEmpty(content))
            {
                contentText.text = content;
            }
        }
    }
    public int ExtraConditionValue
    {
        get { return extraConditionValue; }
        set { extraConditionValue = value; }
    }
    public KPICompleteFunction CompleteFunction
    {
        set
        {
            completeFunc = value;
            // Recalculates only while the condition is false, so a condition that already holds is
            // not cleared by a new function.
            if (!extraCondition)
                RecalculateCondition();
        }
    }
    /// <summary>
    /// With GreaterEqual and a runtime value of 7, an argument of 5 gives true and 9 gives false.
    /// LessEqual is the mirror case.
    /// </summary>
    public bool IsSameExtraCondition(int value)
    {
        switch (conditioncCheck)
        {
            case ConditionCheck.Equal:
                return value == runingTimeExtraValue;
            case ConditionCheck.GreaterEqual:
                return value <= runingTimeExtraValue;
            case ConditionCheck.LessEqual:
                return value >= runingTimeExtraValue;
        }

        return false;
    }

    public bool IsConditionTutorial
    {
        get { return isConditionTutorial; }
    }
    public ConditionTutorialStage ConditionStage
    {
        get { return conditionStage; }
    }

    public bool EnableHightLight
    {
        get
        {
            return enableHightLight;
        }
        set
        {
            // The inspector flag gates the setter, which passes the value to SetHighLight without
            // changing the flag.
            if (enableHightLight)
            {
                SetHighLight(value);
            }
        }
    }
    public bool DisableView {
        get
        {
            return onlyContent;
        }
    }

    private IDataContext dataContext;
    private List<IBinding> bindingList;

    private Transform parentNode;
    private Vector3 localPosition;
    private Vector3 localScale;
    public ContentPosition contentPosition;
    /// <summary>
    /// Number of frames AsynInit waits before Init.
    /// </summary>
    public int waitFrameCount = 2;
    public bool releaseInput = false;
    /// <summary>
    /// Start runs before the first Update, so the data context is known before Init binds.
    /// </summary>
    private void Start()
    {
        dataContext = BindingUtility.FindDataContext(transform);
        if (onlyApplyFirstChild)
        {
            StartCoroutine(AsynInit());
        }
    }

    private void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(bindingList);
        }
    }

    private void Update()
    {
        // With onlyApplyFirstChild, Init comes from AsynInit instead. Otherwise it is called every
        // frame and returns early after the first run.
        if (onlyApplyFirstChild)
            return;
        Init();
    }

    void OnEnable()
    {
        if(releaseInput) 
            SetReleaseTutorial(false);
        // Before Init has run, registration is left to Init. After that, this re-registers binders
        // that OnDisable unregistered and recomputes their condition.
        if (!init)
            return;

        if (registerSuccess)
            return;
        if (onlyApplyFirstChild) {
            if (pivot.GetSiblingIndex() != 0) {
                return;
            }

        }
        if (TutorialGuideManagerIxvoVia.Instance)
        {
            registerSuccess = TutorialGuideManagerIxvoVia.Instance.RegisterTutorialChildNode(this);
            if (setAtFirstSlibiling && registerSuccess) {
                pivot.parent.localPosition = Vector3.zero;
                pivot.SetAsFirstSibling();
            }
        }

        if (registerSuccess)
            RecalculateCondition();
    }
    private void LateUpdate() {
        var tutorialManager = TutorialGuideManagerIxvoVia.Instance;
        var curTrans = transform;
        // Highlight path: while the element sits under a different parent, it is placed where its
        // saved local position would be under the saved parent, so it follows that parent as it
        // moves.
        if (highLightEnabled && curTrans.parent != parentNode && parentNode) {
            curTrans.position = parentNode.TransformPoint(localPosition);
            var pos = tutorialManager.TransformPosition(curTrans.position, canvasCamera);
            tutorialManager.SetPositionIgnoreHand(pos, curTrans, true, false);
            tutorialManager.CurrentItem = this;
        }

        if (!EnableTutorial) {
            return;
        }

        // Tutorial path: same tracking for targetView when set, otherwise this transform, and the
        // manager receives the position through SetPositionData.
        curTrans = targetView ? targetView : transform;
        if (parentNode && curTrans.parent != parentNode) {
            curTrans.position = parentNode.TransformPoint(localPosition);
            var pos = tutorialManager.TransformPosition(curTrans.position, canvasCamera);
            tutorialManager.SetPositionData(pos, curTrans);
            tutorialManager.CurrentItem = this;
        }
    }
    private void OnDisable() {
        // Only a registered binder unregisters, and the flag is cleared so OnEnable can register
        // again.
        if (!registerSuccess)
            return;

        if (TutorialGuideManagerIxvoVia.Instance)
            TutorialGuideManagerIxvoVia.Instance.UnRegisterTutorialChildNode(this);
        registerSuccess = false;
    }
    private System.Collections.IEnumerator AsynInit()
    {
        var count = waitFrameCount;
        // With the default of 2, Init runs two frames after Start. Zero or less runs Init inside
        // the StartCoroutine call.
        while (count > 0)
        {
            count = count - 1;
            yield return null;
        }

        Init();
    }
    private bool init = false;
    private bool registerSuccess = false;
    private bool highLightEnabled = false;
    private void Init()
    {
        if (init)
            return;
        // Marked done first, so a binder that returns early below is not retried here. OnEnable or
        // ExtraValue can still register it later.
        init = true;
        if (canvasCamera == null)
        {
            canvasCamera = FindCanvasCamera(transform);
        }
        extraCondition = true;

        bindingList = new List<IBinding>();
        if (!string.IsNullOrEmpty(extraConditionPath))
        {
            bindingList.Add(new Binding(extraConditionPath, this, "ExtraValue"));
        }
        if (!string.IsNullOrEmpty(valuePath))
        {
            bindingList.Add(new Binding(valuePath, this, "CurrentValue"));
        }
        // A missing data context is logged, but registration still goes ahead, so the binder works
        // without bound values.
        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext", gameObject);
        }
        else
            dataContext.AddBinding(bindingList);

        if(!registerSuccess) {
            if (onlyApplyFirstChild) {
                if (pivot.GetSiblingIndex() != 0) {
                    return;
                }

            }
            registerSuccess = TutorialGuideManagerIxvoVia.Instance.RegisterTutorialChildNode(this);
            if (setAtFirstSlibiling && registerSuccess) {
                pivot.parent.localPosition = Vector3.zero;
                pivot.SetAsFirstSibling();
            }
            RecalculateCondition();
        }
        

    }

    void RecalculateCondition()
    {
        // Without an extra path, the condition always holds.
        if (string.IsNullOrEmpty(extraConditionPath))
        {
            extraCondition = true;
            return;
        }
        // Uses the last received runtime value, which is 0 until a value arrives. For example,
        // GreaterEqual with a threshold of 3 gives false until a value of 3 or more comes in.
        extraCondition = false;

        switch (completeFunc)
        {
            case KPICompleteFunction.Never:
                extraCondition = false;
                break;
            case KPICompleteFunction.Less:
                if (runingTimeExtraValue < extraConditionValue)
                    extraCondition = true;
                break;
            case KPICompleteFunction.LessEqual:
                if (runingTimeExtraValue <= extraConditionValue)
                    extraCondition = true;
                break;
            case KPICompleteFunction.Greater:
                if (runingTimeExtraValue > extraConditionValue)
                    extraCondition = true;
                break;
            case KPICompleteFunction.GreaterEqual:
                if (runingTimeExtraValue >= extraConditionValue)
                    extraCondition = true;
                break;
            case KPICompleteFunction.Equal:
                if (runingTimeExtraValue == extraConditionValue)
                    extraCondition = true;
                break;
            case KPICompleteFunction.NotEqual:
                if (runingTimeExtraValue != extraConditionValue)
                    extraCondition = true;
                break;
            case KPICompleteFunction.Always:
                extraCondition = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Walks up the hierarchy and stops at the first root Canvas, returning that canvas's
    /// worldCamera. If the walk passes the top, the result comes from whatever Canvas the top-most
    /// transform holds.
    /// </summary>
    Camera FindCanvasCamera(Transform current)
    {
        Canvas canvas = null;
        while (current != null)
        {

            canvas = current.GetComponent<Canvas>();
            if (canvas != null && canvas.isRootCanvas)
                break;
            current = current.parent;
        }
        return canvas ? canvas.worldCamera : null;
    }
    void SetHighLight(bool flag)
    {
        var tutorialManager = TutorialGuideManagerIxvoVia.Instance;
        var curTrans = transform;
        highLightEnabled = flag;
        // Turning on saves the parent, sibling index, layer, local position and scale, turns on
        // the manager's input mask and hands the screen position to the manager.
        if (flag)
        {
            sliblingIndex = curTrans.GetSiblingIndex();
            layerIndex = gameObject.layer;
            parentNode = curTrans.parent;
            localPosition = curTrans.localPosition;
            localScale = curTrans.localScale;
            var pos = tutorialManager.TransformPosition(curTrans.position, canvasCamera);
            tutorialManager.SetEnableInputMask(flag);
            tutorialManager.SetPositionIgnoreHand(pos, curTrans, true, true);
        }
        else
        {
            // Turning off restores the saved state, sets the saved layer on every descendant,
            // including inactive ones, and resets rotation to identity.
            curTrans.SetParent(parentNode);
            curTrans.SetSiblingIndex(sliblingIndex);
            var transforms = gameObject.GetComponentsInChildren<Transform>(true);
            foreach (var child in transforms)
            {
                child.gameObject.layer = layerIndex;
            }
            curTrans.localPosition = localPosition;
            curTrans.localScale = localScale;
            curTrans.localRotation = Quaternion.identity;
        }
    }

    private void SetReleaseTutorial(bool flag) {
        var tutorialManager = TutorialGuideManagerIxvoVia.Instance;
        tutorialManager.SetInputUnlockedHand(flag);
    }
    void SetToTutorialPanel(bool flag)
    {
        // The getter returns the inspector flag, so highlight-enabled binders never use the
        // tutorial panel path.
        if (disableTutorialView || EnableHightLight)
            return;
        var tutorialManager = TutorialGuideManagerIxvoVia.Instance;
        var cacheTransform = targetView ? targetView : transform;

        if (flag)
        {
            sliblingIndex = cacheTransform.GetSiblingIndex();
            layerIndex = cacheTransform.gameObject.layer;
            parentNode = cacheTransform.parent;
            localPosition = cacheTransform.localPosition;
            localScale = cacheTransform.localScale;
            // The layer of the first particle system found, including inactive ones, is kept for
            // restoring effect objects.
            var particle = cacheTransform.GetComponentInChildren<ParticleSystem>(true);
            if (particle)
            {
                fxLayerIndex = particle.gameObject.layer;
            }
            var pos = tutorialManager.TransformPosition(cacheTransform.position, canvasCamera);
            tutorialManager.SetPositionData(pos, cacheTransform);
        }
        else
        {
            tutorialManager.DisableHand();
            cacheTransform.SetParent(parentNode);
            cacheTransform.SetSiblingIndex(sliblingIndex);
            // On restore, any child with a Renderer gets the saved effect layer and every other
            // child gets the element's saved layer.
            var transforms = cacheTransform.GetComponentsInChildren<Transform>(true);
            foreach (var child in transforms)
            {
                var renderer = child.GetComponent<Renderer>();
                if (renderer)
                {
                    renderer.gameObject.layer = fxLayerIndex;
                    continue;
                }
                child.gameObject.layer = layerIndex;
            }
            cacheTransform.localPosition = localPosition;
            cacheTransform.localScale = localScale;
            cacheTransform.localRotation = Quaternion.identity;
        }

        if (useTransparentMask)
        {
            tutorialManager.EnableTransparenMask(flag);
        }

        // The layout group on the pivot, or else on the saved parent, is off while the tutorial is
        // on and back on afterwards, so it does not rearrange children during that time.
        var horGrop = pivot ? pivot.GetComponent<HorizontalOrVerticalLayoutGroup>() : parentNode.transform.GetComponent<HorizontalOrVerticalLayoutGroup>();
        if(horGrop) {
            horGrop.enabled = !flag;
        }
    }
}
