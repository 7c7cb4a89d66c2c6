/*
 * Presents one leaderboard entry to the UI. It exposes the user fields and score, an avatar icon
 * with a fixed fallback, and a rank that becomes a crown icon name for the top three.
 * SetLeaderboardEntry swaps the entry in place and re-announces every property.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class LeaderboardItemModel : BindableObject {
    LeaderboardEntry nestEntry;
    bool useRankCrown;

    /// <summary>
    /// Leaves the entry unset; assign one through SetLeaderboardEntry before reading entry-backed
    /// properties.
    /// </summary>
    public LeaderboardItemModel() {
    }

    public LeaderboardItemModel(LeaderboardEntry entry) {
        nestEntry = entry;
    }

    public string UserID {
        get { return nestEntry.userID; }
    }

    public string UserName {
        get { return nestEntry.userName; }
    }

    public string UserIcon {
        get {
            if (string.IsNullOrEmpty(nestEntry.icon)) {
                return "icon_Character_Avatar_1";
            }
            return nestEntry.icon;
        }
    }

    public bool UseRankCrown {
        get { return useRankCrown; }
        set { SetProperty(ref useRankCrown, value, "UseRankCrown"); }
    }

    /// <summary>
    /// Reading Rank also sets UseRankCrown, so the crown flag is current only after Rank has been
    /// read. Ranks 1 to 3 give crown icon names, 0 or below gives "999+", and any other rank gives
    /// its number, e.g. 7 gives "7".
    /// </summary>
    public string Rank {
        get {
            if (nestEntry.rank <= 0) {
                return "999+";
            }
            switch (nestEntry.rank) {
                case 1:
                    UseRankCrown = true;
                    return "icon_crown1";
                case 2:
                    UseRankCrown = true;
                    return "icon_crown2";
                case 3:
                    UseRankCrown = true;
                    return "icon_crown3";
                default:
                    UseRankCrown = false;
                    return nestEntry.rank.ToString();
            }
        }
    }

    public string RankAndUserName {
        get {
            // When the ID equals the name, "游客" follows the rank, e.g. rank 12 and name "a1" give
            // "12.游客a1". The raw rank is used here, so rank 0 shows as "0.".
            if (nestEntry.userID == nestEntry.userName) {
                return nestEntry.rank + ".游客" + nestEntry.userName;
            }
            return nestEntry.rank + "." + nestEntry.userName;
        }
    }

    public long Score {
        get { return nestEntry.score; }
    }

    public bool IsSelf {
        get { return PlayerCharacter.Instance.PlayerMsg.UserID == nestEntry.userID; }
    }

    public void SetLeaderboardEntry(LeaderboardEntry entry) {
        nestEntry = entry;
        NotifyAllPropertiesChanged();
    }
}
