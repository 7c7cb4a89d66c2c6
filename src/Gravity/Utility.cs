using System;
using System.Reflection;
using System.Security.Cryptography;

namespace Gravity
{
	/// <summary>
	/// 通用工具：随机种子、反射设置属性/查找方法、交换。
	/// </summary>
	public static class Utility
	{
		private const BindingFlags InstanceMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>A random int from the system's cryptographic generator (for seeding System.Random).</summary>
		public static int GenerateRandomInt32()
		{
			var bytes = new byte[4];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return BitConverter.ToInt32(bytes, 0);
		}

		/// <summary>
		/// Sets the named public property of obj to value (converted to the property's type).
		/// Returns true when the value changed; throws when there is no such writable property.
		/// </summary>
		public static bool SetPropertyValue(object obj, string propertyName, object value)
		{
			if (obj == null) throw new ArgumentNullException("obj");
			var property = obj.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
			if (property == null || !property.CanWrite || !property.CanRead)
			{
				throw new ArgumentException(string.Format("Property {0} not found on {1}", propertyName, obj.GetType().Name));
			}

			var newValue = ConvertTo(value, property.PropertyType);
			var oldValue = property.GetValue(obj, null);
			if (Equals(oldValue, newValue))
			{
				return false;
			}
			property.SetValue(obj, newValue, null);
			return true;
		}

		/// <summary>The first instance method (public or not) of that name, or null.</summary>
		public static MethodInfo GetMethod(Type type, string methodName)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				foreach (var method in t.GetMethods(InstanceMembers | BindingFlags.DeclaredOnly))
				{
					if (method.Name == methodName)
					{
						return method;
					}
				}
			}
			return null;
		}

		public static void Swap<T>(ref T a, ref T b)
		{
			var temp = a;
			a = b;
			b = temp;
		}

		private static object ConvertTo(object value, Type type)
		{
			if (value == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(value))
			{
				return value;
			}
			var target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsEnum)
			{
				var text = value as string;
				return text != null ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
			}
			return Convert.ChangeType(value, target);
		}
	}
}
