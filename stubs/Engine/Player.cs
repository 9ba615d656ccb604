// Stand-in for Unity's player services: Time (simulated, not wall clock), Input (the host's touch,
// which also drives the mouse as on a phone), Screen, Camera, scenes, PlayerPrefs (in memory, saved
// to a file under persistentDataPath), Application, SystemInfo, Debug and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta;
        internal static bool inFixedStep;
        public static float time { get; private set; }
        internal static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        /// <summary>
        /// This is not smoothed: it equals the last frame's scaled delta, unlike Unity, which
        /// averages over recent frames.
        /// </summary>
        public static float smoothDeltaTime => scaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static void Advance(float frameTime)
        {
            scaledDelta = frameTime * timeScale;
            time += scaledDelta;
            unscaledTime += frameTime;
        }
        internal static void Reset()
        {
            time = unscaledTime = 0;
            scaledDelta = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch touch;
        static bool down, held, up, touching;
        static readonly Queue<(TouchPhase, Vector2)> queued = new Queue<(TouchPhase, Vector2)>();

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// At most one touch exists, and GetTouch ignores its index.
        /// </summary>
        public static int touchCount => touching ? 1 : 0;
        public static Touch GetTouch(int index) => touch;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void Queue(TouchPhase phase, Vector2 position) => queued.Enqueue((phase, position));

        internal static void BeginFrame()
        {
            down = up = false;
            if (touching && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)) touching = false;
            if (queued.Count == 0)
            {
                if (touching)
                {
                    touch.phase = TouchPhase.Stationary;
                    touch.deltaPosition = Vector2.zero;
                }
                return;
            }
            var (phase, position) = queued.Dequeue();
            touch.deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - touch.position;
            touch.position = position;
            touch.phase = phase;
            touching = true;
            mousePosition = new Vector3(position.x, position.y, 0);
            down = phase == TouchPhase.Began;
            up = phase == TouchPhase.Ended;
            held = !up;
        }

        internal static void Reset()
        {
            queued.Clear();
            touching = down = held = up = false;
            touch = default;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields the host may change, unlike Unity's read-only values that report
        /// the display.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * unit, p.y + (screen.y - Screen.height / 2f) * unit, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / unit + Screen.width / 2f, (world.y - p.y) / unit + Screen.height / 2f, world.z - p.z);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static Dictionary<string, object> Values => values ??= Load();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Load()
        {
            var d = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return d;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                string v = Uri.UnescapeDataString(p[2]);
                d[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
            }
            return d;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" +
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void SetString(string key, string value) => Values[key] = value;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        /// <summary>Forgets the values in memory; they are read again from the file on next use.</summary>
        internal static void Reset() => values = null;
    }

    public enum RuntimePlatform { Android }

    public enum SystemLanguage { English }

    public static class Application
    {
        static string dataPath;
        public static string version = "1.0";
        /// <summary>
        /// This is always English, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>The folder for saved data; the host may set it.</summary>
        public static string persistentDataPath
        {
            get => dataPath ??= Path.Combine(Path.GetTempPath(), "game-data-" + Environment.ProcessId);
            set { dataPath = value; PlayerPrefs.Reset(); }
        }
        /// <summary>The URLs the game opened, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// The URL is recorded and printed; nothing is opened.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("[open url] " + url);
        }
        /// <summary>
        /// This only sets HasQuit and the program keeps running, unlike a Unity player build, which
        /// closes.
        /// </summary>
        public static void Quit() => HasQuit = true;
        internal static void Reset()
        {
            OpenedUrls.Clear();
            HasQuit = false;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        /// <summary>
        /// This is a fixed string, not the device's model.
        /// </summary>
        public static string deviceModel => "Stand-in device";
    }

    public static class Debug
    {
        /// <summary>What the game logged, in order.</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>
        /// The message is stored without being printed, while LogError also prints; Unity writes
        /// both to its log.
        /// </summary>
        public static void Log(object message) { Logs.Add(Convert.ToString(message)); }
        public static void LogError(object message)
        {
            Logs.Add(Convert.ToString(message));
            Console.Error.WriteLine("[error] " + message);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// This always returns null, unlike Unity, which returns the asset at that path under a
        /// Resources folder.
        /// </summary>
        public static Object Load(string path) => null;
        /// <summary>
        /// The operation is done at once and frees nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    /// <summary>A scene, loaded by name or by asset path; its name is the path's file name.</summary>
    public struct Scene
    {
        public Scene(string nameOrPath)
        {
            path = nameOrPath;
            name = nameOrPath.EndsWith(".unity") ? System.IO.Path.GetFileNameWithoutExtension(nameOrPath) : nameOrPath;
        }
        public string name { get; }
        public string path { get; }
    }

    public static class SceneManager
    {
        /// <summary>Fires when a scene has loaded, so the host lays out its objects.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene(Host.activeScene);
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
        /// <summary>
        /// Nothing is unloaded, and the returned operation's isDone stays false.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) => new AsyncOperation();
        internal static void Clear() => sceneLoaded = null;
        internal static void RaiseLoaded(string name) => sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single);
    }
}
