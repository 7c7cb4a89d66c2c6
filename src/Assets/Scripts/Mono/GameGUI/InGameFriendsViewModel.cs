/*
 * Shows the next leaderboard entry whose score the player has not yet passed during an endless
 * level that uses external data, and exposes it to data binding under BindName. Awake builds a
 * state machine with Disable, Normal, MoveOut, MoveIn and Escape states, registers as a binding
 * source and requests the ladder leaderboard. The reply handler rebuilds friendsList with scores
 * from a configured ladder and picks the first target. While NormalState is active,
 * SearchNextFriend runs each frame and, once the player passes the target, swaps in the next one
 * through the MoveOut and MoveIn animations. When no entry is left above the player, EscapeState
 * animates the card out and disables the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Gravity;
using Gravity.IxvoVia;
using Gravity.DataBinding;

public class InGameFriendsViewModel : BindableMonoBehaviour
{

    public const string BindName = "InGameFriendsViewModel";
    /// <summary>
    /// Marks currenFriendIndex when no list is loaded or no entry is left above the player's score;
    /// SearchNextFriend then returns at once.
    /// </summary>
    public const int InvalidFriendIndex = -1;

    /// <summary>
    /// Score ladder that replaces the leaderboard scores: the n-th non-player entry gets
    /// friendsScoreConfigs[n], and entries past the end grow by increaseScore each.
    /// </summary>
    public long[] friendsScoreConfigs;
    public long increaseScore;

    HierarchicalStateMachine hsm;

    bool registerServer;

    List<FriendItem> friendsList;
    int currenFriendIndex;

    [SerializeField]
    FriendItem currentFriend;
    string name;
    string icon;
    long score;
    long rank;
    /// <summary>
    /// GameData score seen at the last search; comparing against it lets NormalState skip the scan
    /// on frames where the score did not change.
    /// </summary>
    long currentScore;
    bool enableView;
    bool enableScoreView;
    long scoreNeed;

    public float moveOutDuration = 1;
    public float moveInDuration = 1;

    BooleanEvent moveOutAnimation = new BooleanEvent();
    BooleanEvent moveInAnimation = new BooleanEvent();

    public bool EnableView
    {
        get { return enableView; }
        set { SetProperty(ref enableView, value); }
    }

    public bool EnableScoreView
    {
        get { return enableScoreView; }
        set { SetProperty(ref enableScoreView, value); }
    }

    public long ScoreNeed
    {
        get { return scoreNeed; }
        set
        {
            // Score reads the same backing field, so views bound to Score are notified too, but
            // only when the value really changed.
            if (!SetProperty(ref scoreNeed, value))
            {
                return;
            }

            NotifyPropertyChanged("Score");
        }
    }

    public string Name
    {
        get { return CurrentFriend != null ? CurrentFriend.Name : string.Empty; }
    }

    public string Icon
    {
        get
        {
            // Falls back to a default avatar sprite name when there is no target or the target has
            // no icon.
            if (CurrentFriend == null || string.IsNullOrEmpty(CurrentFriend.Icon))
            {
                return "icon_Character_Avatar_1";
            }
            return CurrentFriend != null ? CurrentFriend.Icon : string.Empty;
        }
    }

    public long Score
    {
        get { return scoreNeed; }
    }

    public FriendItem CurrentFriend
    {
        get { return currentFriend; }
        set
        {
            if (!SetProperty(ref currentFriend, value))
            {
                return;
            }

            // EnableScoreView follows whether a target exists.
            if (currentFriend == null)
            {
                EnableScoreView = false;
            }
            else
            {
                EnableScoreView = true;
            }
        }
    }

    public BooleanEvent MoveOutAnimation
    {
        get { return moveOutAnimation; }
        set
        {
            SetProperty(ref moveOutAnimation, value);
        }
    }

    public BooleanEvent MoveInAnimation
    {
        get { return moveInAnimation; }
        set
        {
            SetProperty(ref moveInAnimation, value);
        }
    }

    void Awake()
    {
        hsm = new HierarchicalStateMachine(false, gameObject);
        List<IState> states = new List<IState>();
        states.Add(new DisableState(this, hsm));
        states.Add(new NormalState(this, hsm));
        states.Add(new MoveOutState(this, hsm));
        states.Add(new MoveInState(this, hsm));
        states.Add(new EscapeState(this, hsm));
        // States are looked up by class name; the machine starts in DisableState and stays hidden
        // until the leaderboard reply picks a target.
        hsm.Init(states, "DisableState");
        var bm = BindingManager.Instance;
        if (bm != null)
            bm.AddSource(this, BindName);
        // Only endless levels using external data subscribe; registerServer records this so
        // OnDestroy removes only a handler that was added.
        if (GameData.Instance.UseExternalData && LevelManager.Instance.levelType == LevelType.EndlessLevel)
        {
            registerServer = true;
            ClientNetworkService.Instance.ReplyGetLadderLeaderboardEvent += Instance_ReplyGetLeaderboardEvent;


            var gameState = GameStateManager.Instance;
            var node = gameState.SelectedLevelNode;

            // Requests 30 entries from offset 0 of the player's ladder group; the answer arrives
            // in Instance_ReplyGetLeaderboardEvent.
            ClientNetworkService.Instance.ServerService.GetLadderLeaderboard(PlayerCharacter.Instance.PlayerLadderGroup, 0, 30);
        }
    }

    void OnDestroy()
    {
        var bm = BindingManager.Instance;
        if (bm != null)
            bm.RemoveSource(this);
        if (!registerServer)
        {
            return;
        }
        ClientNetworkService.Instance.ReplyGetLadderLeaderboardEvent -= Instance_ReplyGetLeaderboardEvent;
    }

    void Update()
    {
        hsm.Update();
    }

    /// <summary>
    /// Finds the first entry, at or after the current index, whose score is above the player's, so
    /// targets only move forward through the list. Example: scores {100, 200, 500}, index 0, player
    /// at 150 gives index 1, and ScoreNeed becomes 50 when MoveOutState ends.
    /// </summary>
    void SearchNextFriend(bool init)
    {
        if (currenFriendIndex == InvalidFriendIndex)
        {
            return;
        }

        // Outside init, an unchanged score cannot change the target.
        if (currentScore == Convert.ToInt64(GameData.Instance.Score) && !init)
        {
            return;
        }

        currentScore = Convert.ToInt64(GameData.Instance.Score);

        int searchIndex = currenFriendIndex;
        currenFriendIndex = InvalidFriendIndex;
        for (int index = searchIndex; index < friendsList.Count; ++index)
        {
            FriendItem currentItem = friendsList[index];
            if (currentItem.Score>currentScore)
            {
                currenFriendIndex= index; 
                break;
            }
        }

        // No entry is left above the player, so the card animates out through EscapeState, which
        // ends in DisableState.
        if (currenFriendIndex == InvalidFriendIndex)
        {
            hsm.ChangeState("EscapeState", true);
            CurrentFriend = null;
        }
        else
        {
            FriendItem pre = CurrentFriend;
            CurrentFriend = friendsList[currenFriendIndex];
            // A new target outside init plays the swap animation, and MoveOutState's exit sets
            // ScoreNeed; at init the card is just shown. When the target stays the same, only the
            // remaining gap is refreshed.
            if(pre != CurrentFriend)
            {
                if (!init)
                    hsm.ChangeState("MoveOutState", true);
                else
                {
                    hsm.ChangeState("NormalState", true);
                }
            }else if(CurrentFriend != null)
            {
                ScoreNeed = CurrentFriend.Score - currentScore;
            }
        }
    }


    /// <summary>
    /// Rebuilds friendsList from a successful reply; a failed reply keeps the old list and state.
    /// </summary>
    private void Instance_ReplyGetLeaderboardEvent(RankResult result, LeaderboardReplyMessage msg)
    {
        if (result != RankResult.Success)
        {
            return;
        }

        var playerCharacter = PlayerCharacter.Instance;

        FriendItem item = null;
        if(friendsList == null)
        {
            friendsList = new List<FriendItem>();
        }
        else
        {
            friendsList.Clear();
        }
        int index = 0;
        foreach (LeaderboardEntry entry in msg.entryList)
        {
            // The player's own entry is skipped, so it never takes a slot in the score ladder.
            if (playerCharacter.PlayerMsg.UserID == entry.userID)
            {
                continue;
            }

            item = new FriendItem();
            item.Name = entry.userName;
            item.Icon = entry.icon;
            item.Score = entry.score;
            // Entries whose name equals their user ID get a guest prefix on the displayed name.
            if(entry.userName == entry.userID)
            {
                item.Name = "游客" + item.Name;                
            }

            // Example: configs {100, 200, 500} and increaseScore 300 give index 3 an overIndex of
            // 1 and a score of 800, and index 4 a score of 1100. The entry.score assigned above is
            // replaced in both branches.
            if(index>= friendsScoreConfigs.Length)
            {
                long overIndex = index - friendsScoreConfigs.Length + 1;
                item.Score = friendsScoreConfigs[friendsScoreConfigs.Length - 1] + increaseScore * overIndex;
            }
            else
            {
                item.Score = friendsScoreConfigs[index];
            }
            index++;

            friendsList.Add(item);
        }

        // The search restarts from the first entry; an empty list leaves the index invalid, so
        // later searches do nothing.
        currenFriendIndex = 0;
        if(friendsList.Count==0)
        {
            currenFriendIndex = InvalidFriendIndex;
            return;
        }
        SearchNextFriend(true);

    }

    /// <summary>
    /// Hides the view; the machine starts here and returns here after EscapeState.
    /// </summary>
    class DisableState : State<InGameFriendsViewModel>
    {
        public DisableState(InGameFriendsViewModel owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.EnableView = false;
        }
    }

    class NormalState : State<InGameFriendsViewModel>
    {
        public NormalState(InGameFriendsViewModel owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.EnableView = true;
        }

        /// <summary>
        /// Polls every frame while the card is shown, so a passed target is noticed.
        /// </summary>
        public override void Update()
        {
            owner.SearchNextFriend(false);
        }
    }

    class MoveOutState : State<InGameFriendsViewModel>
    {
        Timer timer;
        public MoveOutState(InGameFriendsViewModel owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            // Timer lengths are read from the owner's fields when the states are built in Awake,
            // so later changes to moveOutDuration or moveInDuration have no effect.
            timer = new Timer(owner.moveOutDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.MoveOutAnimation.Invoke(true);
            // Zeroes the shown gap while the old card leaves.
            owner.ScoreNeed = 0;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("MoveInState");
            }
        }

        /// <summary>
        /// CurrentFriend already holds the new target here, so the gap is computed for it.
        /// NotifyAllPropertiesChanged refreshes Name and Icon, which raise no change notification
        /// of their own.
        /// </summary>
        public override void OnExit()
        {
            if (owner.CurrentFriend != null)
            {
                owner.ScoreNeed = owner.CurrentFriend.Score - owner.currentScore;
            }
            owner.NotifyAllPropertiesChanged();
        }
    }

    class MoveInState : State<InGameFriendsViewModel>
    {
        Timer timer;
        public MoveInState(InGameFriendsViewModel owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.moveInDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.MoveInAnimation.Invoke(true);
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("NormalState");
            }
        }
    }

    /// <summary>
    /// Plays the same out animation as MoveOutState for moveOutDuration, but then disables the view
    /// instead of bringing a new card in.
    /// </summary>
    class EscapeState : State<InGameFriendsViewModel>
    {
        Timer timer;
        public EscapeState(InGameFriendsViewModel owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.moveOutDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.MoveOutAnimation.Invoke(true);
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("DisableState");
            }
        }
    }
}
