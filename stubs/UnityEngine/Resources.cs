// Stand-in for the Unity engine's Resources folder and assets: views (plain prefab files), text assets, blank art placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    /// <summary>A blank placeholder of 100 x 100.</summary>
    public class Sprite : Object
    {
        internal Sprite() { }
        /// <summary>
        /// The rect is fixed in this stub; in Unity a sprite's rect is its area on its texture.
        /// </summary>
        public Rect rect => new Rect(0f, 0f, 100f, 100f);
    }

    /// <summary>A blank placeholder.</summary>
    public class Material : Object
    {
        internal Material() { }
    }

    /// <summary>A blank placeholder lasting 1 s.</summary>
    public class AudioClip : Object
    {
        internal AudioClip() { }
        internal float length = 1f;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>A view (GameObject) from its .view file, a TextAsset from its .csv file, a sprite, material or clip as a blank placeholder.</summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        internal static Object Load(string path, Type t)
        {
            if (t == typeof(GameObject)) return LoadView(path);
            if (t == typeof(TextAsset)) return LoadText(path);
            // Any other type gives null here, where Unity loads an asset of any type; sprites,
            // materials and clips are made for any path, whether or not a file exists, where Unity
            // gives null for a missing asset.
            if (t != typeof(Sprite) && t != typeof(Material) && t != typeof(AudioClip)) return null;
            string key = t.Name + ":" + path;
            if (assets.TryGetValue(key, out var a)) return a;
            a = (Object)Activator.CreateInstance(t, true);
            a.name = path.Substring(path.LastIndexOf('/') + 1);
            return assets[key] = a;
        }

        internal static void ClearCache()
        {
            foreach (var p in prefabs.Values) if (p != null) p.MarkDestroyed(true);
            prefabs.Clear();
        }

        static string FilePath(string path, string ext) => Path.Combine(Application.dataPath, "Resources", path + ext);

        static TextAsset LoadText(string path)
        {
            // Only a .csv file is read as a TextAsset here; Unity also loads .txt, .json, .bytes
            // and other text files as TextAsset.
            var f = FilePath(path, ".csv");
            return File.Exists(f) ? new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) } : null;
        }

        static GameObject LoadView(string path)
        {
            if (prefabs.TryGetValue(path, out var go) && Object.Alive(go)) return go;
            var f = FilePath(path, ".view");
            if (!File.Exists(f)) return null;
            // The view is parsed from a plain text file, where a Unity prefab is a serialized
            // asset; the parsed object is kept per path and parsed again only once the cached one
            // is destroyed.
            return prefabs[path] = ViewParser.Parse(f);
        }

        /// <summary>A component type by name: UnityEngine(.UI) first, then any loaded assembly's Component subclass.</summary>
        internal static Type FindComponentType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var k in typeof(Component).Assembly.GetTypes())
                if (k.Name == name && (k.Namespace == "UnityEngine" || k.Namespace == "UnityEngine.UI") && typeof(Component).IsAssignableFrom(k)) return types[name] = k;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || asm == typeof(Component).Assembly) continue;
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (var k in all)
                    if (k != null && k.Name == name && !k.IsAbstract && !k.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(k)) return types[name] = k;
            }
            return null;
        }
    }

    /// <summary>Reads the plain view format: one object a line, two spaces of indent a level.</summary>
    static class ViewParser
    {
        struct Ref { public Component comp; public MemberInfo member; public Type type; public string path; public int line; }

        public static GameObject Parse(string file)
        {
            var lines = File.ReadAllLines(file);
            var stack = new List<GameObject>();
            var refs = new List<Ref>();
            GameObject root = null;
            EngineLoop.makingPrefab++;
            try
            {
                for (int ln = 0; ln < lines.Length; ln++)
                {
                    var raw = lines[ln];
                    var trimmed = raw.Trim();
                    if (trimmed.Length == 0 || trimmed[0] == '#') continue;
                    string where = file + ":" + (ln + 1);
                    int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                    var toks = Tokenize(trimmed);
                    var go = new GameObject(toks[0], new RectTransform());
                    if (depth == 0)
                    {
                        if (root != null) throw new FormatException(where + ": a view has one root");
                        root = go;
                    }
                    else
                    {
                        if (depth > stack.Count) throw new FormatException(where + ": indentation skips a level");
                        go.transform.SetParent(stack[depth - 1].transform, false);
                    }
                    if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    Component cur = null;
                    for (int i = 1; i < toks.Count; i++)
                    {
                        var tok = toks[i];
                        int eq = tok.IndexOf('=');
                        if (eq < 0)
                        {
                            if (cur == null && tok == "inactive") go.active = false;
                            else
                            {
                                var type = Resources.FindComponentType(tok) ?? throw new FormatException(where + ": no component type named " + tok);
                                cur = go.AddComponent(type);
                            }
                            continue;
                        }
                        string key = tok.Substring(0, eq), val = Unquote(tok.Substring(eq + 1));
                        if (cur == null)
                        {
                            if (key == "pos") go.transform.localPosition = Vec(val);
                            else if (key == "scale") go.transform.localScale = Vec(val);
                            else throw new FormatException(where + ": unknown object attribute " + key);
                            continue;
                        }
                        const BindingFlags f = BindingFlags.Instance | BindingFlags.Public;
                        MemberInfo m = (MemberInfo)cur.GetType().GetProperty(key, f) ?? cur.GetType().GetField(key, f);
                        if (m == null || (m is PropertyInfo pi && !pi.CanWrite)) throw new FormatException(where + ": " + cur.GetType().Name + " has no settable member " + key);
                        var mt = m is PropertyInfo prop ? prop.PropertyType : ((FieldInfo)m).FieldType;
                        if (val.StartsWith("@") && (mt == typeof(GameObject) || typeof(Component).IsAssignableFrom(mt)))
                        {
                            refs.Add(new Ref { comp = cur, member = m, type = mt, path = val.Substring(1), line = ln + 1 });
                            continue;
                        }
                        try { Set(cur, m, Convert(mt, val)); }
                        catch (Exception e) when (!(e is FormatException && e.Message.StartsWith(file))) { throw new FormatException(where + ": bad value for " + key + ": " + e.Message); }
                    }
                }
                if (root == null) throw new FormatException(file + ": empty view");
                foreach (var r in refs)
                {
                    var t = root.transform.Find(r.path);
                    if (t == null) throw new FormatException(file + ":" + r.line + ": no object at @" + r.path);
                    object v = r.type == typeof(GameObject) ? t.gameObject : r.type.IsInstanceOfType(t) ? t : (object)t.gameObject.GetComponent(r.type);
                    if (v == null) throw new FormatException(file + ":" + r.line + ": @" + r.path + " has no " + r.type.Name);
                    Set(r.comp, r.member, v);
                }
            }
            finally { EngineLoop.makingPrefab--; }
            return root;
        }

        static void Set(Component c, MemberInfo m, object v)
        {
            if (m is PropertyInfo p) p.SetValue(c, v); else ((FieldInfo)m).SetValue(c, v);
        }

        static object Convert(Type t, string v)
        {
            if (t == typeof(string)) return v;
            if (t == typeof(float)) return float.Parse(v, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(v);
            if (t == typeof(Vector3)) return Vec(v);
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(v, t) ?? throw new FormatException("no resource " + v);
            throw new FormatException("cannot set a " + t.Name + " from a view");
        }

        static Vector3 Vec(string v)
        {
            var p = v.Split(',');
            float F(int i) => i < p.Length ? float.Parse(p[i], CultureInfo.InvariantCulture) : 0f;
            return new Vector3(F(0), F(1), F(2));
        }

        static List<string> Tokenize(string s)
        {
            var l = new List<string>();
            var sb = new StringBuilder();
            bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') q = !q;
                if (!q && (c == ' ' || c == '\t')) { if (sb.Length > 0) { l.Add(sb.ToString()); sb.Clear(); } continue; }
                sb.Append(c);
            }
            if (sb.Length > 0) l.Add(sb.ToString());
            return l;
        }

        static string Unquote(string v) => v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"' ? v.Substring(1, v.Length - 2) : v;
    }
}
