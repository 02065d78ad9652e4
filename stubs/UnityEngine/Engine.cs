// Stand-in for the Unity engine: the player loop that a host drives (Engine), Time, Input, Random,
// Debug, Cursor, Resources and the project's settings files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The part of the engine a host plays: it starts a fresh world, makes prefab templates and ticks
    /// frames (Start, FixedUpdate steps, Update, invokes, coroutines, end-of-frame destroys and scene loads).
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static double fixedAccumulator;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public float due;
            public float rate;
        }

        public static void NewWorld(int seed = 1)
        {
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Random.InitState(seed);
            Shader.globals.Clear();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            AudioListener.pause = false;
            SceneManagement.SceneManager.Reset();
        }

        /// <summary>
        /// A template outside the scene: it gets no messages and Find does not see it; Instantiate
        /// brings copies of it into the scene.
        /// </summary>
        public static GameObject Prefab(string name, Transform parent = null) => new GameObject(name, true, parent);

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            int frames = (int)Math.Round(seconds / deltaTime);
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        public static void Frame(float deltaTime = 0.02f)
        {
            Time.BeginFrame(deltaTime);
            foreach (MonoBehaviour mb in Behaviours())
            {
                EnsureStarted(mb);
            }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (Runs(mb))
                    {
                        EnsureStarted(mb);
                        Call(mb, "FixedUpdate", null);
                    }
                }
                Time.inFixedStep = false;
            }

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Runs(mb))
                {
                    EnsureStarted(mb);
                    Call(mb, "Update", null);
                }
            }
            RunInvokes();
            RunCoroutines();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && go.activeInHierarchy)
                    {
                        c.Tick();
                    }
                }
            }
            Input.EndFrame();
            ProcessDestroys();
            if (SceneManagement.SceneManager.Switch())
            {
                foreach (GameObject go in SceneObjects())
                {
                    if (go.transform.parent == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> scene = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && !go.isPrefab)
                {
                    scene.Add(go);
                }
            }
            return scene;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabledField && mb.gameObject.activeInHierarchy;

        static void EnsureStarted(MonoBehaviour mb)
        {
            if (!mb.started && Runs(mb))
            {
                mb.started = true;
                Call(mb, "Start", null);
            }
        }

        internal static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform child in go.transform.children)
            {
                MarkPrefab(child.gameObject);
            }
        }

        /// <summary>
        /// Sends Awake/OnEnable or OnDisable to the components whose object changed its active state.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            bool active = go.activeInHierarchy;
            if (active != go.activeCache)
            {
                go.activeCache = active;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed)
                    {
                        if (active)
                        {
                            c.Activate();
                        }
                        else
                        {
                            c.Deactivate();
                        }
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            if (methods.TryGetValue((type, name, withArgument), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && (count == 0 || (count == 1 && withArgument)))
                    {
                        if (found == null || count == 1)
                        {
                            found = m;
                        }
                    }
                }
            }
            methods[(type, name, withArgument)] = found;
            return found;
        }

        /// <summary>
        /// Calls a message by name; an exception thrown by a script surfaces to the host.
        /// </summary>
        internal static void Call(MonoBehaviour mb, string name, object argument)
        {
            MethodInfo method = FindMethod(mb.GetType(), name, argument != null);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.lastStepFrame = Time.frameCount;
            if (c.done || !c.routine.MoveNext() || c.done)
            {
                c.done = true;
                return;
            }
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && (match == null || match(c)))
                {
                    c.done = true;
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.lastStepFrame >= Time.frameCount)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                else if (Time.time >= c.resumeAt)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float rate) =>
            invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = Time.time + time, rate = rate });

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.owner.destroyed)
                {
                    invokes.Remove(entry);
                }
                else if (entry.due <= Time.time && entry.owner.gameObject.activeInHierarchy)
                {
                    if (entry.rate > 0f)
                    {
                        entry.due += entry.rate;
                    }
                    else
                    {
                        invokes.Remove(entry);
                    }
                    Call(entry.owner, entry.methodName, null);
                }
            }
        }

        internal static void QueueDestroy(Object target, float delay) => destroyQueue.Add((target, Time.time + delay));

        static void ProcessDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.due <= Time.time + 1e-5f)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                go.activeSelfField = false;
                Refresh(go);
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (target is Component c && !(c is Transform))
            {
                if (c.gameObject.activeCache)
                {
                    c.Deactivate();
                }
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Call(mb, "OnDestroy", null);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Call(mb, "OnDestroy", null);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        /// <summary>
        /// Instantiate: copies the hierarchy with its components' serialized fields; references into
        /// the copied hierarchy point at the copies.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject copy = CloneTree(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
            }
            copy.transform.SetParent(parent, false);
            if (placed)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            ClearActiveCache(copy);
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name, false, null);
            copy.activeCache = true;
            copy.transform.SetParent(parent, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfField = source.activeSelfField;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.Attach(copy);
                copy.components.Add(made);
                if (c is Behaviour b)
                {
                    ((Behaviour)made).enabledField = b.enabledField;
                }
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        static void ClearActiveCache(GameObject go)
        {
            go.activeCache = false;
            foreach (Transform child in go.transform.children)
            {
                ClearActiveCache(child.gameObject);
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                    {
                        arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(Remap(item, map));
                    }
                    return listCopy;
                default:
                    return value;
            }
        }
    }

    public static class Time
    {
        static float frameDelta;
        internal static bool inFixedStep;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            frameDelta = 0f;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            time = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            frameDelta = unscaled * timeScale;
            time += frameDelta;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
        Mouse0, Mouse1, Mouse2
    }

    /// <summary>
    /// Input as the host feeds it: keys and mouse buttons held, presses seen only on their frame,
    /// and named axes.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            axes.Clear();
        }

        internal static void EndFrame() => pressed.Clear();

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down)
            {
                held.Remove(key);
            }
        }

        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool anyKey => held.Count > 0;
    }

    public static class Random
    {
        static System.Random generator = new System.Random(1);

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => minInclusive >= maxExclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);

        public static Quaternion rotation
        {
            get
            {
                double u1 = generator.NextDouble(), u2 = generator.NextDouble() * 2 * Math.PI, u3 = generator.NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }

    /// <summary>
    /// Unity's console; here the messages go to standard error.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Loads an asset that the project ships under a Resources folder; only materials are asked for.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Material) || ProjectFiles.Root == null)
            {
                return null;
            }
            foreach (string folder in Directory.GetDirectories(ProjectFiles.Root, "Resources", SearchOption.AllDirectories))
            {
                string directory = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
                if (Directory.Exists(directory) && Directory.GetFiles(directory, Path.GetFileName(path) + ".*").Length > 0)
                {
                    return (T)(Object)new Material((Shader)null) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The project folder (the one holding ProjectSettings) and the layer names of its TagManager.
    /// </summary>
    static class ProjectFiles
    {
        static List<string> layers;
        static string root;

        internal static string Root => root ??= FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());

        static string FindRoot(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "ProjectSettings", "TagManager.asset")))
                {
                    return d.FullName;
                }
            }
            return null;
        }

        internal static List<string> Layers
        {
            get
            {
                if (layers != null)
                {
                    return layers;
                }
                layers = new List<string>();
                bool inLayers = false;
                foreach (string line in File.ReadAllLines(Path.Combine(Root, "ProjectSettings", "TagManager.asset")))
                {
                    string trimmed = line.Trim();
                    if (trimmed.EndsWith(":"))
                    {
                        inLayers = trimmed == "layers:";
                    }
                    else if (inLayers && trimmed.StartsWith("-"))
                    {
                        layers.Add(trimmed.Substring(1).Trim());
                    }
                }
                return layers;
            }
        }
    }
}
