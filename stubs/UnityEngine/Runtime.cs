// Stand-in for the Unity engine: simulated time, Debug (standard output), Application (Android,
// OpenURL and Quit recorded and printed), Screen, PlayerPrefs (in memory), fed Input, attributes,
// ScriptableObject, Resources and the settings classes that only store what they are given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime => deltaTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            unscaledTime += frame;
            realtimeSinceStartup += frame;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        // Everything the game asked the device to open, in order; Quit is recorded too.
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; private set; }

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string version => "1.0";
        public static string identifier => "com.standin.runner";
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("[device] open URL " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
            Console.WriteLine("[device] application quit");
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            QuitRequested = false;
            targetFrameRate = -1;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteAll() => _values.Clear();
        public static void Save()
        {
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => _values[key] = value;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => _values[key] = value;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => _values[key] = value;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        A = 97,
        D = 100,
        LeftArrow = 276,
        RightArrow = 275,
        Mouse0 = 323
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        private static readonly List<List<Action>> _queued = new List<List<Action>>();
        private static readonly HashSet<string> _down = new HashSet<string>();
        private static readonly HashSet<string> _held = new HashSet<string>();
        private static readonly HashSet<string> _up = new HashSet<string>();
        private static readonly List<Touch> _touches = new List<Touch>();
        private static bool _mouseDown;
        private static bool _mouseHeld;
        private static bool _mouseUp;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => _touches.Count;
        public static Touch[] touches => _touches.ToArray();

        public static Touch GetTouch(int index) => _touches[index];
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key.ToString());
        public static bool GetKeyDown(string name) => _down.Contains(Normalize(name));
        public static bool GetKey(KeyCode key) => _held.Contains(key.ToString());
        public static bool GetKey(string name) => _held.Contains(Normalize(name));
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key.ToString());
        public static bool GetKeyUp(string name) => _up.Contains(Normalize(name));
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;

        private static string Normalize(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                return "Alpha" + name;
            }
            KeyCode code;
            return Enum.TryParse(name, true, out code) ? code.ToString() : name;
        }

        // Stand-in feed: a key pressed for one frame, from the next frame on.
        public static void FeedKey(string name)
        {
            string key = Normalize(name);
            Queue(0, () =>
            {
                _down.Add(key);
                _held.Add(key);
            });
            Queue(1, () =>
            {
                _held.Remove(key);
                _up.Add(key);
            });
        }

        // Stand-in feed: a finger dragged from one screen point to another over some frames.
        public static void FeedSwipe(Vector2 from, Vector2 to, int frames)
        {
            Queue(0, () => _touches.Add(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began, tapCount = 1 }));
            for (int i = 1; i <= frames; i++)
            {
                Vector2 previous = from + (to - from) * ((i - 1) / (float)frames);
                Vector2 position = from + (to - from) * (i / (float)frames);
                Queue(i, () => _touches.Add(new Touch { fingerId = 0, position = position, deltaPosition = position - previous, phase = TouchPhase.Moved, tapCount = 1 }));
            }
            Queue(frames + 1, () => _touches.Add(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended, tapCount = 1 }));
        }

        // Stand-in feed: a tap at a screen point given in GUI coordinates (origin top left).
        public static void FeedClick(float x, float y)
        {
            Queue(0, () =>
            {
                mousePosition = new Vector3(x, Screen.height - y, 0f);
                _mouseDown = true;
                _mouseHeld = true;
            });
            Queue(1, () =>
            {
                _mouseHeld = false;
                _mouseUp = true;
            });
        }

        private static void Queue(int frame, Action action)
        {
            while (_queued.Count <= frame)
            {
                _queued.Add(new List<Action>());
            }
            _queued[frame].Add(action);
        }

        internal static void BeginFrame()
        {
            if (_queued.Count > 0)
            {
                List<Action> now = _queued[0];
                _queued.RemoveAt(0);
                foreach (Action action in now)
                {
                    action();
                }
            }
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _mouseDown = false;
            _mouseUp = false;
            _touches.Clear();
        }

        internal static bool Busy => _queued.Count > 0;

        internal static void Reset()
        {
            _queued.Clear();
            EndFrame();
            _held.Clear();
            _mouseHeld = false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Serializer.Create(type);
            Serializer.FillValues(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class TextAsset : Object
    {
        private readonly string _text;

        public TextAsset()
        {
            _text = "";
        }

        public TextAsset(string text)
        {
            _text = text ?? "";
        }

        public string text => _text;
        public override string ToString() => _text;
    }

    // Returns what the start registered under a path; a text file in the output folder's
    // Resources/ loads as a TextAsset, as Unity loads one from a Resources folder.
    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> _assets = new List<KeyValuePair<string, Object>>();

        public static void Register(string path, Object asset)
        {
            _assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        internal static void Clear()
        {
            _assets.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            Object found = _assets.Where(a => a.Key == path && type.IsInstanceOfType(a.Value)).Select(a => a.Value).FirstOrDefault();
            if (found == null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file != null)
                {
                    found = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return found;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path, Type type)
        {
            string folder = path.TrimEnd('/');
            return _assets.Where(a => (a.Key == folder || a.Key.StartsWith(folder + "/")) && type.IsInstanceOfType(a.Value)).Select(a => a.Value).ToArray();
        }
    }

    public static class QualitySettings
    {
        private static int _level = 1;

        public static void SetQualityLevel(int index)
        {
            _level = index;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _level = index;
        }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }

    public static class Handheld
    {
        public static int VibrationCount { get; private set; }

        public static void Vibrate()
        {
            VibrationCount++;
        }
    }

    public static class GUI
    {
        private static Vector2? _click;

        internal static void BeginFrame()
        {
            _click = Input.GetMouseButtonDown(0) ? new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) : (Vector2?)null;
        }

        public static bool Button(Rect position, string text) => _click.HasValue && position.Contains(_click.Value);

        public static void Label(Rect position, string text)
        {
        }

        public static Color color { get; set; } = Color.white;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    // The remote settings service: a plain key/value store, empty until a fetch (the start's
    // --remote-settings option) fills it and raises Updated; a key it doesn't hold reads as the default.
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        static RemoteSettings()
        {
            Engine.OnReset += () =>
            {
                _values.Clear();
                Updated = null;
            };
        }

        public static int GetInt(string key, int defaultValue) => HasKey(key) ? int.Parse(_values[key], CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue) => HasKey(key) ? float.Parse(_values[key], CultureInfo.InvariantCulture) : defaultValue;
        public static bool GetBool(string key, bool defaultValue) => HasKey(key) ? bool.Parse(_values[key]) : defaultValue;
        public static string GetString(string key, string defaultValue) => HasKey(key) ? _values[key] : defaultValue;
        public static bool HasKey(string key) => _values.ContainsKey(key);

        // Stand-in only: the service's answer to the fetch after the game starts, on the next frame.
        public static void StandInFetch(IDictionary<string, string> values)
        {
            Engine.NextFrame(() =>
            {
                foreach (KeyValuePair<string, string> pair in values)
                {
                    _values[pair.Key] = pair.Value;
                }
                Updated?.Invoke();
            });
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4
    }
}

namespace UnityEngine.iOS
{
    public static class Device
    {
        public static bool StoreReviewRequested { get; private set; }

        public static bool RequestStoreReview()
        {
            StoreReviewRequested = true;
            Console.WriteLine("[device] store review requested");
            return true;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0,
        NotInitialized = 1
    }

    // Custom events are kept for the process and printed; nothing is sent anywhere.
    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Events.Add(customEventName + data);
            Console.WriteLine("[analytics] " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
