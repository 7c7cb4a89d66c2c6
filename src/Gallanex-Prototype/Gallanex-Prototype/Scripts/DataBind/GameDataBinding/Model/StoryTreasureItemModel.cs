/*
 * Pairs a star mission's data with a MissionMessage, starting from a fresh message until
 * SetMissionStateMsg supplies the player's. Unlike the other mission items, it subscribes to
 * nothing and raises no notifications when the message is replaced.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;


/// <summary>
/// 关卡Item极品任务
/// </summary>
public class StoryTreasureItemModel : BindableObject
{
    /// <summary>
    /// 关卡数据
    /// </summary>
    private StarMissionData nestStarMissionData;
    /// <summary>
    /// 关卡消息
    /// </summary>
    private MissionMessage nestMissionMessage;

    public StoryTreasureItemModel(StarMissionData data)
    {
        nestStarMissionData = data;
        nestMissionMessage = new MissionMessage();
    }

    /// <summary>
    /// 关卡数据
    /// </summary>
    public StarMissionData NestStarMissionData { get { return nestStarMissionData; } }

    /// <summary>
    /// 关卡消息
    /// </summary>
    public MissionMessage NestMissionMessage { get { return nestMissionMessage; } }

    #region public method

    public void SetMissionStateMsg(MissionMessage msg)
    {
        // A null message is ignored, and the current message is kept.
        if(msg == null)
        {
            return;
        }
        nestMissionMessage = msg;
    }

    #endregion
}
