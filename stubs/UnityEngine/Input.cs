// Stand-in for the Unity engine: input, time, screen and application state, all set by the Host.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only three phases; Unity's TouchPhase also has Ended and Canceled.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary
    }

    public struct Touch
    {
        internal Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }

        public int fingerId { get; }

        public Vector2 position { get; }

        public TouchPhase phase { get; }
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27
    }

    public static class Input
    {
        internal static Touch[] _touches = new Touch[0];
        internal static HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> _keysPressed = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch[] touches
        {
            get { return _touches.ToArray(); }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return (float)Host._time; }
        }

        /// <summary>
        /// Gives the same value as time. In Unity, time follows timeScale and holds still within a
        /// frame, while this one does neither.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)Host._time; }
        }

        public static float deltaTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;

        public static int height { get; internal set; } = 720;
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WP8Player = 20
    }

    public static class Application
    {
        static string _persistentDataPath;

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Always false here; Unity gives true when running in the Editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        public static int loadedLevel { get; internal set; }

        public static string loadedLevelName { get; internal set; } = "";

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                    SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "unity-standin-data"));
                return _persistentDataPath;
            }
        }

        internal static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            _persistentDataPath = path;
        }

        /// <summary>Ends every object not kept by DontDestroyOnLoad, then lets the host fill the scene.</summary>
        public static void LoadLevel(string name)
        {
            foreach (var go in Host.Scene.ToList())
                if (go.transform._parent is null && !go._dontDestroyOnLoad)
                    go.DestroyNow();
            int dash = name.IndexOf('-');
            // Taken from a number before a dash in the name, or 0 otherwise; Unity gives the
            // scene's build index instead.
            loadedLevel = dash > 0 && int.TryParse(name.Substring(0, dash), out int level) ? level : 0;
            loadedLevelName = name;
            Host.RaiseLevelLoaded(name);
        }

        public static void LoadLevelAdditive(string name)
        {
            Host.RaiseLevelLoaded(name);
        }
    }
}
