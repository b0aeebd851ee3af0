// Stand-in for the Unity engine's small services: Application, Screen, QualitySettings, Debug, JsonUtility, Camera, Light, audio, Animator, enums, Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public static class Application
    {
        static string persistent, root;

        /// <summary>Settable here (the player or a test sets it); default ./save made absolute.</summary>
        public static string persistentDataPath
        {
            get => persistent ??= Path.GetFullPath("save");
            set => persistent = value == null ? null : Path.GetFullPath(value);
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isPlaying => true;

        /// <summary>The repo root: the first folder holding a Resources folder, walking up from the program, then from the current directory.</summary>
        public static string dataPath => root ??= FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();

        static string FindRoot(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return d.FullName;
            return null;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) => level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception)
        {
            var st = exception.StackTrace;
            var at = st == null ? "" : " " + st.Split('\n')[0].Trim();
            Console.Error.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + at);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    /// <summary>Public fields (no properties), List&lt;T&gt;, nested [Serializable] classes; built on System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plain = Options(false), pretty = Options(true);

        static JsonSerializerOptions Options(bool indent)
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
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = indent, TypeInfoResolver = r, AllowTrailingCommas = true };
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
        public static T FromJson<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, plain);
        public static object FromJson(string json, Type type) => string.IsNullOrWhiteSpace(json) ? null : JsonSerializer.Deserialize(json, type, plain);
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json) || objectToOverwrite == null) return;
            using var doc = JsonDocument.Parse(json);
            var t = objectToOverwrite.GetType();
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (f == null || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                f.SetValue(objectToOverwrite, p.Value.Deserialize(f.FieldType, plain));
            }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in EngineLoop.objects)
                    if (Object.Alive(go) && go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
    }

    public class Light : Behaviour { }

    public class AudioSource : Behaviour
    {
        double endTime = -1;
        readonly List<string> played = new List<string>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        /// <summary>Playing lasts the clip's length in simulated time (forever when looping).</summary>
        public bool isPlaying => endTime >= 0 && (loop || EngineLoop.now < endTime - 1e-6);
        /// <summary>Stand-in record: the names of the clips played, in order (Play and PlayOneShot).</summary>
        public IReadOnlyList<string> Played => played;
        public void Play()
        {
            if (clip == null) return;
            played.Add(clip.name);
            endTime = EngineLoop.now + clip.length;
        }
        public void Stop() => endTime = -1;
        public void PlayOneShot(AudioClip clip) { if (clip != null) played.Add(clip.name); }
        public void PlayOneShot(AudioClip clip, float volumeScale) => PlayOneShot(clip);
    }

    public class Animator : Behaviour
    {
        readonly List<string> played = new List<string>();
        public float speed { get; set; } = 1f;
        /// <summary>Stand-in record: the state last asked for by Play or CrossFade.</summary>
        public string CurrentState { get; private set; }
        /// <summary>Stand-in record: every state asked for, in order.</summary>
        public IReadOnlyList<string> Played => played;
        public void Play(string stateName) { CurrentState = stateName; played.Add(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
    }

    /// <summary>Compile only: the desktop path never reaches the Android bridge.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw new NotSupportedException("AndroidJavaObject: no Java runtime here (" + className + ")");
        public void Call(string methodName, params object[] args) => throw new NotSupportedException();
        public T Call<T>(string methodName, params object[] args) => throw new NotSupportedException();
        public void CallStatic(string methodName, params object[] args) => throw new NotSupportedException();
        public T CallStatic<T>(string methodName, params object[] args) => throw new NotSupportedException();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
