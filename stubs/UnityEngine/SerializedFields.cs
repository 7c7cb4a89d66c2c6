// Stand-in for Unity's serialization of a new component: serialized fields of serializable types (strings, arrays,
// lists, [Serializable] classes) are never null, as Unity gives them when it creates or deserializes an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        internal static T Fill<T>(T target) where T : class
        {
            Fill(target, 0);
            return target;
        }

        static void Fill(object target, int depth)
        {
            // Filling stops after eight levels of nesting (depths 0 to 7), where Unity's
            // serializer stops at ten.
            if (target == null || depth > 7)
            {
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            Assembly engine = typeof(GameObject).Assembly;
            for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !HasAttribute(f, "SerializeField")))
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        value = NewSerialized(ft);
                        if (value == null)
                        {
                            continue;
                        }
                        f.SetValue(target, value);
                    }
                    if (value is IList list)
                    {
                        foreach (object item in list)
                        {
                            if (item != null && IsSerializableClass(item.GetType()))
                            {
                                Fill(item, depth + 1);
                            }
                        }
                    }
                    else if (IsSerializableClass(ft))
                    {
                        Fill(value, depth + 1);
                    }
                }
            }
        }

        static object NewSerialized(Type ft)
        {
            if (ft == typeof(string))
            {
                return string.Empty;
            }
            if (ft.IsArray)
            {
                return ft.GetArrayRank() == 1 && IsSerializableElement(ft.GetElementType()) ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(ft.GetGenericArguments()[0]) ? Activator.CreateInstance(ft) : null;
            }
            if (IsSerializableClass(ft))
            {
                return Activator.CreateInstance(ft, true);
            }
            return null;
        }

        static bool IsSerializableElement(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(UnityEngine.Object).IsAssignableFrom(t) || IsSerializableClass(t);
        }

        // A plain [Serializable] class of the game or the engine (not a UnityEngine.Object, not a system collection).
        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !t.IsGenericType && !typeof(UnityEngine.Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static bool HasAttribute(FieldInfo f, string name)
        {
            foreach (object a in f.GetCustomAttributes(true))
            {
                string n = a.GetType().Name;
                // Any attribute named SerializeField counts, whatever its namespace, where Unity
                // honours only UnityEngine.SerializeField.
                if (n == name || n == name + "Attribute")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
