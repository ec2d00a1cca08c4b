// Stand-in for the Unity engine's runtime services (Time, Input, Screen, Camera, Application,
// SystemInfo, PlayerPrefs, Resources, JsonUtility, Debug), written from the callers in src/ and
// Unity's public API docs. The host sets input, platform, language and reachability.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 here and read-only, unlike Unity, where a script can set
        /// Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float maximumDeltaTime => 0.3333333f;
    }

    /// <summary>
    /// Only three phases here; Unity's TouchPhase also has Moved and Canceled.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }

        /// <summary>The host sets it, as the device's tilt would.</summary>
        public Vector3 gravity { get; set; } = new Vector3(0, -1, 0);
    }

    /// <summary>One finger, which is also the mouse, as on a phone; the host presses and releases it.</summary>
    public static class Input
    {
        static List<Touch> fingers = new List<Touch>();
        static bool mouseDown;

        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static int touchCount => fingers.Count;
        public static Touch[] touches => fingers.ToArray();

        public static Touch GetTouch(int index) => fingers[index];

        /// <summary>
        /// Only the left button (0) can be down here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;

        /// <summary>Host call: the finger goes down at a screen point (the touch begins this frame).</summary>
        public static void Press(Vector2 screenPosition)
        {
            mouseDown = true;
            mousePosition = screenPosition;
            fingers.Clear();
            fingers.Add(new Touch { fingerId = 0, position = screenPosition, phase = TouchPhase.Began });
        }

        /// <summary>Host call: the finger lifts (the touch ends this frame).</summary>
        public static void Release()
        {
            mouseDown = false;
            for (int i = 0; i < fingers.Count; i++)
            {
                fingers[i] = new Touch { fingerId = fingers[i].fingerId, position = fingers[i].position, phase = TouchPhase.Ended };
            }
        }

        internal static void EndFrame()
        {
            fingers.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < fingers.Count; i++)
            {
                fingers[i] = new Touch { fingerId = fingers[i].fingerId, position = fingers[i].position, phase = TouchPhase.Stationary };
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1080 by 1920 in this stub, unlike Unity, which reports the real window or display
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>An orthographic camera looking at its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;

        /// <summary>
        /// Returns any Camera found, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// Ignores camera rotation and passes the input z through, unlike Unity, which takes z as a
        /// distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width - 0.5f) * 2 * HalfWidth,
                c.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            // Gives z = 0, unlike Unity, which puts the point's distance from the camera in z.
            return new Vector3(((position.x - c.x) / (2 * HalfWidth) + 0.5f) * Screen.width,
                ((position.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, 0);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English,
        French
    }

    /// <summary>A phone build; the host may change platform, language and reachability.</summary>
    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string identifier => "com.example.idleballs";
        public static string version => "1.0";

        /// <summary>No browser here: the address goes to the log.</summary>
        public static void OpenURL(string url) => Debug.Log("Application: OpenURL " + url);
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope => true;

        /// <summary>Stable for this machine and user.</summary>
        public static string deviceUniqueIdentifier =>
            new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).ToString("N");
    }

    /// <summary>Kept in the file that the host names, written at each change, so a save survives runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        public static void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));

        public static void SetString(string key, string value) => Set(key, "s:" + value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Get(key, "i:", out string s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Get(key, "s:", out string s) ? s : defaultValue;

        static void Set(string key, string typed)
        {
            values[key] = typed;
            Save();
        }

        /// <summary>A key stored with another type reads as missing, as in Unity.</summary>
        static bool Get(string key, string type, out string value)
        {
            value = null;
            if (values.TryGetValue(key, out string typed) && typed.StartsWith(type))
            {
                value = typed.Substring(2);
                return true;
            }
            return false;
        }
    }

    public static class Resources
    {
        /// <summary>The asset that the host registered under the path, or that prefab's component.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!Host.resources.TryGetValue(path, out Object asset))
            {
                return null;
            }
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }
    }

    /// <summary>Public fields only, as Unity's serializer sees them.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Private [SerializeField] fields are left out, unlike Unity's JsonUtility, which writes
        /// them.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind != JsonTypeInfoKind.Object)
                        {
                            return;
                        }
                        for (int i = info.Properties.Count - 1; i >= 0; i--)
                        {
                            if (!(info.Properties[i].AttributeProvider is FieldInfo))
                            {
                                info.Properties.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString());

        /// <summary>
        /// Errors share the plain log with an "Error: " prefix; Unity keeps a separate error log
        /// type.
        /// </summary>
        public static void LogError(object message) => Write("Error: " + message);

        static void Write(string line)
        {
            Host.Logs.Add(line);
            Host.RaiseLog(line);
        }
    }
}
