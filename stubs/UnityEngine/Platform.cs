// Stand-in for the Unity engine (not Unity itself): time, input, screen, application, settings, resources and logging.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape, LeftShift }

    /// <summary>The player's mouse and keyboard as the host last set them; "down" and "up" last one frame.</summary>
    public static class Input
    {
        internal static Vector3 mouse;
        internal static float scroll;
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        internal static void Reset() { mouse = Vector3.zero; scroll = 0; held.Clear(); down.Clear(); up.Clear(); }
        internal static void Press(string key) { if (held.Add(key)) down.Add(key); }
        internal static void Release(string key) { if (held.Remove(key)) up.Add(key); }
        internal static void EndFrame() { down.Clear(); up.Clear(); scroll = 0; }

        static string Key(KeyCode k) { return k.ToString().ToLowerInvariant(); }

        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Typed text always reads empty in this stub, while Unity returns the characters entered
        /// this frame.
        /// </summary>
        public static string inputString { get { return ""; } }
        public static bool GetMouseButton(int b) { return held.Contains("mouse" + b); }
        public static bool GetMouseButtonDown(int b) { return down.Contains("mouse" + b); }
        public static bool GetMouseButtonUp(int b) { return up.Contains("mouse" + b); }
        public static bool GetKey(KeyCode k) { return held.Contains(Key(k)); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(Key(k)); }
        public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
        /// <summary>
        /// Only the scroll wheel is fed; any other name, including axes Unity defines by default,
        /// reads 0 here.
        /// </summary>
        public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? scroll : 0; }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// The resolution list is fixed at these four sizes, while Unity reports the modes the
        /// display supports.
        /// </summary>
        static readonly Resolution[] modes = { Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1920, 1080) };
        static Resolution Mode(int w, int h) { return new Resolution { width = w, height = h }; }

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; private set; }
        public static Resolution currentResolution { get { return Mode(width, height); } }
        public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
        internal static void Reset() { width = 1280; height = 720; fullScreen = false; }

        public static void SetResolution(int w, int h, bool full)
        {
            if (w <= 0 || h <= 0) return;
            width = w; height = h; fullScreen = full;
        }
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android, WP8Player }

    public static class Application
    {
        /// <summary>
        /// The platform is fixed at the Linux player whatever machine runs this, unlike Unity,
        /// which reports the real one.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string persistentDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Keep"); }
        }
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>
        /// Opening an address only records it in the engine log; Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log.Add("open address \"" + url + "\""); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>Settings kept as name=value lines in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        internal static void Reset() { values = null; }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.LastIndexOf('=');
                        if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) values[line.Substring(0, eq)] = v;
                    }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return Values.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value)
        {
            // Every SetInt rewrites the whole file at once, while Unity keeps changes in memory
            // until Save is called or the application quits.
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    /// <summary>Prefabs come from the host; all art is missing, so every other path gives a blank
    /// placeholder named after it. The same path always gives the same object.</summary>
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static void Reset() { loaded = new Dictionary<string, Object>(); }

        public static Object Load(string path)
        {
            // The non-generic load picks the type from the path's leading folder, while Unity
            // returns whatever asset sits at the path.
            if (path.StartsWith("Prefabs/")) return Load<GameObject>(path);
            if (path.StartsWith("Audio/")) return Load<AudioClip>(path);
            return Load<Sprite>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object o))
            {
                if (typeof(T) == typeof(GameObject)) o = Prefab(path);
                else if (typeof(T) == typeof(Texture2D)) o = new Texture2D(1, 1);
                else o = (Object)Activator.CreateInstance(typeof(T), true);
                if (!(o is GameObject)) o.name = path;
                loaded[key] = o;
            }
            return (T)o;
        }

        static GameObject Prefab(string path)
        {
            if (Engine.PrefabBuilders.TryGetValue(path, out var build)) return Engine.BuildPrefab(build);
            return Engine.BuildPrefab(() =>
            {
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                go.AddComponent<SpriteRenderer>().sprite = Load<Sprite>("Materials/Textures/UI/White");
                return go;
            });
        }

        /// <summary>No art is on this machine, so a folder holds nothing.</summary>
        public static Object[] LoadAll(string path) { return new Object[0]; }
    }
}
