using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Resolves a dotted binding path such as "ShopViewModel.ShopCoinItemList[0].BuyCommand" on an object:
    /// each name is a property or field (public or not), each [index] an item of a list, an array or a
    /// dictionary (the key converted to the dictionary's key type), or a one-argument indexer.
    /// When the object is the BindingManager, a name is the name of a registered source.
    /// </summary>
    public static class PropertyPath
    {
        /// <summary>
        /// DeclaredOnly makes each GetProperties/GetField call see one level only; FindMember walks
        /// the base types itself, so the most derived level is asked first. Static members are
        /// included and read with a null target.
        /// </summary>
        private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Both caches are shared by every caller and guarded by locks. A parsed list is handed out
        /// to all callers of the same path, so it must not be modified.
        /// </summary>
        private static readonly Dictionary<string, List<PathStep>> parsedPaths = new Dictionary<string, List<PathStep>>();
        private static readonly Dictionary<Type, Dictionary<string, MemberInfo>> members = new Dictionary<Type, Dictionary<string, MemberInfo>>();

        /// <summary>The value at path on root, or null when a step of the path is missing.</summary>
        public static object Resolve(object root, string path)
        {
            object value;
            TryResolve(root, path, out value);
            return value;
        }

        /// <summary>Resolves path on root; false (and value null) when a step is missing or null on the way.</summary>
        public static bool TryResolve(object root, string path, out object value)
        {
            List<PathStep> steps = Parse(path);
            value = root;
            for (int i = 0; i < steps.Count; i++)
            {
                // A null anywhere before the last step ends the walk with false; a null final
                // value still resolves as true.
                if (value == null || !TryGetStep(value, steps[i], out value))
                {
                    value = null;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the member (or list item) at path on root to value, converted to the member's type
        /// (so "12" sets an int, "true" a bool, "Gold" an enum). False when the path does not resolve
        /// or the value cannot be converted.
        /// </summary>
        public static bool SetValue(object root, string path, object value)
        {
            List<PathStep> steps = Parse(path);
            if (steps.Count == 0)
            {
                return false;
            }

            object owner = root;
            // owners[i] is the object that step i was read from; the write-back loop below needs
            // them to store struct copies back.
            object[] owners = new object[steps.Count];
            for (int i = 0; i < steps.Count - 1; i++)
            {
                owners[i] = owner;
                if (owner == null || !TryGetStep(owner, steps[i], out owner))
                {
                    return false;
                }
            }

            // Only the last step is written. For "Hud.Pos.x", Hud and Pos are read, and then x is
            // set on the Pos value.
            if (owner == null || !TrySetStep(owner, steps[steps.Count - 1], value))
            {
                return false;
            }

            // A struct reached on the way is a copy: store it back into its owner, up to the first reference.
            for (int i = steps.Count - 2; i >= 0 && owner.GetType().IsValueType && !(owners[i] is BindingManager); i--)
            {
                // For "Hud.Pos.x" with Pos a struct, x was set on a boxed copy, so that copy is
                // written back into Hud through step Pos. The walk stops at the first reference
                // type, because a reference was changed in place. It also stops at the
                // BindingManager, whose sources cannot be set.
                if (!TrySetStep(owners[i], steps[i], owner))
                {
                    return false;
                }

                owner = owners[i];
            }

            return true;
        }

        /// <summary>The declared type of the member at path on root (null when it does not resolve).</summary>
        public static Type GetValueType(object root, string path)
        {
            List<PathStep> steps = Parse(path);
            if (steps.Count == 0)
            {
                // An empty path names the root itself.
                return root != null ? root.GetType() : null;
            }

            object owner = root;
            for (int i = 0; i < steps.Count - 1; i++)
            {
                if (owner == null || !TryGetStep(owner, steps[i], out owner))
                {
                    return null;
                }
            }

            // The last step is never read, so a member holding null still reports its declared
            // type.
            return owner != null ? GetStepType(owner, steps[steps.Count - 1]) : null;
        }

        /// <summary>
        /// Converts value to type: enums from names or numbers, numbers and bools from text or other
        /// numbers, anything to string; null becomes the type's default value.
        /// </summary>
        public static object ConvertTo(object value, Type type)
        {
            if (type == null || type == typeof(object))
            {
                return value;
            }

            if (value == null)
            {
                // Null becomes 0 or false for plain value types. For reference types and Nullable
                // it stays null.
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            // A value that already has the type is returned as is, without conversion.
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                // A Nullable target converts to its underlying type. For example, "5" to int?
                // gives a boxed int 5.
                return ConvertTo(value, underlying);
            }

            if (type == typeof(string))
            {
                // Invariant culture, so 1.5 becomes "1.5" whatever the device locale.
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            string text = value as string;
            if (type.IsEnum)
            {
                if (text != null)
                {
                    // Names match ignoring case after trimming. An unknown name throws, and
                    // TryConvert turns that into false.
                    return Enum.Parse(type, text.Trim(), true);
                }

                // Numbers go through the enum's underlying type first, so 2.0 becomes member value
                // 2. A number with no matching member still yields an enum value.
                return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }

            if (text != null && type == typeof(bool))
            {
                text = text.Trim();
                // "1" and "0" are accepted besides "true" and "false".
                if (text == "1")
                {
                    return true;
                }

                if (text == "0")
                {
                    return false;
                }

                return bool.Parse(text);
            }

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                // Text is trimmed and parsed invariantly, so "1.5" reads as 1.5 everywhere. "1.5"
                // to int throws FormatException. A double 2.5 to int rounds to even, giving 2.
                return Convert.ChangeType(text != null ? (object)text.Trim() : value, type, CultureInfo.InvariantCulture);
            }

            throw new InvalidCastException(string.Format("Cannot convert {0} to {1}", value.GetType().Name, type.Name));
        }

        internal static List<PathStep> Parse(string path)
        {
            // Null or empty gives no steps, which resolves to the root.
            if (string.IsNullOrEmpty(path))
            {
                return new List<PathStep>();
            }

            List<PathStep> steps;
            // The lock covers only the dictionary. Two threads may parse the same path at once;
            // both produce equal lists, and the last one stored stays.
            lock (parsedPaths)
            {
                if (parsedPaths.TryGetValue(path, out steps))
                {
                    return steps;
                }
            }

            steps = new List<PathStep>();
            int i = 0;
            while (i < path.Length)
            {
                char c = path[i];
                // Dots only separate steps, so "A..B" and ".A.B" parse as "A.B". Whitespace is
                // skipped only before a step; inside a name it stays, and trailing spaces are
                // trimmed.
                if (c == '.' || char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '[')
                {
                    // Brackets do not nest: the first ']' closes the index, so an index cannot
                    // contain ']'.
                    int end = path.IndexOf(']', i + 1);
                    if (end < 0)
                    {
                        // Not caught by TryResolve or Resolve, so a malformed path throws from
                        // every public method.
                        throw new FormatException("Missing ']' in binding path: " + path);
                    }

                    string index = path.Substring(i + 1, end - i - 1).Trim();
                    // ["key"], ['key'] and [key] all give the index key.
                    if (index.Length >= 2 && (index[0] == '"' || index[0] == '\'') && index[index.Length - 1] == index[0])
                    {
                        index = index.Substring(1, index.Length - 2);
                    }

                    // "List[0].Buy" parses to the steps List, [0] and Buy.
                    steps.Add(new PathStep(null, index));
                    i = end + 1;
                }
                else
                {
                    int start = i;
                    while (i < path.Length && path[i] != '.' && path[i] != '[')
                    {
                        i++;
                    }

                    steps.Add(new PathStep(path.Substring(start, i - start).Trim(), null));
                }
            }

            lock (parsedPaths)
            {
                parsedPaths[path] = steps;
            }

            return steps;
        }

        internal static bool TryGetStep(object owner, PathStep step, out object value)
        {
            value = null;
            if (owner == null)
            {
                return false;
            }

            if (step.IsIndex)
            {
                return TryGetIndex(owner, step.Index, out value);
            }

            BindingManager manager = owner as BindingManager;
            if (manager != null)
            {
                // On the BindingManager a name is a source name, and a null source counts as
                // missing.
                value = manager.GetSource(step.Name);
                return value != null;
            }

            MemberInfo member = FindMember(owner.GetType(), step.Name);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                MethodInfo getter = property.GetGetMethod(true);
                if (getter == null)
                {
                    return false;
                }

                // An exception from a getter propagates; it is not treated as a missing step.
                value = Invoke(getter, owner, null);
                return true;
            }

            FieldInfo field = member as FieldInfo;
            if (field != null)
            {
                value = field.GetValue(field.IsStatic ? null : owner);
                return true;
            }

            return false;
        }

        internal static bool TrySetStep(object owner, PathStep step, object value)
        {
            if (step.IsIndex)
            {
                return TrySetIndex(owner, step.Index, value);
            }

            // Sources cannot be replaced through a path.
            if (owner is BindingManager)
            {
                return false;
            }

            MemberInfo member = FindMember(owner.GetType(), step.Name);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                MethodInfo setter = property.GetSetMethod(true);
                if (setter == null)
                {
                    return false;
                }

                object converted;
                if (!TryConvert(value, property.PropertyType, out converted))
                {
                    return false;
                }

                // When conversion fails, the setter is never called and the member keeps its
                // value.
                Invoke(setter, owner, new object[] { converted });
                return true;
            }

            FieldInfo field = member as FieldInfo;
            // Readonly and const fields are refused rather than written.
            if (field != null && !field.IsInitOnly && !field.IsLiteral)
            {
                object converted;
                if (!TryConvert(value, field.FieldType, out converted))
                {
                    return false;
                }

                field.SetValue(field.IsStatic ? null : owner, converted);
                return true;
            }

            return false;
        }

        internal static Type GetStepType(object owner, PathStep step)
        {
            if (step.IsIndex)
            {
                object item;
                if (TryGetIndex(owner, step.Index, out item) && item != null)
                {
                    // An index step reports the current item's runtime type, which may be more
                    // derived than the element type. Without an item it reports the element type,
                    // or object for dictionaries and other collections.
                    return item.GetType();
                }

                Type elementType = GetElementType(owner.GetType());
                return elementType ?? typeof(object);
            }

            if (owner is BindingManager)
            {
                return typeof(object);
            }

            MemberInfo member = FindMember(owner.GetType(), step.Name);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                return property.PropertyType;
            }

            FieldInfo field = member as FieldInfo;
            return field != null ? field.FieldType : null;
        }

        /// <summary>Calls an accessor; an exception thrown inside it comes out as itself, not wrapped.</summary>
        private static object Invoke(MethodInfo method, object owner, object[] args)
        {
            try
            {
                return method.Invoke(method.IsStatic ? null : owner, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the inner exception with its original stack trace.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                // Never reached, since Throw always throws; the compiler needs it to accept the
                // method.
                throw;
            }
        }

        private static bool TryConvert(object value, Type type, out object converted)
        {
            try
            {
                converted = ConvertTo(value, type);
                return true;
            }
            catch (Exception)
            {
                converted = null;
                return false;
            }
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            Dictionary<string, MemberInfo> cache;
            lock (members)
            {
                if (!members.TryGetValue(type, out cache))
                {
                    cache = new Dictionary<string, MemberInfo>();
                    members[type] = cache;
                }

                MemberInfo found;
                if (cache.TryGetValue(name, out found))
                {
                    return found;
                }

                // The most derived declaration wins (a 'new' property hides the base one).
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (PropertyInfo property in t.GetProperties(MemberFlags))
                    {
                        // Indexers are skipped here; they are reached with [index] steps.
                        if (property.Name == name && property.GetIndexParameters().Length == 0)
                        {
                            found = property;
                            break;
                        }
                    }

                    // Within one level, a property wins over a field of the same name.
                    if (found == null)
                    {
                        found = t.GetField(name, MemberFlags);
                    }
                }

                // A miss is cached as null too, so a missing name is searched once per type.
                cache[name] = found;
                return found;
            }
        }

        private static bool TryGetIndex(object owner, string index, out object value)
        {
            value = null;
            IList list = owner as IList;
            int position;
            // Arrays implement IList. A non-numeric index on a list falls through to the checks
            // below.
            if (list != null && int.TryParse(index, NumberStyles.Integer, CultureInfo.InvariantCulture, out position))
            {
                // Out of range gives false, not an exception.
                if (position < 0 || position >= list.Count)
                {
                    return false;
                }

                value = list[position];
                return true;
            }

            Type dictionaryType = FindGenericInterface(owner.GetType(), typeof(IDictionary<,>));
            if (dictionaryType != null)
            {
                object key;
                // The text key is converted to the dictionary's key type, so "3" finds int key 3.
                // A null key is refused, because TryGetValue throws on null.
                if (!TryConvert(index, dictionaryType.GetGenericArguments()[0], out key) || key == null)
                {
                    return false;
                }

                object[] args = new object[] { key, null };
                // The out value comes back through args[1].
                bool found = (bool)dictionaryType.GetMethod("TryGetValue").Invoke(owner, args);
                value = args[1];
                return found;
            }

            IDictionary dictionary = owner as IDictionary;
            if (dictionary != null)
            {
                // The non-generic form uses the raw string key, so an int key 3 is not found by
                // "3".
                if (!dictionary.Contains(index))
                {
                    return false;
                }

                value = dictionary[index];
                return true;
            }

            Type readOnlyList = FindGenericInterface(owner.GetType(), typeof(IReadOnlyList<>));
            if (readOnlyList != null && int.TryParse(index, NumberStyles.Integer, CultureInfo.InvariantCulture, out position))
            {
                // IReadOnlyList<T> extends IReadOnlyCollection<T>, so this lookup always finds the
                // Count.
                int count = (int)FindGenericInterface(owner.GetType(), typeof(IReadOnlyCollection<>)).GetProperty("Count").GetValue(owner, null);
                if (position < 0 || position >= count)
                {
                    return false;
                }

                value = readOnlyList.GetProperty("Item").GetValue(owner, new object[] { position });
                return true;
            }

            // The last resort is a public one-argument indexer. Its exceptions (such as a missing
            // key) give false, unlike member getters, whose exceptions propagate.
            PropertyInfo indexer = FindIndexer(owner.GetType());
            if (indexer != null && indexer.GetGetMethod(true) != null)
            {
                object key;
                if (!TryConvert(index, indexer.GetIndexParameters()[0].ParameterType, out key))
                {
                    return false;
                }

                try
                {
                    value = indexer.GetValue(owner, new object[] { key });
                    return true;
                }
                catch (TargetInvocationException)
                {
                    value = null;
                    return false;
                }
            }

            return false;
        }

        private static bool TrySetIndex(object owner, string index, object value)
        {
            IList list = owner as IList;
            int position;
            // Null for non-generic lists; their items are then stored unconverted as object.
            Type elementType = GetElementType(owner.GetType());
            object converted;
            if (list != null && int.TryParse(index, NumberStyles.Integer, CultureInfo.InvariantCulture, out position))
            {
                // Only existing positions are written; a list never grows here.
                if (position < 0 || position >= list.Count || !TryConvert(value, elementType ?? typeof(object), out converted))
                {
                    return false;
                }

                list[position] = converted;
                return true;
            }

            Type dictionaryType = FindGenericInterface(owner.GetType(), typeof(IDictionary<,>));
            if (dictionaryType != null)
            {
                Type[] args = dictionaryType.GetGenericArguments();
                object key;
                if (!TryConvert(index, args[0], out key) || key == null || !TryConvert(value, args[1], out converted))
                {
                    return false;
                }

                // The dictionary indexer adds the key when it is absent and replaces it otherwise.
                dictionaryType.GetProperty("Item").SetValue(owner, converted, new object[] { key });
                return true;
            }

            PropertyInfo indexer = FindIndexer(owner.GetType());
            if (indexer != null && indexer.GetSetMethod(true) != null)
            {
                object key;
                if (!TryConvert(index, indexer.GetIndexParameters()[0].ParameterType, out key) || !TryConvert(value, indexer.PropertyType, out converted))
                {
                    return false;
                }

                indexer.SetValue(owner, converted, new object[] { key });
                return true;
            }

            return false;
        }

        private static Type GetElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }

            // Dictionaries and read-only lists give null here.
            Type listType = FindGenericInterface(type, typeof(IList<>));
            return listType != null ? listType.GetGenericArguments()[0] : null;
        }

        private static PropertyInfo FindIndexer(Type type)
        {
            // Public indexers, inherited ones included. With several one-argument indexers, which
            // one is found is not fixed.
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 1)
                {
                    return property;
                }
            }

            return null;
        }

        private static Type FindGenericInterface(Type type, Type definition)
        {
            // The type itself is checked first, because GetInterfaces on an interface type does
            // not list that interface.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
            {
                return type;
            }

            foreach (Type candidate in type.GetInterfaces())
            {
                if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == definition)
                {
                    return candidate;
                }
            }

            return null;
        }
    }

    /// <summary>One step of a binding path: a member name, or an [index].</summary>
    internal sealed class PathStep
    {
        public readonly string Name;
        public readonly string Index;

        public PathStep(string name, string index)
        {
            Name = name;
            Index = index;
        }

        public bool IsIndex
        {
            // "[]" still counts as an index step, with an empty index that matches no list
            // position.
            get { return Index != null; }
        }

        public override string ToString()
        {
            return IsIndex ? "[" + Index + "]" : Name;
        }
    }
}
