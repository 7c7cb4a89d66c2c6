using Lidgren.Network;

namespace Gravity
{
	/// <summary>
	/// 网络消息处理函数（按消息号注册到 NetworkMessageHandlers）。
	/// </summary>
	public delegate void NetworkMessageDelegate(NetIncomingMessage message);
}
