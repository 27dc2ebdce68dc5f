// Stand-in for Unity's static services: Time (a simulated clock the frame loop advances), Input
// (state set from outside by the example and the tests), Screen, Application (platform set from
// outside; OpenURL and Quit print a line), PlayerPrefs (in memory, loaded from and saved to a JSON
// file when one is named), Random (the seed is the whole generator state), Debug and Cursor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Length of one frame; the loop advances the clock by it.</summary>
        public static float FrameLength = 1f / 60f;
        private static float _frameDelta;

        public static float time { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float smoothDeltaTime => _frameDelta;
        public static float unscaledTime => time;
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            _frameDelta = FrameLength;
            time += FrameLength;
            frameCount++;
        }

        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2, JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static readonly HashSet<string> Held = new HashSet<string>();
        private static readonly HashSet<string> Down = new HashSet<string>();
        private static readonly HashSet<string> Up = new HashSet<string>();
        private static readonly HashSet<string> ReleaseAtFrameEnd = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported { get; set; }
        public static int touchCount => 0;
        public static string[] JoystickNames = new string[0];

        /// <summary>Holds an axis at a value until it is set again.</summary>
        public static void SetAxis(string name, float value) => Axes[name] = value;

        /// <summary>Presses a button (or key, or "mouse N") down; it stays held until Release.</summary>
        public static void Press(string name)
        {
            if (Held.Add(name)) Down.Add(name);
        }

        public static void Release(string name)
        {
            if (Held.Remove(name)) Up.Add(name);
        }

        /// <summary>Presses a button for one frame: down this frame, up the next.</summary>
        public static void Tap(string name)
        {
            Press(name);
            ReleaseAtFrameEnd.Add(name);
        }

        internal static void EndFrame()
        {
            Down.Clear();
            Up.Clear();
            foreach (var name in ReleaseAtFrameEnd) Release(name);
            ReleaseAtFrameEnd.Clear();
        }

        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButtonDown(string buttonName) => Down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => Up.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key.ToString());
        public static bool GetMouseButton(int button) => Held.Contains("mouse " + button);
        public static bool GetMouseButtonDown(int button) => Down.Contains("mouse " + button);
        public static bool GetMouseButtonUp(int button) => Up.Contains("mouse " + button);
        public static bool anyKeyDown => Down.Count > 0;
        public static string[] GetJoystickNames() => JoystickNames;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;
        public static Rect safeArea => new Rect(0, 0, width, height);

        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isConsolePlatform => platform == RuntimePlatform.PS4 || platform == RuntimePlatform.XboxOne || platform == RuntimePlatform.Switch;

        public static void OpenURL(string url) => Console.WriteLine($"OpenURL: {url}");

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        /// <summary>The JSON file Save writes to; none keeps the values in memory only.</summary>
        public static string FilePath;

        public static void Load(string path)
        {
            FilePath = path;
            Values.Clear();
            if (!File.Exists(path)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            foreach (var p in doc.RootElement.GetProperty("ints").EnumerateObject()) Values[p.Name] = p.Value.GetInt32();
            foreach (var p in doc.RootElement.GetProperty("floats").EnumerateObject()) Values[p.Name] = p.Value.GetSingle();
            foreach (var p in doc.RootElement.GetProperty("strings").EnumerateObject()) Values[p.Name] = p.Value.GetString();
        }

        public static void Save()
        {
            if (FilePath == null) return;
            var file = new Dictionary<string, object>
            {
                ["ints"] = Values.Where(v => v.Value is int).ToDictionary(v => v.Key, v => v.Value),
                ["floats"] = Values.Where(v => v.Value is float).ToDictionary(v => v.Key, v => v.Value),
                ["strings"] = Values.Where(v => v.Value is string).ToDictionary(v => v.Key, v => v.Value)
            };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void DeleteAll() => Values.Clear();
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
    }

    public static class Random
    {
        private static uint _state = (uint)Environment.TickCount | 1;

        /// <summary>The whole generator state: reading it and setting it back repeats the sequence.</summary>
        public static int seed
        {
            get => (int)_state;
            set => _state = value == 0 ? 0x9E3779B9u : (uint)value;
        }

        private static uint Next()
        {
            uint x = _state;
            x ^= x << 13;
            x ^= x >> 17;
            x ^= x << 5;
            _state = x;
            return x;
        }

        public static float value => (Next() >> 8) / (float)((1 << 24) - 1);

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive >= maxExclusive) return minInclusive;
            return minInclusive + (int)(Next() % (uint)(maxExclusive - minInclusive));
        }

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    }

    public static class Debug
    {
        /// <summary>Where log lines go; standard error by default, so the example's output stays readable.</summary>
        public static TextWriter Output = Console.Error;

        public static void Log(object message) => Output?.WriteLine($"[log] {message}");
        public static void LogError(object message) => Output?.WriteLine($"[error] {message}");
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's screenshot call: nothing is drawn here, so it only says so.</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) => Console.WriteLine($"ScreenCapture: {filename} (no renderer, nothing saved)");
    }
}
