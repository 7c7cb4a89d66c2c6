using Lidgren.Network;

namespace Gravity
{
	/// <summary>
	/// 可网络序列化对象：写入/读出 NetBuffer。
	/// </summary>
	public interface INetworkObject
	{
		void Serialize(NetBuffer buffer);

		void Deserialize(NetBuffer buffer);
	}
}
