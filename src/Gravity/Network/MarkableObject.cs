using System;
using System.Collections.Generic;

namespace Gravity
{
	/// <summary>
	/// 可标脏对象：属性按序号记录变更（dirtyFlags 第 index 位），序列化时只写变更的属性。
	/// Generated messages write dirtyFlags, then each marked property, and clear dirtyFlags in Serialize.
	/// </summary>
	public abstract class MarkableObject : IMarkable
	{
		protected int dirtyFlags;

		/// <summary>Whether any property changed since the flags were last cleared.</summary>
		public bool IsDirty
		{
			get { return dirtyFlags != 0; }
		}

		/// <summary>Sets the field and marks property <paramref name="index"/> when the value differs.</summary>
		protected bool SetProperty<T>(ref T field, T value, int index)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			MarkDirty(index);
			return true;
		}

		/// <summary>Calls the setter and marks property <paramref name="index"/> when the new value differs from the old.</summary>
		protected bool SetProperty<T>(T oldValue, T newValue, Action<T> setter, int index)
		{
			if (EqualityComparer<T>.Default.Equals(oldValue, newValue))
			{
				return false;
			}
			setter(newValue);
			MarkDirty(index);
			return true;
		}

		private void MarkDirty(int index)
		{
			if (index < 0 || index >= 32)
			{
				throw new ArgumentOutOfRangeException("index", index, "Property index must be within 0..31");
			}
			dirtyFlags |= 1 << index;
		}
	}
}
