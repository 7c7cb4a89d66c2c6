/*
 * Drives menu screens as named states, each listing panel objects. Changing state closes the open
 * panels the state does not list, opens the ones it does, and raises exit and enter events. A
 * stack of state names records the way back, with startState at the bottom. EnterMenu pushes a
 * name, ExitCurrentMenu pops one, and a state tagged OnlyForward is dropped from the stack when
 * another menu is entered over it. Open flags for panels are kept in a dictionary, so GetOpenList
 * and ChangeState read those flags, not activeSelf. With useExVersion set, menu entry and exit are
 * handed to ScreenManagerEx instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public string startState;
    public float maxWaitTime = 10.0f;    // unit: second.

    public GameObject[] panels;

    public ScreenState[] screenStates;

    public bool enableDebug = false;

    public bool useExVersion = false;

    public GameObject weaponPanel;
    public EnchantingController enchantingControl;

    private ScreenState currentState;

    private Dictionary<string, GameObject> panelNameDictionary;
    private Dictionary<string, ScreenState> stateDictionary;
    private Dictionary<GameObject, PanelState> panelStateDictionary;

    /// <summary>
    /// The bottom entry is panelStateStackRoot. The top is the current menu name that
    /// GetCurrentMenuName returns.
    /// </summary>
    public Stack<string> panelStateStack;
    private string panelStateStackRoot;

    [System.Serializable]
    public class ScreenState
    {
        public string name;
        public ScreenStateTag tag;
        public List<GameObject> panels;

        internal event System.Action EnterState;
        internal event System.Action ExitState;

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
    /// Only OnlyForward changes behaviour here: such a state is popped when a new menu is pushed
    /// over it, so going back skips it.
    /// </summary>
    public enum ScreenStateTag
    {
        BackSpace,  // 后退按钮
        OnlyForward,
    }

    /// <summary>
    /// Set before the object is activated or deactivated; it is the manager's own record of whether
    /// a panel is open.
    /// </summary>
    public class PanelState
    {
        public bool opened = false;
    }

    #region singleton instance.

    static ScreenManager instance;

    public static ScreenManager Instance
    {
        get
        {
            // Unity's bool test is false both for null and for a destroyed manager, so the scene
            // is searched again in either case.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ScreenManager)) as ScreenManager;
            }

            return instance;
        }
    }

    #endregion

    private void OnDisable()
    {
        // Clearing the reference makes the next Instance call search the scene instead of
        // returning a disabled manager.
        instance = null;
    }

    void Awake()
    {
        instance = this;

        // 记录要返回的根Panel
        panelStateStack = new Stack<string>();
        panelStateStackRoot = startState;
        panelStateStack.Push(panelStateStackRoot);

        // build dictionary.
        panelNameDictionary = new Dictionary<string, GameObject>();
        // Dictionary.Add throws on a duplicate key, so each panel and each state needs a unique
        // name.
        foreach (var panel in panels)
        {
            panelNameDictionary.Add(panel.name, panel.gameObject);
        }

        panelStateDictionary = new Dictionary<GameObject, PanelState>();
        foreach (var panel in panels)
        {
            var state = new PanelState();
            panelStateDictionary.Add(panel, state);
        }

        //disable all.
        foreach (var panel in panels)
        {
            // Every panel starts inactive and flagged closed. ChangeState(startState) below then
            // opens only the start state's panels.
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
    /// <summary>
    /// Rebuilds the back stack from a recorded path. Every name except the last is pushed under the
    /// same OnlyForward rule as EnterMenu without being shown, and the last name goes through
    /// EnterMenu. Example: stack [Main] and path [Bag, Shop, Forge] give Main, Bag, Shop, Forge,
    /// and only Forge's panels open. The list must not be empty. It is changed in place, because
    /// Remove drops the first entry equal to the last name. An unknown name stops the loop and
    /// nothing is shown.
    /// </summary>
    internal void EnterMenuList(List<string> menuNames)
    {
        string topUINode = menuNames[menuNames.Count - 1];
        menuNames.Remove(topUINode);
        foreach (var menuName in menuNames)
        {
            if (enableDebug)
            {
                Debug.LogFormat("ChangeState {0}", menuName);
            }

            if (!stateDictionary.ContainsKey(menuName))
            {
                Debug.LogWarningFormat("Invalid menu name {0}", menuName);
                return;
            }

            // 只剩一个根节点的时候, 栈顶又是这个根节点, 无需进栈. 
            string top = panelStateStack.Peek();
            // A name equal to the current top is not pushed again, so the same menu never sits
            // twice in a row.
            if (!menuName.Equals(top))
            {
                // 状态栈
                ScreenState state;
                if (stateDictionary.TryGetValue(top, out state))
                {
                    if (state.tag == ScreenStateTag.OnlyForward)
                    {
                        panelStateStack.Pop();
                    }
                }

                panelStateStack.Push(menuName);
            }
        }
        EnterMenu(topUINode);
    }

    #region panel.

    public void OpenPanel(GameObject panel)
    {
        if (enableDebug)
        {
            Debug.Log("Open panel: " + panel.name, panel);
        }
        EnablePanel(panel, true);
    }

    public void ClosePanel(GameObject panel)
    {
        if (enableDebug)
        {
            Debug.Log("Close panel: " + panel.name, panel);
        }
        EnablePanel(panel, false);
    }

    void EnablePanel(GameObject panel, bool enable)
    {
        // The indexer throws KeyNotFoundException for an object not listed in panels.
        var state = panelStateDictionary[panel];
        state.opened = enable;

        if (enable)
        {
            panel.SetActive(true);
            // EnterMainView runs whenever the panel named MainMenuPanel is enabled, whether
            // through OpenPanel or ChangeState.
            if (panel.name == "MainMenuPanel")
            {
                BaseSingleton<GameMain>.Instance.EnterMainView();
            }
            // Moving the panel last draws it above its siblings and puts it last in GetOpenList's
            // sibling order.
            panel.transform.SetAsLastSibling();
            var animator = panel.GetComponent<Animator>();
            if (animator != null && animator.enabled)
            {
                // Update(0) evaluates the animator at once, so Open is set on a current state.
                animator.Update(0f);
                animator.SetBool("Open", true);
            }
        }
        else
        {
            // Closing deactivates the object at once, with no close animation.
            if (panel != null)
            {
                panel.SetActive(false);
            }
        }
    }

    private IEnumerator DisablePanel(GameObject panel)
    {
        var animator = panel.GetComponent<Animator>();
        var timer = new Timer(maxWaitTime, false);

        var closedStateReached = false;
        while (!closedStateReached)
        {
            timer.Update();
            // 防止快速按钮状态发生问题
            if (IsPanelOpened(panel))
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

    /// <summary>
    /// The string overloads log an error and do nothing when GetPanel returns null for an unknown
    /// name.
    /// </summary>
    public void OpenPanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogError("Invalid panel name " + panelName);
            return;
        }
        OpenPanel(panel);
    }

    public void ClosePanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogError("Invalid panel name " + panelName);
            return;
        }
        ClosePanel(panel);
    }

    public bool IsPanelOpened(GameObject panel)
    {
        var state = panelStateDictionary[panel];
        return state.opened;
    }

    public void TogglePanel(string panelName)
    {
        var panel = GetPanel(panelName);
        if (panel == null)
        {
            Debug.LogError("Invalid panel name " + panelName);
            return;
        }

        // Toggling follows activeSelf, not the opened flag, so a panel activated by other code
        // counts as open here.
        if (panel.activeSelf)
        {
            ClosePanel(panel);
        }
        else
        {
            OpenPanel(panel);
        }
    }

    public GameObject GetPanel(string name)
    {
        GameObject panel;
        // TryGetValue leaves panel null when the name is missing.
        panelNameDictionary.TryGetValue(name, out panel);
        return panel;
    }

    private void ResetMenuStateStack()
    {
        if (panelStateStack != null)
        {
            panelStateStack.Clear();
            panelStateStack.Push(panelStateStackRoot);
        }
    }
    /// <summary>
    /// Pushes menuName, first popping an OnlyForward top, then shows its state, raises the open
    /// event and runs any per-menu GameMain hook. Example: with stack Main, Loading and Loading
    /// tagged OnlyForward, EnterMenu(Shop) leaves Main, Shop, so exiting Shop returns to Main.
    /// Re-entering the current top pushes nothing but still reapplies the state and raises the
    /// events.
    /// </summary>
    public void EnterMenu(string menuName)
    {
        if ( useExVersion )
        {
            ScreenManagerEx.Instance.PushState(menuName);
            return;
        }

        if (enableDebug)
        {
            Debug.LogFormat("ChangeState {0}", menuName);
        }

        // Unknown names are rejected before the stack is touched.
        if (!stateDictionary.ContainsKey(menuName))
        {
            Debug.LogWarningFormat("Invalid menu name {0}", menuName);
            return;
        }

        // 不允许重复打开同一个菜单.
        string top = panelStateStack.Peek();
        if (!menuName.Equals(top))
        {
            // 状态栈
            ScreenState state;
            if (stateDictionary.TryGetValue(top, out state))
            {
                if (state.tag == ScreenStateTag.OnlyForward)
                {
                    panelStateStack.Pop();
                }
            }

            panelStateStack.Push(menuName);
        }


        ChangeState(menuName);

        GlobleEvent.DispatchOpenUI(menuName);

        // special open handler.
        switch (menuName)
        {
            case "MainMenuPanel":
                BaseSingleton<GameMain>.Instance.EnterMainView();
                break;

            case "GameStoryPanel":
                BaseSingleton<GameMain>.Instance.EnterGameStory();
                break;

            case "RolePanel":
                BaseSingleton<GameMain>.Instance.EnterRoleView();
                break;
            case "PetPanel":
                BaseSingleton<GameMain>.Instance.EnterPetView();
                break;
        }
    }

    public void ExitCurrentMenu()
    {
        if (useExVersion)
        {
            ScreenManagerEx.Instance.PopState();
            return;
        }

        // The root entry is never popped. With only the root left, the call does nothing and
        // raises no event.
        if (panelStateStack.Count <= 1)
        {
            return;
        }

        // 栈顶状态.
        string top = panelStateStack.Peek();
        string closed = panelStateStack.Pop();
        // 弹出后的栈顶状态.
        top = panelStateStack.Peek();

        // The menu below is shown first, then the close event carries the name that was popped.
        ChangeState(top);

        GlobleEvent.DispatchCloseUI(closed);

    }

    public string GetCurrentMenuName()
    {
        string name = string.Empty;
        if (panelStateStack.Count > 0)
        {
            name = panelStateStack.Peek();
        }

        return name;
    }

    /// <summary>
    /// Searches the whole stack, so a menu buried under others also counts.
    /// </summary>
    public bool Contains( string menuName)
    {
        if (string.IsNullOrEmpty(menuName))
            return false;

        return panelStateStack.Contains(menuName);
    }
    #endregion

    #region state.
    /// <summary>
    /// Switches the visible panels to stateName's list without touching the stack; the callers keep
    /// the stack in step. Exit and enter events fire even when stateName is already current. An
    /// unknown name logs a warning and leaves state and panels unchanged.
    /// </summary>
    public void ChangeState(string stateName)
    {
       
        if (enableDebug)
        {
            Debug.LogFormat("ChangeState {0}", stateName);
        }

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

        // close states need close.
        var openList = GetOpenList();
        // Panels shared by the old and new state are neither closed nor reopened, so their
        // animators are not restarted.
        foreach (var opening in openList)
        {
            if (!state.panels.Contains(opening))
            {
                ClosePanel(opening);
            }
        }

        // open new.
        foreach (var panel in state.panels)
        {
            if (!openList.Contains(panel))
            {
                OpenPanel(panel);
            }
            else
            {
                // Already-open panels are moved last too, so afterwards all of the state's panels
                // sit above the others in the order of its list.
                panel.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// Collects the panels flagged open, sorted by ascending sibling index, so the first entry is
    /// drawn furthest back.
    /// </summary>
    public List<GameObject> GetOpenList()
    {
        var openList = new List<GameObject>();
        foreach (var pair in panelStateDictionary)
        {
            var state = pair.Value;
            if (state.opened)
            {
                openList.Add(pair.Key);
            }
        }
        openList.Sort((lhs, rhs) => lhs.transform.GetSiblingIndex().CompareTo(rhs.transform.GetSiblingIndex()));
        return openList;
    }

    /// <summary>
    /// The delegates attach to the named state and fire from ChangeState. An unknown name logs an
    /// error and attaches nothing.
    /// </summary>
    public void RegisterStateEvent(string name, System.Action enter, System.Action exit)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(name, out state))
        {
            Debug.LogError("Unknown panel state " + name);
            return;
        }

        state.EnterState += enter;
        state.ExitState += exit;

    }

    /// <summary>
    /// Removal only works with the same delegate instances that were registered.
    /// </summary>
    public void UnregisterStateEvent(string name, System.Action enter, System.Action exit)
    {
        ScreenState state;
        if (!stateDictionary.TryGetValue(name, out state))
        {
            Debug.LogError("Unknown panel state " + name);
            return;
        }
       
        state.EnterState -= enter;
        state.ExitState -= exit;
    }

    #endregion
}
