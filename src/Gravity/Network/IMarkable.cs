namespace Gravity
{
	/// <summary>
	/// 可标脏接口：消息字典增量同步时，只重发有变更的元素。
	/// </summary>
	public interface IMarkable
	{
		bool IsDirty { get; }
	}
}
