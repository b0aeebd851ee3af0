// Stand-in for the Unity engine's small services: Application, Screen, QualitySettings, Debug, JsonUtility, audio, Animator, enums, Android bridge.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseTraditional = 41 }

    public enum KeyCode { Alpha6 = 54, Alpha7, Alpha8, Alpha9 }

    public enum Space { World, Self }

    public static class Application
    {
        static string persistent, root;

        /// <summary>Settable here (the player or a test sets it); default ./save made absolute.</summary>
        public static string persistentDataPath
        {
            get => persistent ??= Path.GetFullPath("save");
            set => persistent = value == null ? null : Path.GetFullPath(value);
        }
        /// <summary>
        /// These two are settable here, so the player or a test can pick a platform and language;
        /// in Unity both are read-only and come from the device.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>Stand-in: the repo root, the first folder holding a Resources folder, walking up from the program, then from the current directory.</summary>
        internal static string dataPath => root ??= FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();

        static string FindRoot(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return d.FullName;
            return null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here with a fixed 1080 by 1920 default, whereas Unity's Screen.width and
        /// Screen.height are read-only and report the real window or display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        /// <summary>
        /// All three log levels write to standard error, and warnings and errors only get a text
        /// prefix; Unity sends them to its console and log file, with no such prefixes.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception)
        {
            var st = exception.StackTrace;
            var at = st == null ? "" : " " + st.Split('\n')[0].Trim();
            Console.Error.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + at);
        }
    }

    /// <summary>Public fields (no properties), List&lt;T&gt;, nested [Serializable] classes; built on System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = Options();

        static JsonSerializerOptions Options()
        {
            var r = new DefaultJsonTypeInfoResolver();
            r.Modifiers.Add(ti =>
            {
                if (ti.Kind != JsonTypeInfoKind.Object) return;
                for (int i = ti.Properties.Count - 1; i >= 0; i--)
                {
                    var ap = ti.Properties[i].AttributeProvider;
                    if (ap is PropertyInfo || (ap is FieldInfo f && f.IsDefined(typeof(NonSerializedAttribute), false))) ti.Properties.RemoveAt(i);
                }
            });
            return new JsonSerializerOptions { IncludeFields = true, TypeInfoResolver = r, AllowTrailingCommas = true };
        }

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }

    public class AudioSource : Behaviour
    {
        double endTime = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>Playing lasts the clip's length in simulated time (forever when looping).</summary>
        public bool isPlaying => endTime >= 0 && (loop || EngineLoop.now < endTime - 1e-6);
        public void Play() { if (clip != null) endTime = EngineLoop.now + clip.length; }
        public void Stop() => endTime = -1;
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in record: the state last asked for by Play.</summary>
        public string CurrentState { get; private set; }
        public void Play(string stateName) => CurrentState = stateName;
    }

    /// <summary>Compile only: the desktop path never reaches the Android bridge.</summary>
    public class AndroidJavaObject
    {
        internal AndroidJavaObject(string className) => throw new NotSupportedException("AndroidJavaObject: no Java runtime here (" + className + ")");
        public void Call(string methodName, params object[] args) => throw new NotSupportedException();
        public T CallStatic<T>(string methodName, params object[] args) => throw new NotSupportedException();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
