// Stands in for the Unity engine: Debug, Application, Time, Input, PlayerPrefs, Screen, SystemInfo, Resources, Physics, WWW, GUI, Gizmos, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Emit(message, LogType.Log, "");
        public static void LogWarning(object message) => EngineHost.Emit(message, LogType.Warning, "");
        public static void LogError(object message) => EngineHost.Emit(message, LogType.Error, Environment.StackTrace);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => EngineHost.Emit(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 21, BB10Player = 22 }
    public enum SystemLanguage { English = 10, Portuguese = 28, Spanish = 34 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback logCallback;
        public static void RegisterLogCallback(LogCallback handler) => logCallback = handler;
        public static RuntimePlatform platform => EngineHost.Platform;
        /// <summary>
        /// Always true in this stub, unlike Unity, which gives false when the code runs in the
        /// editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;
        public static void Quit() => EngineHost.Quit();
        /// <summary>
        /// Only records the URL in EngineHost.OpenedUrls, while Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.OpenedUrls.Add(url);
    }

    public static class Time
    {
        public static float deltaTime => EngineHost.deltaTime;
        public static float unscaledDeltaTime => EngineHost.frameCount > 0 ? EngineHost.FrameStep : 0f;
        public static float time => EngineHost.time;
        public static float realtimeSinceStartup => EngineHost.realTime;
        public static int frameCount => EngineHost.frameCount;
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, LeftControl = 306 }

    public class Input
    {
        public static Vector3 mousePosition => EngineHost.MousePosition;
        public static Vector3 acceleration => EngineHost.Acceleration;
        public static int touchCount => EngineHost.Touches.Count;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Touch GetTouch(int index) => EngineHost.Touches[index];
        public static bool GetKey(KeyCode key) => EngineHost.Keys.Contains(key) || EngineHost.KeysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => EngineHost.KeysDown.Contains(key);
        public static float GetAxis(string axisName) => EngineHost.Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetMouseButton(int button) => EngineHost.MouseButtons[button];
        public static bool GetMouseButtonDown(int button) => EngineHost.MouseButtons[button] && !EngineHost.mouseBefore[button];
        public static bool GetMouseButtonUp(int button) => !EngineHost.MouseButtons[button] && EngineHost.mouseBefore[button];
    }

    // Kept in PlayerPrefs.json in the persistent data folder: read on first use in a process
    // (EngineHost.Reset starts one) or folder, written on Save and on quit. Each entry is [type, value].
    public static class PlayerPrefs
    {
        internal static string folder;
        private static Dictionary<string, object> loaded;
        private static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> values
        {
            get
            {
                if (folder != EngineHost.PersistentDataPath)
                {
                    folder = EngineHost.PersistentDataPath;
                    loaded = !File.Exists(FilePath) ? new Dictionary<string, object>() : JsonSerializer.Deserialize<Dictionary<string, JsonElement[]>>(File.ReadAllText(FilePath))
                        .ToDictionary(p => p.Key, p => p.Value[1].Deserialize(Type.GetType(p.Value[0].GetString())));
                }
                return loaded;
            }
        }

        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values.ToDictionary(p => p.Key, p => new object[] { p.Value.GetType().FullName, p.Value })));
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => EngineHost.OperatingSystem;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public sealed class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = -2;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Resources
    {
        // A registered prefab for GameObjects and components; a blank placeholder for art of any path.
        public static Object Load(string path) => EngineHost.LoadPrefab(path);

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
                return EngineHost.LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                return EngineHost.LoadPrefab(path)?.GetComponent(systemTypeInstance);
            // Any path gives a placeholder here, unlike Unity, which returns null when no asset of
            // that type exists at the path.
            return EngineHost.Placeholder(path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Returns an operation that is already done and frees nothing, whereas Unity's call
            // unloads assets and completes over later frames.
            return new AsyncOperation { done = true, progressValue = 1f };
        }
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        // Nearest enabled collider on an active object whose bounds the ray enters.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool hit = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float d;
                // Only the collider's axis-aligned bounds are tested, not its shape as in Unity;
                // and because Enter starts near at 0, a ray whose origin lies inside the bounds
                // hits at distance 0, while Unity skips colliders that contain the origin.
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Enter(ray, c.bounds, out d) && d <= best)
                {
                    best = d;
                    hit = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hit;
        }

        private static bool Enter(Ray ray, Bounds b, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] dir = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z };
            float[] hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly int frame = EngineHost.frameCount;

        // No network here: a local file (path or file:// URL) is read, anything else fails.
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
                text = File.ReadAllText(path);
            else
                error = "Cannot resolve destination host";
        }

        public string url { get; }
        public string text { get; } = "";
        public string error { get; }
        public bool isDone => !keepWaiting;
        /// <summary>
        /// The file is read in the constructor and the request counts as done from the frame after
        /// it was made, while Unity's WWW is done when its download finishes.
        /// </summary>
        public override bool keepWaiting => EngineHost.frameCount <= frame;
        /// <summary>
        /// Does nothing here; Unity's Dispose aborts the request and frees its data.
        /// </summary>
        public void Dispose() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the cube in the scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// Draws nothing in this stub; Unity draws the texture during OnGUI.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)] public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)] public sealed class RangeAttribute : Attribute { public readonly float min; public readonly float max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    /// <summary>
    /// The required type is ignored, so adding a component that has this attribute does not also
    /// add the required one, as Unity does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class ExecuteInEditMode : Attribute { }
}
