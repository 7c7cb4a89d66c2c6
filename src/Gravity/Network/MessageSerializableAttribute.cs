using System;

namespace Gravity
{
	/// <summary>
	/// 标记需要由消息代码生成器序列化的字段（如 List 等集合字段）。
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class MessageSerializableAttribute : Attribute
	{
	}
}
