using System;

namespace Gravity
{
	/// <summary>
	/// 指定字段对外（属性/序列化）使用的类型，例如 ObscuredLong 字段按 long 处理。
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class MessagePropertyTypeAttribute : Attribute
	{
		public MessagePropertyTypeAttribute(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }
	}
}
