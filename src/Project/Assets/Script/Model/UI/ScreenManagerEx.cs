/*
 * A screen manager that keeps a stack of state names whose top names the state to show.
 * ChangeState replaces the top, PushState adds a state and PopState goes back to the one below.
 * Each switch runs DoChangeState: it opens the state's panels, closes the rest, raises the state's
 * panels in list order, and gives each open panel that has a SortingGroup a sorting order spaced
 * by panelOrderStep. Closing a panel with an enabled Animator plays its close animation, and a
 * coroutine deactivates the panel later. The stack can be saved and restored through StateMemento.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManagerEx : MonoBehaviour
{
    public string startState;
    public float maxWaitTime = 10.0f;    // unit: second.

    /// <summary>
    /// Gap between the sorting orders of successive open panels; 10 gives 0, 10, 20 and so on.
    /// </summary>
    public int panelOrderStep = 10;

    public GameObject[] panels;

    public ScreenState[] screenStates;

    public bool enableDebug = false;

    private ScreenState currentState;

    private Dictionary<string, GameObject> panelNameDictionary;

    private Dictionary<string, ScreenState> stateDictionary;

    private Dictionary<GameObject, PanelItem> panelItemDictionary;

    /// <summary>
    /// Reused buffer of open panel items in back-to-front sibling order. RefreshOpenList rebuilds
    /// it before each use.
    /// </summary>
    private List<PanelItem> openList;

    private Stack<string> stateStack;

    [Serializable]
    public class ScreenState
    {
        public string name;
        public List<GameObject> panels;
        internal event Action EnterState;
        internal event Action ExitState;

        public void OnEnterState()
        {
            if (EnterState != null)
                EnterState();
        }

        public void OnExitState()
        {
            if (ExitState != null)
                ExitState();
        }
    }

    /// <summary>
    /// opened turns false as soon as closing starts, even while a close animation keeps the object
    /// active. sortingGroup is null for panels without that component.
    /// </summary>
    public class PanelItem
    {
        public GameObject panel;
        public SortingGroup sortingGroup;
        public bool opened = false;

        /// <summary>
        /// Read live on each call, so sorting follows the current hierarchy.
        /// </summary>
        public int siblingIndex
        {
            get
            {
                return panel.transform.GetSiblingIndex();
            }
        }
    }

    #region singleton instance.

    static ScreenManagerEx instance;

    public static ScreenManagerEx Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ScreenManagerEx)) as ScreenManagerEx;
                if ( instance == null )
                    Debug.Log("Can not find ScreenManagerEx instance");
            }

            return instance;
        }
    }

    #endregion

    private void OnDisable()
    {
        instance = null;
    }

    void Awake()
    {
        instance = this;

        // build dictionary.
        panelNameDictionary = new Dictionary<string, GameObject>();
        foreach (var panel in panels)
        {
            panelNameDictionary.Add(panel.name, panel.gameObject);
        }

        panelItemDictionary = new Dictionary<GameObject, PanelItem>();
        foreach (var panel in panels)
        {
            var sortingGroup = panel.GetComponent<SortingGroup>();
            var item = new PanelItem();
            item.panel = panel;
            item.opened = false;
            item.sortingGroup = sortingGroup;
            panelItemDictionary.Add(panel, item);
        }

        //disable all.
        openList = new List<PanelItem>();
        // The stack starts empty; ChangeState(startState) at the end of Awake makes startState its
        // only entry.
        stateStack = new Stack<string>();
        foreach (var panel in panels)
        {
            panel.SetActive(false);
        }

        // build state dictionary.
        stateDictionary = new Dictionary<string, ScreenState>();
        foreach (var state in screenStates)
        {
            stateDictionary.Add(state.name, state);
        }

        // init state.
        ChangeState(startState);
    }

    public int StateStackCount
    {
        get
        {
            return stateStack.Count;
        }
    }

    #region panel.

    /// <summary>
    /// The private GameObject overloads skip ApplySortingOrder, so DoChangeState applies it once
    /// after all its changes. The public string overloads call it themselves.
    /// </summary>
    void OpenPanel(GameObject panel)
    {
        if (enableDebug)
        {
            Debug.LogFormat("Open panel: {0}", panel.name);
        }
        EnablePanel(panel, true);
    }

    void ClosePanel(GameObject panel)
    {
        if (enableDebug)
        {
            Debug.LogFormat("Close panel: {0}", panel.name);
        }
        EnablePanel(panel, false);
    }

    bool IsPanelOpened(GameObject panel)
    {
        var item = GetPanelItem(panel);
        if (item == null)
        {
            Debug.LogErrorFormat("Invalid panel item {0}", item);
            return false;
        }
        return item.opened;
    }

    void EnablePanel(GameObject panel, bool enable)
    {
        var item = panelItemDictionary[panel];
        item.opened = enable;

        if (enable)
        {
            panel.SetActive(true);
            panel.transform.SetAsLastSibling();
            var animator = panel.GetComponent<Animator>();
            if (animator != null && animator.enabled)
            {
                // update immediatly, to avoid wrong state.
                animator.Update(0f);
                //begin anim.
                animator.SetBool("Open", true);
            }
        }
        else
        {
            // With an enabled Animator, Open=false starts the close animation and DisablePanel
            // deactivates the object later. Without one, the object is deactivated at once.
            var animator = panel.GetComponent<Animator>();
            if (animator != null && animator.enabled)
            {
                //begin anim.
                animator.SetBool("Open", false);

                StartCoroutine(DisablePanel(panel));
            }
            else
            {
                panel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Checks once per frame, at the end of the frame. If the panel was reopened meanwhile, it
    /// quits and leaves the panel active. When the maxWaitTime timer ends, it forces the panel off.
    /// Otherwise it deactivates the panel once layer 0 is out of any transition and in a state
    /// tagged Closed. It is started only for panels with an enabled Animator.
    /// </summary>
    private IEnumerator DisablePanel(GameObject panel)
    {
        var animator = panel.GetComponent<Animator>();
        var timer = new Timer(maxWaitTime, false);

        var closedStateReached = false;
        while (!closedStateReached)
        {
            timer.Update();
            // 防止快速按钮状态发生问题
            if(IsPanelOpened(panel))
            {
                if (enableDebug)
                {
                    Debug.Log("Cancel disable panel " + panel + ", panel opened.", panel);
                }
                yield break;
            }
            // force stop when deal with long time.
            if (timer.IsEnd)
            {
                Debug.LogWarning("Force disable panel " + panel + ", out of time.", panel);
                panel.SetActive(false);
                yield break;
            }

            if (!animator.IsInTransition(0))
                closedStateReached = animator.GetCurrentAnimatorStateInfo(0).IsTag("Closed");
            yield return new WaitForEndOfFrame();
        }

        if (enableDebug)
        {
            Debug.Log("DisablePanel " + panel, panel);
        }

        panel.SetActive(false);
    }

    public void OpenPanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogErrorFormat("Invalid panel name {0}", panelName);
            return;
        }
        OpenPanel(panel);

        ApplySortingOrder();
    }

    public void ClosePanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogErrorFormat("Invalid panel name {0}", panelName);
            return;
        }
        ClosePanel(panel);

        ApplySortingOrder();
    }

    public bool IsPanelOpened(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogErrorFormat("Invalid panel name {0}", panelName);
            return false;
        }
        var item = GetPanelItem(panel);
        if (item == null)
        {
            Debug.LogErrorFormat("Invalid panel item {0}", item);
            return false;
        }
        return item.opened;
    }

    public void TogglePanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogError("Invalid panel name " + panelName);
            return;
        }

        // activeSelf stays true during a close animation, so a toggle in that window closes the
        // panel again rather than reopening it.
        if (panel.activeSelf)
        {
            ClosePanel(panel);
        }
        else
        {
            OpenPanel(panel);
        }

        ApplySortingOrder();
    }

    #endregion

    #region state.

    /// <summary>
    /// 菜单的切换, 会保证顺序.
    /// </summary>
    /// <param name="stateName"></param>
    public void ChangeState(string stateName)
    {
        // 清空以前的菜单.
        string pre = null;
        // Replaces the top instead of adding to it, so the depth does not change: [Main, Shop]
        // followed by ChangeState(Bag) gives [Main, Bag]. On an empty stack the name becomes the
        // only entry.
        if (stateStack.Count > 0)
        {
            pre = stateStack.Pop();
        }

        stateStack.Push(stateName);

        if (enableDebug)
        {
            Debug.LogFormat("ChangeState: {0} => {1}", pre, stateName);
        }

        DoChangeState(stateName);
    }

    /// <summary>
    /// Adds stateName on top and shows it; PopState later returns to the state below.
    /// </summary>
    public void PushState(string stateName)
    {
        if (enableDebug)
        {
            Debug.LogFormat("PushState: {0} => {1}", currentState.name, stateName);
        }

        stateStack.Push(stateName);
        DoChangeState(stateName);
    }

    public void PopState()
    {
        // The bottom entry is never popped. With fewer than two entries the call only logs a
        // warning.
        if (stateStack.Count < 2)
        {
            Debug.LogWarningFormat("Invalid operation. current state stack count {0}", stateStack.Count);
            return;
        }

        string pre = stateStack.Pop();
        string next = stateStack.Peek();

        if (enableDebug)
        {
            Debug.LogFormat("PopState: {0} => {1}", pre, next);
        }

        // The new top stays on the stack and is shown.
        DoChangeState(next);
    }

    /// <summary>
    /// Shows one state without touching the stack. An unknown name logs a warning and changes
    /// nothing. Otherwise exit and enter events fire, then panels are opened, closed, reordered and
    /// sorted.
    /// </summary>
    private void DoChangeState(string stateName)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(stateName, out state))
        {
            Debug.LogWarningFormat("Invalid state name {0}", stateName);
            return;
        }

        if (currentState != null)
        {
            currentState.OnExitState();
        }

        currentState = state;
        currentState.OnEnterState();

        // update open list.
        RefreshOpenList();

        // open new.
        foreach (var panel in state.panels)
        {
            // openList was taken before these opens, and neither OpenPanel nor ClosePanel
            // refreshes it, so the close loop below sees only the panels open before the switch.
            var item = GetPanelItem(panel);
            if (!openList.Contains(item))
            {
                OpenPanel(panel);
            }
        }

        // close others
        foreach (var item in openList)
        {
            if (!state.panels.Contains(item.panel))
            {
                ClosePanel(item.panel);
            }
        }

        // update sibling index.
        foreach (GameObject panel in currentState.panels)
        {
            // Raising the state's panels last, in list order, puts its final panel on top. When
            // all panels share one parent, ApplySortingOrder then gives these panels the highest
            // orders.
            panel.transform.SetAsLastSibling();
        }

        ApplySortingOrder();
    }

    /// <summary>
    /// Stack enumeration runs from top to bottom, so the copy is reversed: pushing Main then Shop
    /// gives [Main, Shop], bottom first.
    /// </summary>
    public StateMemento GetStateMemento()
    {
        var memento = new StateMemento();

        var stateList = new List<string>(stateStack);
        stateList.Reverse();

        memento.stateList = stateList;
        return memento;
    }

    public void SetStateStackMemento(StateMemento memento)
    {
        // Pushing in list order rebuilds the same stack. ChangeState then pops the top and pushes
        // it back, so the stack stays as restored while that state is shown. An empty stateList
        // leaves the stack empty, and Peek throws InvalidOperationException.
        stateStack.Clear();
        foreach (var state in memento.stateList)
        {
            stateStack.Push(state);
        }

        var top = stateStack.Peek();
        ChangeState(top);
    }

    /// <summary>
    /// The delegates attach to the named state and fire from DoChangeState. An unknown name logs an
    /// error and attaches nothing.
    /// </summary>
    public void RegisterStateEvent(string name, Action enter, Action exit)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(name, out state))
        {
            Debug.LogErrorFormat("Unknown panel state {0}", name);
            return;
        }

        state.EnterState += enter;
        state.ExitState += exit;

    }

    public void UnregisterStateEvent(string name, Action enter, Action exit)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(name, out state))
        {
            Debug.LogErrorFormat("Unknown panel state {0}", name);
            return;
        }

        state.EnterState -= enter;
        state.ExitState -= exit;
    }

    #endregion

    #region public util function.

    public GameObject GetPanel(string name)
    {
        GameObject panel;
        panelNameDictionary.TryGetValue(name, out panel);
        return panel;
    }

    public PanelItem GetPanelItem(GameObject panel)
    {
        PanelItem item;
        panelItemDictionary.TryGetValue(panel, out item);
        return item;
    }

    #endregion

    /// <summary>
    /// Panels without a SortingGroup are skipped and take no slot. With A, B, C open from back to
    /// front, step 10 and only B lacking a group, A gets 0 and C gets 10.
    /// </summary>
    private void ApplySortingOrder()
    {
        RefreshOpenList();

        int i = 0;
        foreach (var item in openList)
        {

            if (item.sortingGroup != null)
            {
                int order = i * panelOrderStep;
                item.sortingGroup.ApplySortingOrder(order);
                i++;
            }
        }
    }

    /// <summary>
    /// Uses the opened flags, so panels still animating closed are left out, and sorts by sibling
    /// index so the first item is the back one.
    /// </summary>
    private void RefreshOpenList()
    {
        openList.Clear();
        foreach (var item in panelItemDictionary.Values)
        {
            if (item.opened)
            {
                openList.Add(item);
            }
        }
        openList.Sort((lhs, rhs) => lhs.siblingIndex.CompareTo(rhs.siblingIndex));
    }

    /// <summary>
    /// Editor context-menu action that copies startState, the panel array and each state's name and
    /// panel list from the scene's ScreenManager into new arrays and lists. Event subscriptions and
    /// state tags are not carried over.
    /// </summary>
    [ContextMenu("Copy Data From ScreenManager")]
    public void CopyDataFromScreenManager()
    {
        var sm = ScreenManager.Instance;
        startState = sm.startState;

        panels = new GameObject[sm.panels.Length];
        for (int i = 0; i < sm.panels.Length; ++i)
        {
            panels[i] = sm.panels[i];
        }

        screenStates = new ScreenState[sm.screenStates.Length];
        for (int i = 0; i < sm.screenStates.Length; ++i)
        {
            var src = sm.screenStates[i];
            var dst = new ScreenState();
            dst.panels = new List<GameObject>();
            dst.name = src.name;
            dst.panels.AddRange(src.panels);

            screenStates[i] = dst;
        }
    }
    /// <summary>
    /// Saved stack with the bottom entry first, as written by GetStateMemento and read by
    /// SetStateStackMemento.
    /// </summary>
    public class StateMemento
    {
        public List<string> stateList;
    }
}
