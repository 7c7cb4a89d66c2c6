// Stand-in for the Unity engine's Instantiate: copies a GameObject tree with its components and serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly object Skip = new object();

        class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component comp) source = comp.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(new RefComparer());
            GameObject copy = CopyTree(source, map);
            copy.SetName(source.GetName() + "(Clone)");
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component from) CopyComponent(from, (Component)pair.Value, map);

            Transform t = copy.transform, st = source.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = st.position;
                t.rotation = st.rotation;
                if (parent != null) t.localScale = Scale(st.lossyScale, parent.lossyScale);
            }
            copy.isTemplate = false;
            Engine.ActivationChanged(copy, false);
            return (Object)map[original];
        }

        static Vector3 Scale(Vector3 world, Vector3 parent)
            => new Vector3(parent.x != 0f ? world.x / parent.x : 0f, parent.y != 0f ? world.y / parent.y : 0f, parent.z != 0f ? world.z / parent.z : 0f);

        // Builds the copy as a template (not alive) so no Awake runs before every field is in place.
        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.GetName(), true);
            map[source] = copy;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.hideFlags = source.hideFlags;
            if (source.transform.GetType() != typeof(Transform)) Engine.ReplaceTransform(copy, source.transform.GetType());
            foreach (Component c in source.components.ToArray())
            {
                if (c.isDestroyed) continue;
                if (c is Transform) { map[c] = copy.transform; continue; }
                Component cc = Engine.CreateComponent(copy, c.GetType());
                if (cc != null) map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children.ToArray())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
                childCopy.isTemplate = false;
            }
            return copy;
        }

        static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Transform ft)
            {
                var tt = (Transform)to;
                tt.m_LocalPosition = ft.m_LocalPosition;
                tt.m_LocalRotation = ft.m_LocalRotation;
                tt.m_LocalScale = ft.m_LocalScale;
            }
            if (from is Behaviour fb) SetEnabledQuietly((Behaviour)to, fb.enabled);
            to.hideFlags = from.hideFlags;
            CopyFields(from, to, from.GetType(), map, 0);
        }

        static void SetEnabledQuietly(Behaviour b, bool value)
        {
            FieldInfo f = typeof(Behaviour).GetField("m_Enabled", BindingFlags.Instance | BindingFlags.NonPublic);
            f.SetValue(b, value);
        }

        static bool IsEngineBase(Type t)
            => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
               || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object);

        // The game's fields are copied as Unity serializes them (public or [SerializeField], serializable type);
        // the stand-ins' own component types (UI, Animator ...) keep all their state.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsLiteral) continue;
                    if (!engineType && !IsSerialized(f)) continue;
                    object value = CopyValue(f.GetValue(from), map, depth, engineType);
                    if (ReferenceEquals(value, Skip)) continue;
                    try { f.SetValue(to, value); }
                    catch (Exception) { }
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && !HasSerializeField(f)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool HasSerializeField(FieldInfo f)
        {
            foreach (object a in f.GetCustomAttributes(true))
            {
                string n = a.GetType().Name;
                if (n == "SerializeField" || n == "SerializeFieldAttribute") return true;
            }
            return false;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == stubs) return true;
            if (t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable;
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth, bool engineType)
        {
            // A null field of the game's serializable class stays null in the copy; Unity, without
            // SerializeReference, gives the copy a new default instance.
            if (value == null) return null;
            if (value is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string) return value;
            if (value is Delegate) return engineType ? value : Skip;
            if (depth > 8) return value;
            if (vt.IsArray)
            {
                var src = (Array)value;
                Array dst = Array.CreateInstance(vt.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e = CopyValue(src.GetValue(i), map, depth + 1, engineType);
                    if (!ReferenceEquals(e, Skip)) dst.SetValue(e, i);
                }
                return dst;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var dst = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    object e = CopyValue(item, map, depth + 1, engineType);
                    if (!ReferenceEquals(e, Skip)) dst.Add(e);
                }
                return dst;
            }
            if (vt.Namespace != null && vt.Namespace.StartsWith("System"))
            {
                if (vt.IsValueType) return value;
                if (vt.IsGenericType && value is IEnumerable)
                {
                    try { return Activator.CreateInstance(vt, value); }
                    catch (Exception) { return value; }
                }
                return value;
            }
            if (vt.Assembly == stubs && vt.IsValueType) return value;
            if (!vt.IsValueType && !IsSerializableType(vt)) return value;
            object copy;
            try
            {
                // The copy keeps the value's runtime type; Unity, without SerializeReference,
                // rebuilds the game's class as the field's declared type.
                copy = vt.IsValueType ? value : (vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(vt, true)
                    : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(vt));
            }
            catch (Exception)
            {
                return value;
            }
            CopyFields(value, copy, vt, map, depth + 1);
            return copy;
        }

        // Instantiate of an asset (ScriptableObject, TextAsset, ...): a copy with its own identity.
        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = ScriptableObject.CreateInstance(original.GetType());
                CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(new RefComparer()), 0);
            }
            else copy = original.MemberwiseCopy();
            copy.SetName(original.GetName() + "(Clone)");
            return copy;
        }
    }
}
