// Stand-in for UnityEngine's small services (the engine is not available here): Time (a fixed
// frame step from Engine), Input (keys pushed by the host), Application, Screen, SleepTimeout,
// Resources (assets registered by the host, then text files), PlayerPrefs (a JSON file in the data
// folder), Debug (prints), and the attributes SerializeField and RequireComponent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static double s_time, s_unscaledTime;
        static float s_timeScale = 1f;

        // Scaled game time at the start of this frame.
        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Here it equals the unscaled time at the start of the frame, whereas in Unity it is real
        /// clock time and also advances within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_timeScale; }
            set
            {
                if (value < 0f) throw new ArgumentException("Time.timeScale cannot be negative.");
                s_timeScale = value;
            }
        }

        internal static double timeAsDouble { get { return s_time; } }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            s_unscaledTime += step;
            deltaTime = step * s_timeScale;
            s_time += deltaTime;
        }

        internal static void Reset()
        {
            s_time = s_unscaledTime = 0;
            s_timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Only four keys exist here, while Unity's KeyCode has many more, with the same values for
    /// these four.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
    }

    public static class Input
    {
        // True during the frame after Engine.PushKey(key).
        public static bool GetKeyDown(KeyCode key) { return Engine.KeysDown.Contains(key); }
    }

    public static class Application
    {
        /// <summary>
        /// Settable here, whereas in Unity it is read-only and comes from the build settings.
        /// </summary>
        public static string version { get; set; } = "1";

        /// <summary>
        /// Settable and English by default here, whereas in Unity it is read-only and reports the
        /// device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        // Sends OnApplicationQuit to every active behaviour, saves PlayerPrefs and asks the host's
        // loop to stop (Engine.QuitRequested).
        public static void Quit()
        {
            foreach (Component c in Engine.Components.ToArray())
                if (c.m_enableNotified && !c.m_destroyed) Engine.Send(c, "OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        internal static void Reset()
        {
            version = "1";
            systemLanguage = SystemLanguage.English;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values here (1920 by 1080 at 320 dpi), while Unity reports the actual screen or
        /// window and its density.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static float dpi { get { return 320f; } }
        /// <summary>
        /// Stored but has no effect here, whereas in Unity it controls whether the device's screen
        /// dims.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".json", ".csv", ".bytes" };
        static readonly Dictionary<string, TextAsset> Texts = new Dictionary<string, TextAsset>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // The first asset registered under path that is a type (or, for a component type, that
        // component of a registered GameObject); else a text file
        // Engine.ResourcesDir/path(.txt|.json|.csv|.bytes) as a TextAsset; else null.
        public static Object Load(string path, Type type)
        {
            List<Object> list;
            if (Engine.Assets.TryGetValue(path, out list))
                foreach (Object o in list)
                {
                    if (o == null) continue;
                    if (type.IsInstanceOfType(o)) return o;
                    if (o is GameObject && typeof(Component).IsAssignableFrom(type))
                    {
                        Component c = ((GameObject)o).GetComponent(type);
                        if (c != null) return c;
                    }
                }
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            TextAsset text;
            if (Texts.TryGetValue(path, out text)) return text;
            foreach (string ext in TextExtensions)
            {
                string file = Path.Combine(Engine.ResourcesDir, path + ext);
                if (!File.Exists(file)) continue;
                text = new TextAsset(File.ReadAllText(file));
                text.name = Path.GetFileName(path);
                Texts[path] = text;
                return text;
            }
            return null;
        }

        /// <summary>
        /// Nothing is unloaded here and the operation is done at once, whereas in Unity it unloads
        /// unreferenced assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }

        internal static void Forget() { Texts.Clear(); }
    }

    // Kept in DataDir/playerprefs.json: read on first use, written by Save (and Application.Quit).
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_store;

        static string FilePath { get { return Path.Combine(Engine.DataDir, "playerprefs.json"); } }

        static Store Data
        {
            get
            {
                if (s_store == null)
                    s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return s_store;
            }
        }

        public static void SetInt(string key, int value) { DeleteKey(key); Data.Ints[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.Ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value) { DeleteKey(key); Data.Floats[key] = value; }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return Data.Floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { DeleteKey(key); Data.Strings[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.Strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataDir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        // Drops the values in memory (unsaved ones are lost); the file is read again on next use.
        internal static void Forget() { s_store = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log.WriteLine(Text(message)); }

        public static void LogWarning(object message) { Engine.Log.WriteLine("Warning: " + Text(message)); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    // No usage limit: src puts one on a method (EvneRex/MainCameraFollow.cs), which the engine allows.
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }
}
