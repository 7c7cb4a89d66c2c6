// Stand-in for the Unity engine's object bookkeeping: live objects, activation, components, destruction, finding.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();

        internal static void Register(GameObject go) => gameObjects.Add(go);
        internal static void Register(ScriptableObject so) => scriptables.Add(so);

        internal static List<GameObject> GameObjects() => gameObjects;

        internal static MonoBehaviour[] Behaviours() => behaviours.ToArray();

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in gameObjects)
            {
                if (go.transform.m_Parent != null) continue;
                if (go.transform == t) return i;
                i++;
            }
            return 0;
        }

        // ---- components ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName));
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(go, type);
            AddRequired(go, type);
            Component c = SerializedFields.Fill(CreateComponent(go, type));
            if (c is MonoBehaviour mb && go.activeInHierarchy) mb.Activate();
            return c;
        }

        // [RequireComponent(typeof(X))]: the attribute is read by name, any Type it holds is added first.
        static void AddRequired(GameObject go, Type type)
        {
            foreach (object attr in type.GetCustomAttributes(true))
            {
                Type at = attr.GetType();
                if (at.Name != "RequireComponent" && at.Name != "RequireComponentAttribute") continue;
                const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                foreach (FieldInfo fi in at.GetFields(f))
                {
                    if (fi.FieldType != typeof(Type)) continue;
                    Type required = fi.GetValue(attr) as Type;
                    if (required != null && required != type && go.GetComponent(required) == null) AddComponent(go, required);
                }
            }
        }

        // Makes the component without bringing it alive (Instantiate copies fields before Awake).
        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (Exception e)
            {
                Debug.LogError("Can't add component of type " + type.FullName + ": " + e.Message);
                return null;
            }
            c.m_GameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        // A Transform subclass (RectTransform) takes the place of the GameObject's transform, keeping its values.
        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            if (type.IsInstanceOfType(old)) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            t.m_Children = old.m_Children;
            foreach (Transform child in t.m_Children) child.m_Parent = t;
            if (t.m_Parent != null)
            {
                int i = t.m_Parent.m_Children.IndexOf(old);
                if (i >= 0) t.m_Parent.m_Children[i] = t;
            }
            go.components[go.components.IndexOf(old)] = t;
            go.m_Transform = t;
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
            old.isDestroyed = true;
            return t;
        }

        // ---- activation ----

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) ActivateTree(go);
            else if (!now && wasActive) DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.isDestroyed && mb.m_GameObject == go) mb.Activate();
                if (!go.activeInHierarchy) return;
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.isDestroyed) mb.Deactivate();
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) DeactivateTree(child.gameObject);
        }

        // ---- destruction ----

        internal static void MarkForDestroy(Object obj)
        {
            if (obj.isDestroyPending) return;
            obj.isDestroyPending = true;
            destroyQueue.Add(obj);
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        // End of frame: what Destroy() asked for goes now (OnDisable, OnDestroy, children too).
        internal static void ProcessDestroys()
        {
            for (int i = delayedDestroys.Count - 1; i >= 0; i--)
            {
                if (Time.time < delayedDestroys[i].Value) continue;
                Object o = delayedDestroys[i].Key;
                delayedDestroys.RemoveAt(i);
                if (!o.isDestroyed) MarkForDestroy(o);
            }
            int guard = 0;
            while (destroyQueue.Count > 0 && guard++ < 100)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t)
            {
                if (t.gameObject != null && !t.gameObject.isDestroyed)
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                obj.isDestroyPending = false;
            }
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                if (obj is ScriptableObject so)
                {
                    Messages.Call(so, Messages.OnDisable);
                    Messages.Call(so, Messages.OnDestroy);
                    scriptables.Remove(so);
                }
                obj.isDestroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                bool hadAwake = mb.awoken;
                mb.Deactivate();
                if (hadAwake) Messages.Call(mb, Messages.OnDestroy);
                Forget(mb);
            }
            if (c.m_GameObject != null) c.m_GameObject.components.Remove(c);
            c.isDestroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.isDestroyed) return;
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.isDestroyed) mb.Deactivate();
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.isDestroyed && mb.awoken) Messages.Call(mb, Messages.OnDestroy);
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour mb) Forget(mb);
                    c.isDestroyed = true;
                }
                g.isDestroyed = true;
                gameObjects.Remove(g);
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, into);
        }

        static void Forget(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            Coroutines.StopAll(mb);
            Invokes.Cancel(mb, null);
        }

        // ---- finding ----

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            if (type == null) return found;
            bool wantGameObjects = type.IsAssignableFrom(typeof(GameObject));
            bool wantComponents = type.IsInterface || typeof(Component).IsAssignableFrom(type) || type == typeof(Object) || type == typeof(object);
            if (wantGameObjects || wantComponents)
            {
                foreach (GameObject go in gameObjects)
                {
                    if (go.isDestroyed) continue;
                    if (!(includeInactive || go.activeInHierarchy)) continue;
                    if (wantGameObjects) found.Add(go);
                    if (!wantComponents) continue;
                    foreach (Component c in go.components)
                        if (!c.isDestroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            if (type.IsInterface || type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject so in scriptables)
                    if (!so.isDestroyed && type.IsInstanceOfType(so)) found.Add(so);
            }
            return found;
        }

        // ---- scene unload and reset ----

        internal static void DestroyScene(bool keepDontDestroyOnLoad)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.isDestroyed || go.transform.m_Parent != null || go.isTemplate) continue;
                if (keepDontDestroyOnLoad && go.dontDestroyOnLoad) continue;
                DestroyNow(go);
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.isDestroyed && go.transform.m_Parent == null) DestroyNow(go);
            foreach (ScriptableObject so in scriptables.ToArray()) so.isDestroyed = true;
            gameObjects.Clear();
            behaviours.Clear();
            scriptables.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
        }
    }
}
