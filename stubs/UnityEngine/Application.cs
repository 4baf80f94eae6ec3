// Stands in for Application, Screen, Time, Input and Debug of a desktop player.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH") ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "egg-game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Only prints the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Output?.Invoke("open url: " + url);
        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineHost.Output?.Invoke("quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 second per frame; Unity measures each frame's real time.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static int frameCount => (int)Engine.frame;
    }

    public static class Input
    {
        internal static bool held, up;
        internal static readonly HashSet<KeyCode> keys = new();
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        internal static void EndFrame() { up = false; keys.Clear(); }
        internal static void Reset() { EndFrame(); held = false; mousePosition = default; multiTouchEnabled = true; }
    }

    public static class Debug
    {
        static void Out(string s) => EngineHost.Output?.Invoke(s);
        public static void Log(object message) => Out(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Out("warning: " + message);
        public static void LogError(object message) => Out("error: " + message);
        public static void LogException(Exception exception) => Out("exception: " + exception);
    }
}
