/*
 * Plays a timed unlock sequence for a UI element tied to a tutorial condition. On the first
 * Update, Init finds the canvas camera and binds conditionPath and relateSystemPath to the
 * Condition and RelateSystem properties through the data context. It then asks the tutorial
 * manager whether the system will unlock. If so, the targets switch to their locked state, and
 * Update advances one unscaled timer through actionList, firing each ActionItem once its
 * triggerPoint is reached. Otherwise the targets only reflect whether relateSystem is already
 * unlocked. With highLightItem set, SetToTutorialPanel hands the object to the manager during the
 * sequence and restores it when ResumeState runs.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class SystemUnlocker : MonoBehaviour
{
    [Serializable]
    public class ActionItem
    {
        /// <summary>
        /// Counted in seconds since the sequence began, not since the previous item, because the
        /// shared timer is never reset between items.
        /// </summary>
        public float triggerPoint;

        public Animator animator;
        public string stateName;

        public ParticleSystem fx;

        public string audioName;

        public bool enableTarget = false;

        public bool setMaterial = false;

        public bool enableTutorial = false;
        
        /// <summary>
        /// Set for every item in Init. DoAction skips the owner-dependent steps when it is unset.
        /// </summary>
        internal SystemUnlocker owner;
        
        /// <summary>
        /// Returns false until timer reaches triggerPoint, then runs each configured effect and
        /// returns true, after which Update moves to the next item. Only one item is checked per
        /// frame, so several items whose points have passed fire on consecutive frames.
        /// </summary>
        public bool DoAction(float timer)
        {
            if(timer < triggerPoint)
            {
                return false;
            }

            if(animator)
            {
                animator.Play(stateName);
            }

            ParticleSystemPlayHelper.PlayFx(fx, true);

            // Reveals the unlocked targets, and ResumeState saves the condition state and ends the
            // highlight.
            if(enableTarget && owner)
            {
                owner.EnableTarget(true);
                owner.ResumeState();
            }

            if(setMaterial && owner)
            {
                Image[] images = owner.GetComponentsInChildren<Image>();
                foreach(var image in images)
                {
                    image.material = null;
                }
            }

            if(!string.IsNullOrEmpty(audioName))
            {
                GameAudioManager.GetInstance().PlaySingleAudio(audioName);
            }
            
            return true;
        }
    }

    public string conditionPath;
    public string relateSystemPath;

    public GameObject[] trueTargets;
    public GameObject[] falseTargets;

    public List<ActionItem> actionList;
    
    public bool highLightItem;

    [SerializeField]
    private ConditionTutorialStage condition;

    [SerializeField]
    private ConditionTutorialStage relateSystem;

    public ConditionTutorialStage Condition
    {
        get { return condition; }
        set {
            condition = value;
        }
    }

    public ConditionTutorialStage RelateSystem
    {
        get { return relateSystem; }
        set {
            relateSystem = value;
        }
    }
    
    public Camera canvasCamera;
    
    private float timer;
    
    private bool enableUnlockAction;    
    
    private ActionItem currentActionItem;
    
    private int currentIndex;
    
    private List<IBinding> bindingList;
    private IDataContext dataContext;

    private int layerIndex;
    private int sliblingIndex;
    private Transform parentNode;
    private Vector3 localPosition;
    private Vector3 localScale;

    private bool highLightEnabled;
    
    void Init()
    {
        // Without the tutorial manager, Init returns before anything is bound and
        // enableUnlockAction stays false, so Update does nothing after this.
        if(!TutorialGuideManagerIxvoVia.Instance)
        {
            return;
        }
        
        if(canvasCamera == null)
        {
            canvasCamera = FindCanvasCamera(transform);
        }
        
        //add binding
        dataContext = BindingUtility.FindDataContext(transform);
        bindingList = new List<IBinding>();

        if (!string.IsNullOrEmpty(conditionPath))
        {
            bindingList.Add(new Binding(conditionPath,this,"Condition"));
        }
        
        if (!string.IsNullOrEmpty(relateSystemPath))
        {
            bindingList.Add(new Binding(relateSystemPath, this, "RelateSystem"));
        }

        // A missing DataContext is logged, and Init goes on with the current Condition and
        // RelateSystem values.
        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext", gameObject);
        }
        else
        {
            dataContext.AddBinding(bindingList);
        }

        foreach(var actionItem in actionList)
        {
            actionItem.owner = this;
        }
        
        // When the manager reports the system will unlock, the sequence starts at the first item
        // with the targets locked. Otherwise the targets show whether relateSystem is already
        // unlocked, and no actions run.
        enableUnlockAction = TutorialGuideManagerIxvoVia.Instance.SystemWillUnlock(condition);
        if(enableUnlockAction)
        {
            currentIndex = 0;
            currentActionItem = actionList[currentIndex];

            EnableTarget(false);
            
            if(highLightItem)
            {
                highLightEnabled = false;
                TutorialGuideManagerIxvoVia.Instance.useOpaqueMask = true;
            }

            TutorialGuideManagerIxvoVia.Instance.UnlockingSystem = true;
        }
        else
        {
            if(!TutorialGuideManagerIxvoVia.Instance.CheckIsUnlocked(relateSystem))
            {
                EnableTarget(false);
            }
            else
            {
                EnableTarget(true);
            }
        }
    }

    private bool init;
	
    void OnDestroy()
    {
        if (dataContext != null)
        {
            dataContext.RemoveBinding(bindingList);
        }
    }

    void Update()
    {
        // Init runs on the first Update, and the sequence starts on the following frame.
        if(!init)
        {
            init = true;
            
            Init();
            
            return;
        }

        if(!enableUnlockAction)
        {
            return;
        }

        if(currentActionItem == null)
        {
            return;
        }

        // The highlight is applied once, on the first frame the sequence runs.
        if(!highLightEnabled && highLightItem)
        {
            SetToTutorialPanel(true);
            highLightEnabled = true;
        }
        
        // Unscaled time keeps the sequence advancing even when Time.timeScale is 0.
        timer += Time.unscaledDeltaTime;
        
        if(currentActionItem.DoAction(timer))
        {
            currentIndex++;

            // After the last item, the mask is disabled and the manager's UnlockingSystem flag is
            // cleared, which ends the sequence.
            if(currentIndex >= actionList.Count)
            {
                currentActionItem = null;
                enableUnlockAction = false;
                
                TutorialGuideManagerIxvoVia.Instance.EnableTransparenMask(false);

                TutorialGuideManagerIxvoVia.Instance.UnlockingSystem = false;
            }
            else
            {
                currentActionItem = actionList[currentIndex];
            }
        }
    }
    
    void LateUpdate()
    {
        // Before highlighting, parentNode is null, and after restoring, the parent matches it. So
        // this acts only while the object is away from its saved parent, placing it each frame
        // over the saved parent-local position.
        if(transform.parent == parentNode)
        {
            return;
        }
        
        var mgr = TutorialGuideManagerIxvoVia.Instance;
        var current = transform;
            
        if(parentNode)
        {
            current.position = parentNode.TransformPoint(localPosition); 
            Vector3 pos = mgr.TransformPosition(current.position,canvasCamera);
            mgr.SetPositionIgnoreHand(pos, current, false, false);
        }
    }
    
    /// <summary>
    /// Each trueTargets object takes flag and each falseTargets object takes its opposite.
    /// </summary>
    void EnableTarget(bool flag)
    {
        foreach(var go in trueTargets)
        {
            go.SetActive(flag);
        }
        
        foreach(var go in falseTargets)
        {
            go.SetActive(!flag);
        }
    }

    void ResumeState()
    {
        TutorialGuideManagerIxvoVia.Instance.SaveConditonTutorialState(condition);
        
        if(highLightItem)
        {
            SetToTutorialPanel(false);
        }
        TutorialGuideManagerIxvoVia.Instance.useOpaqueMask = false;
        TutorialGuideManagerIxvoVia.Instance.EnableTransparenMask(true);
    }
    
    /// <summary>
    /// Walks up to the first root Canvas. If none is found, canvas holds the last lookup, made on
    /// the topmost transform, so the result is that object's camera or null.
    /// </summary>
    Camera FindCanvasCamera(Transform current)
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

        return (canvas) ? canvas.worldCamera : null;
    }
    
    private void SetToTutorialPanel(bool flag)
    {
        TutorialGuideManagerIxvoVia mgr = TutorialGuideManagerIxvoVia.Instance;
        Transform current = transform;

        if (flag)
        {
            // Saves the sibling index, layer, parent, local position and scale so that the false
            // branch can restore them.
            sliblingIndex = current.GetSiblingIndex();
            layerIndex = gameObject.layer;
            
            parentNode = current.parent;
            localPosition = current.localPosition;
            
            localScale = current.localScale;
            Vector3 pos = mgr.TransformPosition(current.position,canvasCamera);
            mgr.SetPositionIgnoreHand(pos, current, false, true);
        }
        else
        {
            // Restores the saved layer on every descendant, inactive ones included. Local rotation
            // is reset to identity rather than to a saved value.
            current.SetParent(parentNode);
            current.SetSiblingIndex(sliblingIndex);
            var trans = gameObject.GetComponentsInChildren<Transform>(true);
            foreach (var t in trans)
            {
                t.gameObject.layer = layerIndex;
            }
            current.localPosition = localPosition;
            current.localScale = localScale;
            current.localRotation = Quaternion.identity;
        }
    }
}
