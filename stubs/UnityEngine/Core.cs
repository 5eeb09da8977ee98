// Stand-in for Unity's Time, Screen, Application, SceneManager, PlayerPrefs, Input, Debug, Random
// and Mathf, as far as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal const float frameLength = 1f / 60f;
        private static float _delta;
        internal static double fixedAccumulator;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _delta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static double timeAsDouble { get; private set; }
        public static float time { get { return (float)timeAsDouble; } }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = frameLength;
            // Every frame lasts exactly 1/60 s of game time (times timeScale), whatever the wall
            // clock does. In Unity, deltaTime follows the real frame time.
            _delta = frameLength * timeScale;
            timeAsDouble += _delta;
        }

        internal static void Reset()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f; _delta = 0; unscaledDeltaTime = 0;
            frameCount = 0; timeAsDouble = 0; fixedAccumulator = 0; inFixedStep = false;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Application
    {
        internal static bool quitRequested;
        public static int targetFrameRate { get; set; }
        public static int loadedLevel { get { return Engine.sceneOrder.IndexOf(Engine.currentScene); } }
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Host.errors.Add(message.ToString());
            Console.Error.WriteLine(message);
        }
        public static void LogException(Exception exception) { LogError(exception.ToString()); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        internal static string file;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (file != null && File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) _values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                }
                return _values;
            }
        }

        private static void Set(string key, string value)
        {
            if (value == null) Values.Remove(key); else Values[key] = value;
            // The whole file is rewritten on every set or delete. Unity writes PlayerPrefs on
            // PlayerPrefs.Save or on quitting.
            if (file != null)
                File.WriteAllLines(file, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        internal static void Reset(string prefsFile) { _values = null; file = prefsFile; }

        public static void SetString(string key, string value) { Set(key, "s" + value); }
        public static void SetInt(string key, int value) { Set(key, "i" + value); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.ContainsKey(key)) Set(key, null); }
    }

    public enum KeyCode { Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static readonly HashSet<string> pressedOnce = new HashSet<string>();
        internal static readonly HashSet<string> nextDown = new HashSet<string>();
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];

        internal static void BeginFrame()
        {
            down.Clear(); down.UnionWith(nextDown); nextDown.Clear();
            held.UnionWith(down);
            keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
        }

        internal static void EndFrame()
        {
            held.ExceptWith(pressedOnce.Intersect(down).ToList());
            pressedOnce.ExceptWith(down);
        }

        internal static void Reset()
        {
            axes.Clear(); held.Clear(); pressedOnce.Clear(); nextDown.Clear(); down.Clear();
            nextKeys.Clear(); keys.Clear(); touches = new Touch[0];
        }

        /// <summary>
        /// The raw value is returned unsmoothed. In Unity, GetAxis on a keyboard axis ramps toward
        /// the target over several frames.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0 || keys.Count > 0; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Random
    {
        /// <summary>
        /// A fixed seed of 1, so each run draws the same numbers. Unity seeds its generator
        /// differently on each start.
        /// </summary>
        private static System.Random _random = new System.Random(1);
        internal static void Reset() { _random = new System.Random(1); }

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)(_random.Next(0, (1 << 24) + 1) / (double)(1 << 24)) * (max - min);
        }

        /// <summary>The top excluded; min when max is not above it.</summary>
        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
    }
}
