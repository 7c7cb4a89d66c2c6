/*
 * Outcome codes for the ReplyStartLadderTournament and ReplyEndLadderTournament callbacks, with
 * Success at 0.
 */
namespace Gravity.IxvoVia
{
    public enum LadderTournamentResult
    {
        Success,
        Failed,
        InvalidToken,
        NoScore,
    }
}
