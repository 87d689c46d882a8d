// Stand-in for the Unity engine, written for this project; not Unity's code.
// The host-facing Engine (frames, scenes, destroys, life-cycle messages, Instantiate), Time and
// SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Only these five messages are looked up and sent; OnEnable, OnDisable, LateUpdate,
        /// FixedUpdate and Unity's other messages are never called here.
        /// </summary>
        private sealed class Messages
        {
            public MethodInfo Awake;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo OnDestroy;
            public MethodInfo OnApplicationQuit;
        }

        private struct PendingDestroy
        {
            public Object Target;
            public float Due;
        }

        private static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
        private static int pendingLoad = -1;
        private static int holdAwake;
        private static float gameTime;
        private static bool quitRequested;

        /// <summary>Data folder: Application.streamingAssetsPath and persistentDataPath lie inside it.</summary>
        public static string DataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in");

        /// <summary>True after Application.Quit() was called.</summary>
        public static bool QuitRequested
        {
            get { return quitRequested; }
        }

        /// <summary>Game time elapsed (sum of scaled dt).</summary>
        public static float Time
        {
            get { return gameTime; }
        }

        /// <summary>Live root GameObjects in creation order.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && (object)go.transform.parentTransform == null)
                    {
                        yield return go;
                    }
                }
            }
        }

        /// <summary>Registers the builder of a scene.</summary>
        public static void AddScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>
        /// One frame: Time.deltaTime = dt * Time.timeScale; pending Starts, then Updates (creation
        /// order, active and enabled), then due destroys, then a pending scene load, then this
        /// frame's input edges are cleared. Audio sources advance by the scaled dt first.
        /// </summary>
        public static void Step(float dt)
        {
            UnityEngine.Time.unscaledDeltaTime = dt;
            UnityEngine.Time.deltaTime = dt * UnityEngine.Time.timeScale;
            gameTime += UnityEngine.Time.deltaTime;

            Component[] snapshot = components.ToArray();
            foreach (Component c in snapshot)
            {
                AudioSource source = c as AudioSource;
                if ((object)source != null && !source.destroyed)
                {
                    source.Advance(UnityEngine.Time.deltaTime);
                }
            }
            foreach (Component c in snapshot)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    // An IEnumerator Start is found like any other method, but invoking it only
                    // builds the iterator, so its body never runs; Unity would run it as a
                    // coroutine.
                    Send(mb, MessagesOf(mb).Start);
                }
            }
            foreach (Component c in snapshot)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed && mb.started && mb.enabled && mb.go.activeInHierarchy)
                {
                    Send(mb, MessagesOf(mb).Update);
                }
            }

            RunDueDestroys();

            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadNow(index);
            }

            Input.ClearEdges();
        }

        /// <summary>
        /// Destroys everything (persistent roots too; OnDestroy runs and its exceptions are
        /// ignored), forgets scenes, time, input, the quit flag; platform back to WindowsEditor,
        /// Screen back to 1080x1920, timeScale to 1. DataPath is kept. For tests.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parentTransform == null)
                {
                    DestroyGameObject(go, true);
                }
            }
            objects.Clear();
            components.Clear();
            pendingDestroys.Clear();
            pendingOperations.Clear();
            scenes.Clear();
            pendingLoad = -1;
            holdAwake = 0;
            gameTime = 0f;
            quitRequested = false;
            UnityEngine.Time.deltaTime = 0f;
            UnityEngine.Time.unscaledDeltaTime = 0f;
            UnityEngine.Time.timeScale = 1f;
            Input.ResetAll();
            Application.ResetAll();
            Screen.ResetAll();
            Cursor.visible = true;
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour that has woken, in creation order.</summary>
        public static void SendApplicationQuit()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed && mb.awoken)
                {
                    Send(mb, MessagesOf(mb).OnApplicationQuit);
                }
            }
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Register(Component c)
        {
            components.Add(c);
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (!c.destroyed)
                {
                    yield return c;
                }
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        private static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
        }

        // ---- messages ----

        private static Messages MessagesOf(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            Messages m;
            if (!messageCache.TryGetValue(type, out m))
            {
                m = new Messages();
                m.Awake = Find(type, "Awake");
                m.Start = Find(type, "Start");
                m.Update = Find(type, "Update");
                m.OnDestroy = Find(type, "OnDestroy");
                m.OnApplicationQuit = Find(type, "OnApplicationQuit");
                messageCache[type] = m;
            }
            return m;
        }

        /// <summary>The most derived parameterless instance method of that name, below MonoBehaviour.</summary>
        private static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (mi != null)
                {
                    return mi;
                }
            }
            return null;
        }

        private static void Send(MonoBehaviour mb, MethodInfo mi)
        {
            if (mi != null)
            {
                // With DoNotWrapExceptions, an exception from a message leaves Send unchanged and
                // aborts the rest of the Step; Unity logs such an exception and goes on with the
                // other behaviours.
                mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        /// <summary>Awake for one component, unless a scene is being built (then it waits).</summary>
        internal static void AwakeOne(Component c)
        {
            if (holdAwake > 0 || c.awoken || c.destroyed)
            {
                return;
            }
            c.awoken = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                Send(mb, MessagesOf(mb).Awake);
            }
        }

        /// <summary>Awake, depth first, for the components under go that are active in hierarchy and never woke.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (holdAwake > 0 || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                AwakeOne(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                AwakeTree(child.go);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new PendingDestroy { Target = obj, Due = gameTime + t });
        }

        private static void RunDueDestroys()
        {
            bool any = false;
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                PendingDestroy p = pendingDestroys[i];
                if (p.Due <= gameTime)
                {
                    pendingDestroys.RemoveAt(i);
                    i--;
                    DestroyNow(p.Target);
                    any = true;
                }
            }
            if (any)
            {
                Compact();
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go, false);
                return;
            }
            Transform tr = obj as Transform;
            if ((object)tr != null)
            {
                // Destroying a Transform destroys its whole GameObject here; Unity refuses to
                // destroy a Transform component and logs an error instead.
                DestroyGameObject(tr.go, false);
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                DestroyComponent(c, false);
                c.go.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject go, bool ignoreErrors)
        {
            if (go.destroyed)
            {
                return;
            }
            Transform parent = go.transform.parentTransform;
            if ((object)parent != null)
            {
                parent.children.Remove(go.transform);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c, ignoreErrors);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyGameObject(child.go, ignoreErrors);
            }
            go.destroyed = true;
        }

        /// <summary>OnDestroy runs only for components whose Awake ran.</summary>
        private static void DestroyComponent(Component c, bool ignoreErrors)
        {
            if (c.destroyed)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && mb.awoken)
            {
                try
                {
                    Send(mb, MessagesOf(mb).OnDestroy);
                }
                catch (Exception)
                {
                    if (!ignoreErrors)
                    {
                        c.destroyed = true;
                        throw;
                    }
                }
            }
            c.destroyed = true;
        }

        // ---- scenes ----

        internal static void RequestLoad(int buildIndex, AsyncOperation op)
        {
            if (!scenes.ContainsKey(buildIndex))
            {
                // An unregistered build index throws at the call here, whereas Unity logs an error
                // and loads nothing.
                throw new ArgumentException("No scene registered with build index " + buildIndex);
            }
            pendingLoad = buildIndex;
            if (op != null)
            {
                pendingOperations.Add(op);
            }
        }

        private static void LoadNow(int buildIndex)
        {
            AsyncOperation[] operations = pendingOperations.ToArray();
            pendingOperations.Clear();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parentTransform == null && !go.persistent)
                {
                    DestroyGameObject(go, false);
                }
            }
            pendingDestroys.RemoveAll(p => p.Target.destroyed);
            Compact();

            holdAwake++;
            try
            {
                scenes[buildIndex]();
            }
            finally
            {
                holdAwake--;
            }
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (!c.awoken && !c.destroyed && c.go.activeInHierarchy)
                {
                    AwakeOne(c);
                }
            }
            foreach (AsyncOperation op in operations)
            {
                op.done = true;
            }
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Transform parent, bool keepWorld) where T : Object
        {
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if ((object)sourceComponent != null)
            {
                source = sourceComponent.gameObject;
            }
            if ((object)source == null)
            {
                // Unity's Instantiate also clones other objects, such as ScriptableObjects; here
                // they throw.
                throw new ArgumentException("Instantiate: only GameObjects and components can be cloned here");
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject clone = CloneTree(source, map, sources);
            clone.name = source.name + "(Clone)";
            foreach (Component src in sources)
            {
                CopyFields(src, (Component)map[src], map);
            }

            Transform ct = clone.transform;
            ct.localScaleValue = source.transform.localScaleValue;
            if ((object)parent != null)
            {
                ct.parentTransform = parent;
                parent.children.Add(ct);
                ct.localPositionValue = source.transform.localPositionValue;
            }
            else
            {
                ct.localPositionValue = keepWorld ? source.transform.position : source.transform.localPositionValue;
            }
            AwakeTree(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform);
            clone.active = source.active;
            clone.tag = source.tag;
            map[source] = clone;

            Transform st = source.transform;
            Transform ct = clone.transform;
            map[st] = ct;
            ct.localPositionValue = st.localPositionValue;
            ct.localScaleValue = st.localScaleValue;
            ct.localEulerAngles = st.localEulerAngles;
            RectTransform srt = st as RectTransform;
            if ((object)srt != null)
            {
                ((RectTransform)ct).sizeDelta = srt.sizeDelta;
            }

            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = clone;
                clone.components.Add(copy);
                Register(copy);
                map[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in st.children)
            {
                GameObject childClone = CloneTree(child.go, map, sources);
                childClone.transform.parentTransform = ct;
                ct.children.Add(childClone.transform);
            }
            return clone;
        }

        /// <summary>
        /// Copies the fields an inspector would: public and [SerializeField] ones of the game's
        /// classes (walking up to MonoBehaviour), every field of the stand-in's own component
        /// classes; never readonly, [NonSerialized] or delegate fields.
        /// </summary>
        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            Assembly engine = typeof(Engine).Assembly;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            Behaviour b = src as Behaviour;
            if ((object)b != null)
            {
                ((Behaviour)dst).enabled = b.enabled;
            }
        }

        /// <summary>Objects inside the cloned hierarchy become their counterparts; arrays and lists are copied element-wise.</summary>
        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            object mapped;
            if (value is Object && map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }
                return list;
            }
            // Any other reference, such as a [Serializable] class instance, is shared between
            // source and clone; Unity's Instantiate gives the clone its own copy.
            return value;
        }
    }

    public static class Time
    {
        /// <summary>Scaled length of the current frame.</summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the end of the current (or, outside a frame, the next) Engine.Step.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestLoad(sceneBuildIndex, null);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            // The async load completes at the same end of Step as LoadScene, with no frames in
            // between; Unity spreads it over frames and also offers allowSceneActivation, which
            // this stub lacks.
            Engine.RequestLoad(sceneBuildIndex, op);
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>0 until the scene is loaded, then 1.</summary>
        public float progress
        {
            // This jumps from 0 straight to 1; Unity reports intermediate values while loading and
            // holds at 0.9 until the scene activates.
            get { return done ? 1f : 0f; }
        }
    }
}
