/*
 * A marker for classes only, not inherited by subclasses. Its two flags tell the message code
 * generator which kinds of code to produce for the marked class.
 */
using System;

namespace Gravity
{
	/// <summary>
	/// 标记由消息代码生成器生成的类：databinding 生成 PropertyChanged 通知，networkSerialization 生成脏标识序列化。
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class MessageCodeGenerationAttribute : Attribute
	{
		public MessageCodeGenerationAttribute(bool databinding, bool networkSerialization)
		{
			Databinding = databinding;
			NetworkSerialization = networkSerialization;
		}

		public bool Databinding { get; private set; }

		public bool NetworkSerialization { get; private set; }
	}
}
