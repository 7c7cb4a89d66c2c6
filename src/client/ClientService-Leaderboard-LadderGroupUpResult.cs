/*
 * Success or Failed, 0 or 1, carried by ReplyClaimLadderGroupUpReward in IClientService.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public enum LadderGroupUpResult
    {
        Success,
        Failed,
    }
}
