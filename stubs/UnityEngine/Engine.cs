// Stand-in only (no such class in the engine): the host's handle on the plain engine that replaces
// Unity here. It keeps every object, runs the frame loop (Step: Start, FixedUpdate, physics, Update,
// coroutines, Invokes, animators, Frame, LateUpdate), sends the messages by name, runs coroutines
// and Invokes, destroys objects, loads scenes and holds the registered assets.
//
// Assets: an object created while BuildingAssets is true (see BuildAssets) is an asset, as is the
// hierarchy of a GameObject given to RegisterAsset. Assets (prefabs) never get messages, are not
// found by Find/FindObjectOfType and survive scene loads; Instantiate of an asset gives a scene
// object (unless it is called while BuildingAssets is true).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        class PendingDestroy
        {
            public Object target;
            public double due;
        }

        // Seconds of game time per frame (before Time.timeScale).
        public static float FrameStep = 1f / 30f;

        // Files dir of the "device": user DB, game DB, PlayerPrefs.
        public static string DataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "./save";

        // Folder Resources.Load reads text files from.
        public static string ResourcesDir = Path.Combine(AppContext.BaseDirectory, "Resources");

        // The device's package name (AndroidJavaObject answers it).
        public static string PackageName = "com.example.game";

        // Objects created while this is true are assets (prefabs).
        public static bool BuildingAssets;

        // Set by Application.Quit.
        public static bool QuitRequested;

        // Exceptions thrown by game code the engine called (messages, coroutines, Invokes, events);
        // each is also printed to standard error, and the engine goes on as the real one does.
        public static readonly List<Exception> Errors = new List<Exception>();

        // Where Debug.Log and Debug.LogWarning print (errors go to standard error).
        public static TextWriter Log = Console.Out;

        // Raised each frame after Update, coroutines and Invokes, before LateUpdate.
        public static event Action Frame;

        // Raised at the end of Reset.
        public static event Action Resetting;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        static readonly List<PendingDestroy> Destroys = new List<PendingDestroy>();
        internal static readonly Dictionary<string, List<Object>> Assets = new Dictionary<string, List<Object>>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<KeyCode> PushedKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        static string s_pendingScene;
        static AsyncOperation s_pendingOperation;

        internal static int SuspendMessages;
        internal static bool InFrame;
        internal static bool InEndOfFrame;

        // Runs one frame.
        public static void Step()
        {
            InFrame = true;
            try
            {
                Time.Advance(FrameStep);
                KeysDown.Clear();
                KeysDown.UnionWith(PushedKeys);
                PushedKeys.Clear();

                foreach (Component c in Components.ToArray())
                {
                    if (c.m_enableNotified && !c.m_started && !c.m_destroyed && !c.m_gameObject.m_isAsset)
                    {
                        c.m_started = true;
                        Send(c, "Start");
                    }
                }
                SendToStarted("FixedUpdate");
                Physics2D.Simulate(Time.deltaTime);
                SendToStarted("Update");

                foreach (Coroutine co in Coroutines.ToArray())
                    if (co.ReadyAt(false)) co.Advance();
                RunInvokes();
                Animator.UpdateAll(Time.deltaTime);
                Raise(Frame, "Engine.Frame");

                SendToStarted("LateUpdate");

                InEndOfFrame = true;
                foreach (Coroutine co in Coroutines.ToArray())
                    if (co.ReadyAt(true)) co.Advance();
                InEndOfFrame = false;

                foreach (PendingDestroy d in Destroys.ToArray())
                {
                    if (d.due <= Time.timeAsDouble)
                    {
                        Destroys.Remove(d);
                        DestroyNow(d.target);
                    }
                }
                StepSceneLoad();
            }
            finally
            {
                InFrame = false;
                InEndOfFrame = false;
            }
        }

        // Steps as many frames as fit in the given seconds of unscaled time (at least one), stopping
        // early when the game quits.
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 1e-4));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        // Loads the first (boot) scene at once, outside any frame; Start comes with the first Step.
        public static void Boot(string sceneName)
        {
            if (!Scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered.");
            LoadSceneNow(sceneName);
        }

        // Makes the objects created inside build assets (prefabs).
        public static void BuildAssets(Action build)
        {
            bool was = BuildingAssets;
            BuildingAssets = true;
            try { build(); }
            finally { BuildingAssets = was; }
        }

        // What Resources.Load finds under path (besides the files in ResourcesDir). The hierarchy of
        // a GameObject (or of a component's GameObject) becomes an asset.
        public static void RegisterAsset(string path, Object asset)
        {
            List<Object> list;
            if (!Assets.TryGetValue(path, out list)) Assets[path] = list = new List<Object>();
            list.Add(asset);
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if ((object)go != null)
                foreach (GameObject g in go.Tree(true)) g.m_isAsset = true;
        }

        // Input.GetKeyDown(key) is true during the next frame.
        public static void PushKey(KeyCode key) { PushedKeys.Add(key); }

        // Back to a clean engine (for tests): every object goes (without messages), registered scenes,
        // assets, sceneLoaded handlers, cached prefs and resources, time, keys, errors and the
        // Application/Screen settings are cleared; then Resetting is raised.
        public static void Reset()
        {
            foreach (Component c in Components) c.m_destroyed = true;
            foreach (GameObject go in Objects) go.m_destroyed = true;
            Objects.Clear();
            Components.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Destroys.Clear();
            Assets.Clear();
            Scenes.Clear();
            PushedKeys.Clear();
            KeysDown.Clear();
            Errors.Clear();
            s_pendingScene = null;
            s_pendingOperation = null;
            SuspendMessages = 0;
            BuildingAssets = false;
            QuitRequested = false;
            Time.Reset();
            PlayerPrefs.Forget();
            Resources.Forget();
            Application.Reset();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            SceneManager.Reset();
            Physics2D.Reset();
            Raise(Resetting, "Engine.Resetting");
        }

        // The root objects of the scene and those kept across loads (not assets), in creation order.
        public static GameObject[] RootObjects()
        {
            return Objects.FindAll(go => !go.m_destroyed && !go.m_isAsset && (object)go.transform.m_parent == null).ToArray();
        }

        // ---- object registry ----

        internal static void Register(GameObject go) { Objects.Add(go); }

        internal static void Unregister(Component c)
        {
            c.m_destroyed = true;
            Components.Remove(c);
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.m_components.Add(c);
            Components.Add(c);
            return c;
        }

        // In the scene (or kept across loads), not destroyed and active in the hierarchy.
        internal static bool IsLive(GameObject go)
        {
            return !go.m_destroyed && !go.m_isAsset && go.activeInHierarchy;
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (GameObject go in Objects.ToArray())
                    if (IsLive(go)) yield return go;
                if (type == typeof(GameObject)) yield break;
            }
            foreach (Component c in Components.ToArray())
                if (!c.m_destroyed && type.IsInstanceOfType(c) && IsLive(c.m_gameObject)) yield return c;
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            MethodInfo found;
            if (Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == args)
                    {
                        found = m;
                        break;
                    }
                }
            }
            Methods[key] = found;
            return found;
        }

        // Calls the named method without arguments if the component's class has one; true if it has.
        public static bool Send(Component c, string method)
        {
            MethodInfo m = FindMethod(c.GetType(), method, 0);
            if (m == null) return false;
            Call(c, m, null);
            return true;
        }

        // Calls the named one-argument method with arg (an int given to an enum parameter becomes
        // that enum), else the one without arguments; true if the class has either.
        internal static bool Send(Component c, string method, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), method, 1);
            if (m == null) return Send(c, method);
            Type parameter = m.GetParameters()[0].ParameterType;
            Call(c, m, new[] { parameter.IsEnum && arg is int ? Enum.ToObject(parameter, (int)arg) : arg });
            return true;
        }

        static void Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                ReportError(e, c.GetType().Name + "." + m.Name);
            }
        }

        internal static void ReportError(Exception e, string where)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }

        static void Raise(Action handlers, string name)
        {
            if (handlers == null) return;
            foreach (Action a in handlers.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { ReportError(e, name); }
            }
        }

        static void SendToStarted(string method)
        {
            foreach (Component c in Components.ToArray())
                if (c.m_started && c.m_enableNotified && !c.m_destroyed && !c.m_gameObject.m_isAsset) Send(c, method);
        }

        static bool IsEnabled(Component c) { return !(c is Behaviour) || ((Behaviour)c).m_enabled; }

        // Brings a component's messages up to date with its object's state: Awake on the first
        // activation, OnEnable/OnDisable as it becomes active-and-enabled or stops being so.
        internal static void Sync(Component c)
        {
            if (SuspendMessages > 0 || c.m_destroyed || c.m_gameObject.m_isAsset) return;
            bool active = c.m_gameObject.activeInHierarchy;
            if (active && !c.m_awoken)
            {
                c.m_awoken = true;
                Send(c, "Awake");
                if (c.m_destroyed) return;
                active = c.m_gameObject.activeInHierarchy;
            }
            bool want = active && c.m_awoken && IsEnabled(c);
            if (want && !c.m_enableNotified)
            {
                c.m_enableNotified = true;
                Send(c, "OnEnable");
            }
            else if (!want && c.m_enableNotified)
            {
                c.m_enableNotified = false;
                Send(c, "OnDisable");
            }
            if (!c.m_gameObject.activeInHierarchy && c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
        }

        internal static void SyncTree(GameObject go)
        {
            var all = new List<Component>();
            foreach (GameObject g in go.Tree(true)) all.AddRange(g.m_components);
            foreach (Component c in all) Sync(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in Coroutines.ToArray())
                if (ReferenceEquals(co.m_owner, owner)) co.Stop();
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in Invokes.ToArray())
            {
                if (i.due > Time.timeAsDouble || !Invokes.Contains(i)) continue;
                Invokes.Remove(i);
                if (i.owner.m_destroyed) continue;
                if (!Send(i.owner, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t <= 0f && !InFrame) DestroyNow(obj);
            else Destroys.Add(new PendingDestroy { target = obj, due = Time.timeAsDouble + Math.Max(0f, t) });
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            if (obj is GameObject) DestroyGameObject((GameObject)obj);
            else if (obj is Transform) Debug.LogError("Can't destroy the Transform of '" + obj.name + "'; destroy its GameObject.");
            else if (obj is Component) DestroyComponent((Component)obj);
            else obj.m_destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = go.Tree(true);
            var all = new List<Component>();
            foreach (GameObject g in tree) all.AddRange(g.m_components);
            foreach (Component c in all)
            {
                if (c.m_enableNotified && !c.m_destroyed)
                {
                    c.m_enableNotified = false;
                    Send(c, "OnDisable");
                }
            }
            foreach (Component c in all)
                if (c.m_awoken && !c.m_destroyed) Send(c, "OnDestroy");
            foreach (Component c in all) Forget(c);
            foreach (GameObject g in tree)
            {
                g.m_destroyed = true;
                Objects.Remove(g);
            }
            Transform parent = go.transform.m_parent;
            if ((object)parent != null) parent.m_children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_enableNotified)
            {
                c.m_enableNotified = false;
                Send(c, "OnDisable");
            }
            if (c.m_awoken) Send(c, "OnDestroy");
            Forget(c);
            c.m_gameObject.m_components.Remove(c);
        }

        static void Forget(Component c)
        {
            Unregister(c);
            if (c is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)c);
                Invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            if (!Scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            s_pendingScene = name;
            s_pendingOperation = operation;
        }

        static void StepSceneLoad()
        {
            if (s_pendingScene == null) return;
            AsyncOperation op = s_pendingOperation;
            if (op != null && op.m_progress < 0.9f)
            {
                op.m_progress = Math.Min(0.9f, op.m_progress + 0.3f);
                return;
            }
            if (op != null && !op.allowSceneActivation) return;
            string name = s_pendingScene;
            s_pendingScene = null;
            s_pendingOperation = null;
            LoadSceneNow(name);
            if (op != null)
            {
                op.m_progress = 1f;
                op.m_isDone = true;
            }
        }

        // Destroys the scene's objects, builds the new scene with messages held back, then sends
        // Awake/OnEnable in creation order and raises sceneLoaded. Start follows in the next frame.
        static void LoadSceneNow(string name)
        {
            foreach (GameObject go in Objects.ToArray())
                if (!go.m_destroyed && !go.m_isAsset && !go.m_dontDestroy && (object)go.transform.m_parent == null) DestroyNow(go);
            SceneManager.ActiveSceneName = name;
            SuspendMessages++;
            try { Scenes[name](); }
            finally { SuspendMessages--; }
            foreach (Component c in Components.ToArray()) Sync(c);
            SceneManager.RaiseLoaded(name);
        }
    }
}
