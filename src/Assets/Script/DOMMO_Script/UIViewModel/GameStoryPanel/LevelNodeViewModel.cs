/*
 * Runs the story chapter panel. Start marks each chapter node in the game state's page list as
 * unselected and gives it a select command that calls SelectChapter. It then registers itself and
 * the first three nodes as binding sources and hooks EnterPanel and ExitPanel to the
 * "GameStoryPanel" screen state. selectPage is the shared state behind every chapter property.
 * SelectChapter moves the IsSelect flag to the chosen node, refreshes the red point and hides the
 * benefits hint. EnterPanel hides the main-menu camera and models, plays unlock effects and
 * reselects the newest unlocked chapter. It also subscribes to the popup-verify reply before
 * asking the server about the benefits bundle, and ExitPanel undoes that subscription.
 */
using System.Linq;
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class LevelNodeViewModel : BindableMonoBehaviour
{
    private const string bindName = "LevelNodeViewModel";
    private GameStateManager gsm;
    private PageNodeInfo selectPage;
    /// <summary>
    /// chapterAItem, chapterBItem and chapterCItem are the first three entries of PageNodeList.
    /// They are exposed to bindings as ChapterA, ChapterB and ChapterC, and CheckChapterRedPoint
    /// uses them to choose which red-point flag applies.
    /// </summary>
    private PageNodeInfo chapterAItem;
    private PageNodeInfo chapterBItem;
    private PageNodeInfo chapterCItem;
    private ObservableList<FriendItem> friendItemList;
    /// <summary>
    /// canPlayAudio is still false during the first SelectChapter in Start and after ExitPanel, so
    /// selections made by code stay silent; only later selections play the confirm sound.
    /// </summary>
    private bool canPlayAudio;
    private bool showRedPoint;
    private bool showBenefits;

    public LevelNodeViewModel()
    {

    }

    public ObservableList<FriendItem> FriendItemList
    {
        set { this.SetProperty(ref friendItemList, value); }
        get { return friendItemList; }
    }

    public int SelectedChapterIndex
    {
        // Turns the 1-based ChapterID into a list index and clamps it at zero: ChapterID 3 gives
        // 2, ChapterID 1 or 0 gives 0. There is no null check, so a page must already be selected
        // when bindings read this.
        get { return Mathf.Max(selectPage.ChapterID - 1, 0); }
    }

    public int SelectedChapterID
    {
        get { return selectPage.ChapterID; }
    }

    public string ChapterName
    {
        get { return selectPage.ChapterName; }
    }

    public string ChapterStarCountFormat
    {
        get { return selectPage.ChapterStarCountFormat; }
    }

    public bool ShowRedPoint
    {
        set 
        {
            this.SetProperty(ref showRedPoint, value);

        }
        get { return showRedPoint; }
    }

    public bool ShowBenefits
    {
        set { this.SetProperty(ref showBenefits, value); }
        get { return showBenefits; }
    }

    public ICommand PopStartGameCommand { get; private set; }
    public ICommand BackCommand { get; private set; }
    public ICommand OpenDropsCommand { get; private set; }
    public ICommand OpenBenefitsCommand { get; private set; }
    public ICommand HiddenBenefitsCommand { get; private set; }
    public ICommand OpenClearLevelCommand { get; private set; }

    #region MonoBehaviour Event Method

    private void Start()
    {
        // LoadData must run before the AddSource calls below, because it assigns the chapter
        // fields they register. RegisterCommand fills the command properties before the view model
        // is exposed.
        LoadData();
        RegisterCommand();

        BindUtility.AddSource(this, bindName);
        BindUtility.AddSource(chapterAItem, "ChapterA");
        BindUtility.AddSource(chapterBItem, "ChapterB");
        BindUtility.AddSource(chapterCItem, "ChapterC");

        ScreenStates.RegisterStateEvent("GameStoryPanel", EnterPanel, ExitPanel);

        // selectPage already equals the node passed to SelectChapter, so SelectChapter skips its
        // deselect-previous step.
        selectPage = GameStateManager.Instance.NewUnlockPageNode;
        var currentSelect = gsm.NewUnlockPageNode;
        SelectChapter(currentSelect);

        canPlayAudio = true;
    }

    private void OnDestroy()
    {
        var cs = ClientService.Instance;
        cs.ReplyVerifyPopupItemEvent -= OnReplyVerifyPopupItemEvent;

        // The chapter nodes belong to GameStateManager, so the loop below clears each
        // SelectCommand, whose closure refers to this view model.
        BindUtility.RemoveSource(chapterAItem);
        BindUtility.RemoveSource(chapterBItem);
        BindUtility.RemoveSource(chapterCItem);
        //unactive event method
        gsm = GameStateManager.Instance;
        foreach(var chapter in gsm.PageNodeList)
        {
            chapter.SelectCommand = null;
        }


        BindUtility.RemoveSource(this);

        ScreenStates.UnregisterStateEvent("GameStoryPanel", EnterPanel, ExitPanel);

        chapterAItem = null;
        chapterBItem = null;
        chapterCItem = null;
    }

    #endregion

    #region Load Data
    private void LoadData()
    {
        friendItemList = new ObservableList<FriendItem>();

        gsm = GameStateManager.Instance;

        // Each command captures its own pageItem, so clicking a chapter selects that node and not
        // the last one in the loop.
        foreach(var chapterNode in gsm.PageNodeList)
        {
            chapterNode.UpdateChapterRedPoint();
            var pageItem = chapterNode;
            chapterNode.IsSelect = false;
            chapterNode.SelectCommand = new RelayCommand(() => { SelectChapter(pageItem); }, null);
        }
        // Assumes PageNodeList holds at least three chapters.
        chapterAItem = gsm.PageNodeList[0];
        chapterBItem = gsm.PageNodeList[1];
        chapterCItem = gsm.PageNodeList[2];
    }

    private void RegisterCommand()
    {
        BackCommand = new RelayCommand(BackPanel, null);
        PopStartGameCommand = new RelayCommand(EnterStartGame, null);
        OpenDropsCommand = new RelayCommand(OpenDrops, null);
        OpenBenefitsCommand = new RelayCommand(OpenBenefits, null);
        HiddenBenefitsCommand = new RelayCommand(HiddenBenefits, null);
        OpenClearLevelCommand = new RelayCommand(OpenClearLevel, null);
    }

    #endregion

    #region UI Evnet

    private void EnterPanel()
    {
        selectPage = GameStateManager.Instance.NewUnlockPageNode;
        var mainMenuCameraManager = MainMenuCameraGroupManager.GetInstance();
        mainMenuCameraManager.SetCameraGroupActive("MainMenuCharacter", false);

        // The effect methods run before the selection reset. PlayNewChapterFx may select a newly
        // unlocked chapter; the loop below then clears every flag and the newest unlocked node is
        // selected again.
        PlayNewLevelNodeFx();
        PlayNewChapterFx();

        GameMainMenuModelManager modelManager = GameMainMenuModelManager.GetInstance();
        modelManager.ActiveModelGroup("CharacterModel", false);
        modelManager.ActiveModelGroup("MechaModel", false);
        modelManager.ActiveModelGroup("PetModel", false);
        modelManager.ActiveModelGroup("MainMenuScene", false);

        foreach(var chapterNode in gsm.PageNodeList)
        {
            chapterNode.IsSelect = false;
        }
        PageNodeInfo currentSelect = gsm.NewUnlockPageNode;
        SelectChapter(currentSelect);
        canPlayAudio = true;

        var cs = ClientService.Instance;
        // The handler is attached before the request is sent so the reply is caught. ExitPanel
        // detaches it.
        cs.ReplyVerifyPopupItemEvent += OnReplyVerifyPopupItemEvent;
        cs.ServerService.VerifyPopupItem(PackageCategoryFlag.BenefitsBundle);
    }

    private void ExitPanel()
    {
        ShowBenefits = false;

        if (GameStateManager.Instance.CurrentUnlockedLevelNode != null)
        {
            GameStateManager.Instance.CurrentUnlockedLevelNode.PlayLatestLevelFx = false;
        }

        canPlayAudio = false;

        var cs = ClientService.Instance;
        cs.ReplyVerifyPopupItemEvent -= OnReplyVerifyPopupItemEvent;

    }

    private void OnReplyVerifyPopupItemEvent(ReplyPopupResult result, PopupReplyMessage replyMsg)
    {
        // Any other outcome hides the hint, including a successful reply about a different package
        // type.
        if(result == ReplyPopupResult.Success && replyMsg.PackageType == PackageCategoryFlag.BenefitsBundle)
        {
            ShowBenefits = true;
        }
        else
        {
            ShowBenefits = false;
        }
    }

    private void OpenDrops()
    {
        ShowBenefits = false;

        PlayConfirmAudio();

        if (selectPage == null) { return; }
        selectPage.OpenTreasureBoxDetail();
    }

    private void OpenClearLevel()
    {
        var popManager = PopManager.Instance;
        popManager.PopItem(PopupCondition.Other, PackageCategoryFlag.ClearLevelBundle);
        ShowBenefits = false;
    }

    private void OpenBenefits()
    {
        var popManager = PopManager.Instance;
        popManager.PopItem(PopupCondition.Other, PackageCategoryFlag.BenefitsBundle);
        ShowBenefits = false;
    }

    private void HiddenBenefits()
    {
        ShowBenefits = false;
    }

    private void EnterStartGame()
    {
        ShowBenefits = false;
        ScreenManager.Instance.EnterMenu("StoryModeBeginMessageBox");
    }

    private void BackPanel()
    {
        ShowBenefits = false;

        PlayExitAudio();
        // Rebuilds the stack so that it holds only MainMenuPanel with GameStoryPanel on top, then
        // exits the current menu.
        ScreenManager.Instance.panelStateStack.Clear();
        ScreenManager.Instance.panelStateStack.Push("MainMenuPanel");
        ScreenManager.Instance.panelStateStack.Push("GameStoryPanel");

        ScreenManager.Instance.ExitCurrentMenu();
    }

    //LinkActiveEvent
    private void SelectChapter(PageNodeInfo pageNode)
    {
        // Clears the flag on the previous node only when a different node is chosen; reselecting
        // the same node keeps it set.
        if (selectPage != null && selectPage != pageNode)
        {
            selectPage.IsSelect = false;
        }
        selectPage = pageNode;
        // Every chapter property reads selectPage, so all of them are announced after the swap.
        this.NotifyAllPropertiesChanged();
        selectPage.IsSelect = true;
        CheckChapterRedPoint();
        ShowBenefits = false;
        if (!canPlayAudio) { return; }
        PlayConfirmAudio();
    }

    public void CheckChapterRedPoint()
    {
        // Resets to false first, so a null selection or any chapter beyond the first three shows
        // no red point.
        ShowRedPoint = false;
        if (selectPage == null) { return; }

        if (selectPage == chapterAItem)
        {
            ShowRedPoint = RedPointManager.Instance.StoryLevelTreasureA;
        }
        else if (selectPage == chapterBItem)
        {
            ShowRedPoint = RedPointManager.Instance.StoryLevelTreasureB;
        }
        else if (selectPage == chapterCItem)
        {
            ShowRedPoint = RedPointManager.Instance.StoryLevelTreasureC;
        }
    }

    private void PlayNewLevelNodeFx()
    {
        var gsm = GameStateManager.Instance;
        var currUnlockNode = gsm.CurrentUnlockedLevelNode;
        var unlockLevelID = gsm.CurrentUnlockLevelID;

        if (currUnlockNode == null) { return; }

        currUnlockNode.PlayLatestLevelFx = true;
        // Plays the unlock effect only when the node's level ID is above the stored one, then
        // stores it. With a stored 4 and a node of 5, the effect plays and 5 is stored; on the
        // next entry 5 < 5 fails, so it plays once per new level.
        if (unlockLevelID < currUnlockNode.NestLevelData.LevelID)
        {
            currUnlockNode.PlayUnlockFx = true;
        }
        else
        {
            currUnlockNode.PlayUnlockFx = false;
        }

        //update unlock info
        gsm.CurrentUnlockLevelID = currUnlockNode.NestLevelData.LevelID;
    }

    private void PlayNewChapterFx()
    {
        var gsm = GameStateManager.Instance;
        var currUnlockPageNode = gsm.NewUnlockPageNode;
        var unlockChapterID = gsm.CurrentUnlockChapterID;

        if(currUnlockPageNode == null) { return; }

        // Works like the level check. A chapter ID above the stored one also selects that chapter
        // and flags its unlock effect, then the ID is stored so the effect is not repeated.
        if (unlockChapterID < currUnlockPageNode.NestLevelChapterData.ChapterID)
        {
            currUnlockPageNode.IsPlayUnlockFx = true;
            selectPage = currUnlockPageNode;
            SelectChapter(selectPage);
            NotifyAllPropertiesChanged();
        }
        else {
            currUnlockPageNode.IsPlayUnlockFx = false;
        }
        //update unlock info
        gsm.CurrentUnlockChapterID = currUnlockPageNode.NestLevelChapterData.ChapterID;
    }

    #endregion

    #region Audio method
    private void PlayConfirmAudio()
    {
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    private void PlayExitAudio()
    {
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    #endregion
}
