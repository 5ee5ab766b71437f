// Stand-in for the Unity engine: the player loop and the host controls that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static double _time;
        static readonly List<KeyValuePair<Object, double>> _pendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static float FrameTime { get; set; } = 0.02f;

        public static int PlaceholderListCount { get; set; } = 6;

        public static List<string> Log { get; } = new List<string>();

        public static bool Echo { get; set; }

        public static event Action<string> LevelLoaded;

        /// <summary>Ends every object and puts time, inputs, screen, platform, level, log and prefs back to their start.</summary>
        public static void Reset()
        {
            foreach (var go in Scene.ToList())
                if (go.transform._parent is null)
                    go.DestroyNow();
            foreach (var go in Scene)
                go._destroyed = true;
            Scene.Clear();
            Resources.Unload();
            Coroutines.Clear();
            _pendingDestroys.Clear();
            _time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            FrameTime = 0.02f;
            PlaceholderListCount = 6;
            Input._touches = new Touch[0];
            Input._keysDown.Clear();
            Input._keysPressed.Clear();
            Input.multiTouchEnabled = true;
            Screen.width = 1280;
            Screen.height = 720;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.loadedLevel = 0;
            Application.loadedLevelName = "";
            LevelLoaded = null;
            PlayerPrefs.Unload();
            lock (Log)
                Log.Clear();
        }

        /// <summary>One frame: time advances; Start for new components; FixedUpdate; Update; coroutines; deferred destroys.</summary>
        public static void Step()
        {
            // Time advances by exactly FrameTime each frame, so Time.deltaTime is the same in
            // every frame, unlike a Unity player, where it follows the real frame length.
            _time += FrameTime;
            Time.deltaTime = FrameTime;
            Time.frameCount++;
            Input._keysDown = Input._keysPressed;
            Input._keysPressed = new HashSet<KeyCode>();

            List<MonoBehaviour> starting;
            while ((starting = Behaviours().Where(b => !b._started && b._awoken && b.enabled && b.gameObject.activeInHierarchy).ToList()).Count > 0)
            {
                foreach (var b in starting)
                {
                    if (b._started || !Runs(b, false))
                        continue;
                    b._started = true;
                    Message(b, "Start");
                }
            }
            // FixedUpdate is sent exactly once per frame, with Time.deltaTime still FrameTime.
            // Unity instead runs it zero or more times per frame at its fixed step. LateUpdate is
            // never sent here.
            foreach (var b in Behaviours())
                if (Runs(b, true))
                    Message(b, "FixedUpdate");
            foreach (var b in Behaviours())
                if (Runs(b, true))
                    Message(b, "Update");

            foreach (var c in Coroutines.ToList())
            {
                if (c._done)
                    continue;
                if (!c.OwnerAlive)
                    c.Stop();
                else if (c.Ready)
                    c.Step();
            }

            foreach (var pending in _pendingDestroys.ToList())
            {
                if (_time + 1e-6 < pending.Value)
                    continue;
                _pendingDestroys.Remove(pending);
                Object.DestroyImmediate(pending.Key);
            }

            Input._keysDown.Clear();
            Input._touches = Input._touches.Select(t => new Touch(t.fingerId, t.position, TouchPhase.Stationary)).ToArray();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Step();
        }

        public static void RunSeconds(float seconds)
        {
            Run((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30)
        {
            double end = _time + maxSeconds;
            while (!condition() && _time + 1e-6 < end)
                Step();
            return condition();
        }

        /// <summary>A scene object standing for an unwritten scene object: it hands out any component asked for.</summary>
        public static GameObject Placeholder(string name)
        {
            return new GameObject(name, false, 0);
        }

        public static void Quit()
        {
            // Behaviours stay alive afterwards, and no OnDisable or OnDestroy follows, unlike a
            // quitting Unity player, which destroys its objects after OnApplicationQuit.
            foreach (var b in Behaviours())
                if (b.Alive)
                    Message(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>The touches seen from the next frame on, finger ids in order; no arguments lifts all fingers.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            var old = Input._touches;
            // A finger left out simply disappears, and the remaining touches are renumbered by
            // position in the list: SetTouches(a, b) and then SetTouches(b) gives finger 0 at b,
            // Moved. Unity instead reports TouchPhase.Ended in the frame a finger lifts and keeps
            // each finger's id.
            Input._touches = positions.Select((p, i) => new Touch(i, p,
                i >= old.Length ? TouchPhase.Began : old[i].position == p ? TouchPhase.Stationary : TouchPhase.Moved)).ToArray();
        }

        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        /// <summary>Sets the folder (created if missing); PlayerPrefs are read again from there.</summary>
        public static void SetPersistentDataPath(string path)
        {
            Application.SetPersistentDataPath(path);
            PlayerPrefs.Unload();
        }

        internal static void RaiseLevelLoaded(string name)
        {
            LevelLoaded?.Invoke(name);
        }

        internal static void DeferDestroy(Object obj, float delay)
        {
            _pendingDestroys.Add(new KeyValuePair<Object, double>(obj, _time + delay));
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Scene.ToList().SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour b, bool started)
        {
            return b.Alive && b._started == started && b.enabled && b.gameObject.activeInHierarchy;
        }

        /// <summary>A component's object became active: Awake the first time, then OnEnable.</summary>
        internal static void Activate(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                Message(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.Alive)
                Message(c, "OnEnable");
        }

        internal static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.enabled && c._awoken)
                Message(c, "OnDisable");
            if (c is MonoBehaviour mb)
                foreach (var co in Coroutines.Where(co => co._owner == mb).ToList())
                    co.Stop();
        }

        /// <summary>Calls a Unity message (a parameterless method of any visibility) if the behaviour has one.</summary>
        internal static void Message(Component c, string name)
        {
            if (!(c is MonoBehaviour mb))
                return;
            var m = FindMethod(c.GetType(), name, 0);
            if (m == null)
                return;
            if (Invoke(c, m, null) is IEnumerator routine && mb.gameObject.activeInHierarchy)
                mb.StartCoroutine(routine);
        }

        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args);
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (!_methods.TryGetValue(key, out MethodInfo found))
            {
                for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                _methods[key] = found;
            }
            return found;
        }
    }
}
