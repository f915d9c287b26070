// Stand-in for Unity's player loop: object registry, lifecycle messages, frame loop, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static event Action<float> FixedStepHooks;
        public static event Action FrameEndHooks;
        public static event Action ResetHooks;

        public static bool QuitRequested { get; set; }
        public static List<string> Log { get; } = new List<string>();

        const float FrameTime = 1f / 60f;

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly List<Component> pendingStarts = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly Queue<(string name, AsyncOperation op)> loads = new Queue<(string, AsyncOperation)>();
        static int building;
        static double time, fixedAccumulator;

        internal sealed class Timer
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal double due;
            internal readonly float repeat;
            internal Timer(MonoBehaviour owner, string method, double due, float repeat) { this.owner = owner; this.method = method; this.due = due; this.repeat = repeat; }
        }

        // ---- host-facing ----

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as '" + name + "'");
            DoLoad(name);
        }

        public static void MarkPrefab(GameObject go)
        {
            if (go.activeInHierarchy && !go.IsAsset) Deaden(go);
            go.prefabMark = true;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        // One frame of 1/60 s: Starts, fixed steps, Update, coroutines and Invokes, frame-end hooks, destroys, scene loads.
        public static void Step()
        {
            // Each step advances a fixed 1/60 s regardless of the real elapsed time, and deltaTime
            // is that value times timeScale with no cap; Unity measures the real frame time and
            // clamps deltaTime to Time.maximumDeltaTime.
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            float delta = FrameTime * Time.timeScale;
            time += delta;
            Time.time = (float)time;
            Time.deltaTime = delta;

            RunStarts();
            fixedAccumulator += delta;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime * (1 - 1e-5))
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                RunStarts();
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Component c in Running()) if (c.live && !c.destroyed) Call(c, "FixedUpdate");
                FixedStepHooks?.Invoke(Time.fixedDeltaTime);
                Time.deltaTime = delta;
            }
            foreach (Component c in Running()) if (c.live && !c.destroyed) Call(c, "Update");
            RunCoroutines();
            RunTimers();
            FrameEndHooks?.Invoke();
            RunDestroys();
            while (loads.Count > 0)
            {
                var (name, op) = loads.Dequeue();
                DoLoad(name);
                op.progress = 1f;
                op.isDone = true;
            }
            Input.EndFrame();
        }

        public static void Reset()
        {
            // Like quitting: live objects get OnDisable (unhooking static events) before they go.
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && !go.IsAsset && go.transform.parent == null && go.activeInHierarchy) Deaden(go);
            foreach (GameObject go in gameObjects.ToArray()) MarkDestroyed(go);
            gameObjects.Clear();
            scenes.Clear();
            pending.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            loads.Clear();
            building = 0;
            time = fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Log.Clear();
            QuitRequested = false;
            ResetHooks?.Invoke();
        }

        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);
        public static void PressMouseButton(int button) => Input.keysDown.Add(KeyCode.Mouse0 + button);
        public static void SetAxis(string name, float value) => Input.SetAxis(name, value);
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
        public static void SetAcceleration(Vector3 acceleration) => Input.acceleration = acceleration;
        public static void SetTouches(params Touch[] touches) => Input.touches = new List<Touch>(touches);

        // ---- for the rest of the stand-in ----

        internal static void Send(GameObject go, string method, object[] args, bool includeDisabled)
        {
            if (go == null || go.IsAsset) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && (includeDisabled || mb.enabled)) Call(mb, method, args);
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            if (building > 0) AddPending(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects() =>
            gameObjects.ToArray().Where(go => !go.destroyed && !go.IsAsset && go.activeInHierarchy);

        internal static IEnumerable<Object> LiveObjects()
        {
            foreach (GameObject go in LiveGameObjects())
            {
                yield return go;
                foreach (Component c in go.components.ToArray()) yield return c;
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Debug.LogError(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e.StackTrace);
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        // The most derived declaration (any access), also when only a base class declares it.
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && !IsEngineBase(t); t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount);
            methods[(type, name, argCount)] = found;
            return found;
        }

        static void Call(Component c, string name, object[] args = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args?.Length ?? 0);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, args);
                // Here any message that returns an IEnumerator is run as a coroutine, including
                // Awake and Update, which Unity will not run as coroutines.
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e); }
        }

        // ---- lifecycle ----

        static void AddPending(GameObject go)
        {
            if (!pending.Contains(go)) pending.Add(go);
        }

        // go has just become active in the hierarchy (or was created active): Awake/OnEnable down the hierarchy.
        internal static void Enliven(GameObject go)
        {
            if (go.destroyed || go.IsAsset || !go.activeInHierarchy) return;
            if (building > 0) AddPending(go);
            else foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform child in go.transform.children.ToArray()) Enliven(child.gameObject);
        }

        // One component added to, or enabled on, an active object.
        internal static void Enliven(GameObject go, Component c)
        {
            if (go.destroyed || go.IsAsset || !go.activeInHierarchy) return;
            if (building > 0 && !c.awoken) AddPending(go);
            else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy || c.go.IsAsset) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed || !c.go.activeInHierarchy) return;
            }
            if (!c.live && c.IsEnabled)
            {
                c.live = true;
                Call(c, "OnEnable");
                if (!c.started) pendingStarts.Add(c);
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.live) return;
            c.live = false;
            Call(c, "OnDisable");
        }

        // go has just become inactive in the hierarchy: OnDisable down the hierarchy, coroutines stop.
        internal static void Deaden(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deaden(child.gameObject);
        }

        static void FlushPending()
        {
            GameObject[] list = pending.ToArray();
            pending.Clear();
            foreach (GameObject go in list)
                if (!go.destroyed && !go.IsAsset && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) Wake(c);
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                Component[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (Component c in batch)
                {
                    if (c.started || !c.live || c.destroyed || c.go.IsAsset) continue;
                    c.started = true;
                    Call(c, "Start");
                }
            }
        }

        // Components that get FixedUpdate/Update: started and enabled on active scene objects.
        static List<Component> Running()
        {
            var list = new List<Component>();
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && !go.IsAsset && go.activeInHierarchy)
                    foreach (Component c in go.components) if (c.started && c.live) list.Add(c);
            return list;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                co.Step();
            }
            coroutines.RemoveAll(co => co.done);
        }

        static void RunTimers()
        {
            foreach (Timer t in invokes.ToArray())
            {
                if (t.owner.destroyed) { invokes.Remove(t); continue; }
                if (time + 1e-6 < t.due) continue;
                if (t.repeat > 0f) t.due += t.repeat;
                else invokes.Remove(t);
                if (FindMethod(t.owner.GetType(), t.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Call(t.owner, t.method);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroys.Add((obj, time + delay));
        }

        static void RunDestroys()
        {
            // Destroys requested by OnDisable during this pass are done in the same pass.
            while (destroys.Exists(d => d.at <= time + 1e-6))
            {
                var due = destroys.FindAll(d => d.at <= time + 1e-6);
                destroys.RemoveAll(d => d.at <= time + 1e-6);
                foreach (var entry in due) DestroyNow(entry.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy && !go.IsAsset) Deaden(go);
                    go.transform.parent?.children.Remove(go.transform);
                    MarkDestroyed(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    Disable(c);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    c.go.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            gameObjects.Remove(go);
            go.destroyed = true;
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            loads.Enqueue((name, op));
            return op;
        }

        // Unloads every scene object not kept by DontDestroyOnLoad, then builds the scene with Awake/OnEnable held until it is built.
        static void DoLoad(string name)
        {
            // As Unity unloads a scene: every object is disabled while all of them still exist, then all go.
            GameObject[] unloaded = gameObjects.Where(go => !go.destroyed && go.transform.parent == null && !go.IsAsset && !go.dontDestroyOnLoad).ToArray();
            foreach (GameObject go in unloaded)
                if (go.activeInHierarchy) Deaden(go);
            foreach (GameObject go in unloaded) DestroyNow(go);
            building++;
            try { scenes[name](); }
            finally { building--; }
            FlushPending();
        }

        // ---- components and serialized fields ----

        internal static Component CreateComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
                throw new ArgumentException("Can't add component of type " + type.Name);
            return (Component)CreateInstance(type);
        }

        static object CreateInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        static IEnumerable<FieldInfo> DeclaredFields(Type type, bool toObject)
        {
            for (Type t = type; t != null && (toObject ? t != typeof(object) : !IsEngineBase(t)); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    yield return f;
        }

        static bool IsPlainSerializable(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) &&
            !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Like Unity's serializer: public or [SerializeField] fields of array, List<T> or [Serializable] class type are never null.
        internal static void FillSerializedFields(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in DeclaredFields(target.GetType(), !(target is Object)))
            {
                if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsList(ft)) value = Activator.CreateInstance(ft);
                    else if (IsPlainSerializable(ft)) value = CreateInstance(ft);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsPlainSerializable(ft) && !IsList(ft)) FillSerializedFields(value, depth + 1);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                // An asset (e.g. a Material): a copy whose containers are its own.
                Object asset = original.ShallowCopy();
                foreach (FieldInfo f in DeclaredFields(asset.GetType(), false))
                    if (TryMap(f.GetValue(asset), map, out object value)) f.SetValue(asset, value);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject copy = CopyHierarchy(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            copy.name = source.name + "(Clone)";
            // When placed is true, parent is never applied here, and position and rotation are set
            // as local values of a root object; Unity's Instantiate with a position, rotation and
            // parent also parents the copy.
            if (placed)
            {
                copy.transform.localPosition = position;
                copy.transform.localRotation = rotation;
            }
            else if (parent != null) copy.transform.SetParent(parent, false);
            else
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            Enliven(copy);
            return (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).disabled = b.disabled;
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Copies every field below the engine base classes; fields the copier does not handle keep the new instance's value.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Private fields without [SerializeField], delegates and dictionaries are copied here
            // too, whereas Unity's Instantiate carries over only serialized fields and leaves the
            // rest at the new instance's defaults.
            foreach (FieldInfo f in DeclaredFields(from.GetType(), !(from is Object)))
                if (TryMap(f.GetValue(from), map, out object value)) f.SetValue(to, value);
        }

        static bool TryMap(object value, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (map.TryGetValue(value, out object known)) { result = known; return true; }
            Type t = value.GetType();
            switch (value)
            {
                case Object _:
                    return true;
                case Delegate d:
                    result = Delegate.Combine(d.GetInvocationList().Select(x =>
                        x.Target is Object o && map.TryGetValue(o, out object target) ? Delegate.CreateDelegate(x.GetType(), target, x.Method) : x).ToArray());
                    return true;
                case Array array when t.GetArrayRank() == 1:
                    var newArray = Array.CreateInstance(t.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(TryMap(array.GetValue(i), map, out object e) ? e : array.GetValue(i), i);
                    result = newArray;
                    return true;
                case IList list when IsList(t):
                    var newList = (IList)Activator.CreateInstance(t);
                    foreach (object item in list) newList.Add(TryMap(item, map, out object e) ? e : item);
                    result = newList;
                    return true;
                case IDictionary dictionary when t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>):
                    var newDictionary = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry entry in dictionary) newDictionary[entry.Key] = TryMap(entry.Value, map, out object e) ? e : entry.Value;
                    result = newDictionary;
                    return true;
            }
            if (!IsPlainSerializable(t)) return false;
            result = CreateInstance(t);
            map[value] = result;
            CopyFields(value, result, map);
            return true;
        }
    }
}
