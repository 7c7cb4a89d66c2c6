namespace Gravity
{
	/// <summary>
	/// 网络消息：由代码生成器生成 Serialize/Deserialize（见 MessageCodeGenerationAttribute）。
	/// </summary>
	public interface IMessage : INetworkObject
	{
	}
}
