// Stand-in for Unity's Time, Input (state the host sets), Debug (console output the host may
// capture), Application, Screen, Handheld, JsonUtility and SceneManager (scenes the host registers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Space, Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, LinuxPlayer }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Always the fixed 0.02 s step, whereas Unity's deltaTime is the measured length of the
        /// last frame and equals fixedDeltaTime only inside FixedUpdate.
        /// </summary>
        public static float deltaTime => Engine.FixedStep;
        public static float fixedDeltaTime => Engine.FixedStep;
    }

    /// <summary>Input state the host sets; "down" edges last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), releaseAfterFrame = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static string Key(KeyCode k) => k.ToString().ToLowerInvariant();
        static string Mouse(int button) => "mouse " + button;

        /// <summary>
        /// Any name is accepted and simply matched against the held keys, so an unknown name gives
        /// false, while Unity throws an ArgumentException for a key name it does not know.
        /// </summary>
        public static bool GetKey(string name) => held.Contains(name.ToLowerInvariant());
        public static bool GetKey(KeyCode key) => held.Contains(Key(key));
        public static bool GetKeyDown(KeyCode key) => down.Contains(Key(key));
        public static bool GetMouseButton(int button) => held.Contains(Mouse(button));
        public static bool GetMouseButtonDown(int button) => down.Contains(Mouse(button));
        /// <summary>
        /// An axis never set gives 0 here, while Unity throws for an axis not defined in the Input
        /// Manager; the value also comes back exactly as set, with none of Unity's smoothing toward
        /// it.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        // ---- host side ----
        /// <summary>Holds a key ("w", "z", "uparrow", ...) until Release.</summary>
        public static void Hold(string key) { key = key.ToLowerInvariant(); if (held.Add(key)) down.Add(key); }
        public static void Release(string key) => held.Remove(key.ToLowerInvariant());
        /// <summary>Down for the next frame only.</summary>
        public static void Press(string key) { Hold(key); releaseAfterFrame.Add(key.ToLowerInvariant()); }
        public static void Click(int button = 0) => Press(Mouse(button));
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void EndFrame()
        {
            down.Clear();
            foreach (var k in releaseAfterFrame) held.Remove(k);
            releaseAfterFrame.Clear();
        }

        internal static void Clear() { held.Clear(); down.Clear(); releaseAfterFrame.Clear(); axes.Clear(); }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host to read; printed too unless Quiet.</summary>
        public static event Action<string> Logged;
        public static bool Quiet;
        static void Write(string prefix, object message)
        {
            string line = prefix + message;
            Logged?.Invoke(line);
            if (!Quiet) Console.WriteLine(line);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "misha-save");
        /// <summary>Save folder; the host or a test may point it anywhere.</summary>
        public static string persistentDataPath { get => dataPath; set => dataPath = value; }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Fixed values: never the editor and always a Linux player, whatever the real host is.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs a line, where Unity vibrates the device on handhelds.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld: vibrate");
    }

    /// <summary>JSON over public and [SerializeField] fields, as Unity's JsonUtility.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = o => f.GetValue(o);
                p.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeName = "";

        /// <summary>Host side: the code that builds a scene's objects when it is loaded.</summary>
        public static void Register(string name, Action build) => scenes[name] = build;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = activeName };

        internal static void Build(string name)
        {
            activeName = name;
            if (scenes.TryGetValue(name, out var build)) Engine.Build(build);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
        }
    }
}
