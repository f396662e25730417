// Stand-in for the Unity engine's player loop: the host surface that the example, the tests and
// the scene builders use to build scenes, set serialized fields, run frames and load scenes.
// It is not part of Unity's API; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public sealed class SceneDefinition
    {
        public string name;
        public Action builder;
    }

    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<SceneDefinition> scenes = new List<SceneDefinition>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int buildDepth;
        static int pendingSceneLoad = -1;

        public static bool Building { get { return buildDepth > 0; } }
        public static int ActiveSceneIndex { get; private set; } = -1;
        public static bool QuitRequested { get; internal set; }

        // ---------- Scenes ----------

        /// <summary>Registers a scene in build order; the builder creates its objects.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            scenes.Add(new SceneDefinition { name = name, builder = builder });
        }
        public static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].name : ""; }
        internal static int SceneIndexOf(string name) { return scenes.FindIndex(s => s.name == name); }

        /// <summary>Runs a builder: the objects it creates wake after it returns, as a loaded scene's do.</summary>
        public static void Build(Action builder)
        {
            int first = objects.Count;
            buildDepth++;
            try { builder(); }
            finally { buildDepth--; }
            if (Building) return;
            foreach (GameObject go in objects.Skip(first).ToList())
                if (go.transform.parent == null && !go.destroyed) Wake(go);
        }

        /// <summary>Loads a registered scene at once: what is not DontDestroyOnLoad is destroyed, then the builder runs.</summary>
        public static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError($"Scene with build index {index} is not registered."); return; }
            // Loads the scene immediately, inside this call. Unity's SceneManager.LoadScene
            // finishes a load only in the next frame. A load asked for through RequestSceneLoad is
            // put off to the end of Step, and an async operation's load also runs there.
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad && !g.isPrefab).ToList())
                DestroyNow(go);
            ActiveSceneIndex = index;
            Build(scenes[index].builder ?? (() => { }));
        }
        internal static void RequestSceneLoad(int index) { pendingSceneLoad = index; }
        internal static void AddOperation(AsyncOperation op) { operations.Add(op); }

        /// <summary>Marks an object as a prefab asset: it never wakes nor updates; Instantiate makes live copies.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.isPrefab = true;
            return obj;
        }

        /// <summary>Makes a ScriptableObject asset: the setup sets its fields, then its OnEnable runs.</summary>
        public static T Asset<T>(Action<T> setup = null) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            setup?.Invoke(asset);
            Call(asset, "OnEnable");
            return asset;
        }

        // ---------- Frames ----------

        /// <summary>Runs one frame.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.BeginFrame();

            CallStarts();
            Physics2D.Step();
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && coroutines.Contains(c) && (c.wait == null || c.wait())) c.Step();
            foreach (Component c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
                if (!c.destroyed && (!(c is Behaviour b) || b.enabledValue)) c.HostUpdate(deltaTime);
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");

            foreach (AsyncOperation op in operations.ToList()) op.Advance();
            AsyncOperation ready = operations.FirstOrDefault(o => o.progress >= 0.9f && o.allowSceneActivation);
            if (ready != null)
            {
                operations.Remove(ready);
                LoadScene(ready.sceneIndex);
                ready.Complete();
            }
            if (pendingSceneLoad >= 0) { int i = pendingSceneLoad; pendingSceneLoad = -1; LoadScene(i); }

            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Runs frames for the given seconds.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / deltaTime));
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>Runs frames until the condition holds or the seconds run out; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < maxSeconds; t += deltaTime)
            {
                if (condition()) return true;
                Step(deltaTime);
            }
            return condition();
        }

        /// <summary>Destroys every object, forgets scenes, saved preferences, input and analytics: a first run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            operations.Clear();
            scenes.Clear();
            pendingSceneLoad = -1;
            ActiveSceneIndex = -1;
            QuitRequested = false;
            Time.time = 0; Time.deltaTime = 0;
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Screen.Reset();
            Physics2D.Reset();
            Animator.ClearEvents();
            Unity.Services.Analytics.Events.Recorded.Clear();
            GUIUtility.systemCopyBuffer = "";
        }

        // ---------- Serialized fields ----------

        /// <summary>Sets a field (private ones too) as the inspector would; returns the object.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            FieldInfo f = FindField(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
            f.SetValue(target, value);
            return target;
        }
        /// <summary>Reads a field (private ones too).</summary>
        public static object Get(object target, string field)
        {
            FieldInfo f = FindField(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
            return f.GetValue(target);
        }
        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        static IEnumerable<FieldInfo> InstanceFields(Type t, Type stopAt)
        {
            for (; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }
        static bool IsHostType(Type t) { return t.Assembly == typeof(Host).Assembly; }
        static Type BaseOf(Object o) { return o is MonoBehaviour ? typeof(MonoBehaviour) : o is ScriptableObject ? typeof(ScriptableObject) : typeof(Object); }

        /// <summary>Gives null serialized fields their empty value, as Unity's serializer does.</summary>
        internal static void FillSerializedDefaults(Object o)
        {
            if (IsHostType(o.GetType())) return;
            foreach (FieldInfo f in InstanceFields(o.GetType(), BaseOf(o)))
            {
                if (!IsSerialized(f) || f.GetValue(o) != null) continue;
                object empty = EmptyValue(f.FieldType);
                if (empty != null) f.SetValue(o, empty);
            }
        }
        static object EmptyValue(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsClass && (t.IsSerializable || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) && t.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(t);
            return null;
        }

        // ---------- Lifecycle ----------

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isPrefab && !IsPrefabChild(g)).ToList(); }
        static bool IsPrefabChild(GameObject g) { return g.transform.root.gameObject.isPrefab; }
        static List<MonoBehaviour> LiveBehaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void Wake(GameObject go)
        {
            if (Building || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) if (!c.destroyed && go.activeInHierarchy) WakeComponent(c);
            foreach (Transform child in go.transform.children.ToList())
                if (go.activeInHierarchy && child.gameObject.activeSelf) Wake(child.gameObject);
        }
        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabledValue) Call(mb, "OnDisable");
                StopCoroutines(mb, c => true);
            }
        }
        static void CallStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    any = true;
                    object r = Call(mb, "Start");
                    if (r is IEnumerator e) StartCoroutine(mb, e, null);
                }
            }
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type x = t; x != null && found == null; x = x.BaseType)
                found = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methods[(t, name)] = found;
            return found;
        }

        /// <summary>Calls a method by name, as Unity calls messages; returns what it returned.</summary>
        public static object Call(object target, string method, object argument = null)
        {
            MethodInfo m = FindMethod(target.GetType(), method);
            if (m == null) return null;
            try
            {
                // An exception thrown by a message is logged and then rethrown here. It ends the
                // current Step, Build or Clone and skips the scripts still waiting for that
                // message. Unity instead logs an exception from a message callback and carries on
                // with the other scripts and the rest of the frame.
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                throw e.InnerException;
            }
        }
        public static void SendMessageTo(GameObject go, string method, object value = null)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Call(mb, method, value);
        }

        // ---------- Coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine(owner, routine, methodName);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            c.Step();
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }
        internal static void Finished(Coroutine c) { coroutines.Remove(c); }

        // ---------- Destroy ----------

        internal static void QueueDestroy(Object o, float delay) { destroyQueue.Add((o, Time.time + delay)); }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && active && mb.enabledValue) Call(mb, "OnDisable");
                StopCoroutines(mb, x => true);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---------- Instantiate ----------

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                // Every instance field is copied as it stands, including fields that are not
                // serialized. Arrays, lists and other reference values are shared with the
                // original rather than duplicated. Unity's Instantiate copies only serialized
                // fields and gives the copy its own serialized arrays and lists.
                foreach (FieldInfo f in InstanceFields(so.GetType(), typeof(ScriptableObject))) f.SetValue(copy, f.GetValue(so));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            buildDepth++;
            GameObject root;
            try
            {
                root = CopyHierarchy(source, null, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            finally { buildDepth--; }
            root.transform.localPosition = source.transform.localPosition;
            root.transform.localRotation = source.transform.localRotation;
            root.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                if (worldPositionStays)
                {
                    root.transform.position = source.transform.position;
                    root.transform.SetParent(parent, true);
                }
                else root.transform.SetParent(parent, false);
            }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (!Building) Wake(root);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform ft)
            {
                var tt = (Transform)to;
                tt.localPosition = ft.localPosition; tt.localRotation = ft.localRotation; tt.localScale = ft.localScale;
                if (ft is RectTransform fr && tt is RectTransform tr)
                {
                    tr.sizeDelta = fr.sizeDelta; tr.pivot = fr.pivot; tr.anchorMin = fr.anchorMin; tr.anchorMax = fr.anchorMax;
                }
                return;
            }
            if (from is Behaviour fb) ((Behaviour)to).enabledValue = fb.enabledValue;
            Type stop = from is MonoBehaviour ? typeof(MonoBehaviour) : from is Behaviour ? typeof(Behaviour) : typeof(Component);
            foreach (FieldInfo f in InstanceFields(from.GetType(), stop))
            {
                if (f.IsInitOnly && !IsHostType(f.DeclaringType)) continue;
                if (!IsHostType(f.DeclaringType) && !IsSerialized(f)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object n) ? n : o;
                case string _: return v;
                case Delegate _: return v;
                case UnityEngine.Events.UnityEventBase e: return e.CopyFor(x => (Object)CopyValue(x, map));
                case Array a:
                    {
                        Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                        return copy;
                    }
                case IList list when v.GetType().IsGenericType:
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object x in list) copy.Add(CopyValue(x, map));
                        return copy;
                    }
            }
            Type t = v.GetType();
            if (t.IsClass && t.IsSerializable)
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in InstanceFields(t, typeof(object))) f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }
}
