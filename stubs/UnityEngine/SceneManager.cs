// Stand-in for UnityEngine.SceneManagement (the engine is not available here): scenes are built by
// the host (RegisterScene) and loaded by Engine.Step as the engine would: the old scene's objects
// go (except DontDestroyOnLoad ones and assets), the builder runs, then Awake/OnEnable, then
// sceneLoaded; Start comes in the next frame.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public static class SceneManager
    {
        // Name of the scene loaded last (null before the first).
        public static string ActiveSceneName { get; internal set; }

        // Raised after the loaded scene's Awake/OnEnable, before its Start.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // build creates the scene's objects (messages are held back while it runs).
        public static void RegisterScene(string name, Action build) { Engine.Scenes[name] = build; }

        // progress rises by 0.3 a frame up to 0.9; then, if allowSceneActivation, the scene loads at
        // the end of that frame and isDone becomes true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }

        // Loads the scene at the end of the current frame (the next one outside a frame).
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }

        internal static void RaiseLoaded(string name)
        {
            Action<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null) return;
            foreach (Action<Scene, LoadSceneMode> h in handlers.GetInvocationList())
            {
                try { h(new Scene(name), LoadSceneMode.Single); }
                catch (Exception e) { Engine.ReportError(e, "SceneManager.sceneLoaded"); }
            }
        }

        internal static void Reset()
        {
            ActiveSceneName = null;
            sceneLoaded = null;
        }
    }
}
