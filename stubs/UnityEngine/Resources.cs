// Stand-in for Unity's Resources: Load reads files under Resources.rootPath (layouts -> inactive templates,
// text -> TextAsset); anything missing becomes a blank placeholder named after the asset (a missing TextAsset is null).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder with the Resources files (src/Assets/Resources).</summary>
        public static string rootPath { get; set; } = "Assets/Resources";

        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, GameObject> s_Templates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> s_Loading = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".yml", ".fnt", ".md" };

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            var key = (path.ToLowerInvariant(), type);
            if (s_Cache.TryGetValue(key, out var cached) && !cached.m_Destroyed) return cached;
            var result = LoadUncached(path, type);
            if (result != null) s_Cache[key] = result;
            return result;
        }

        static Object LoadUncached(string path, Type type)
        {
            string file = FindFile(path, type == typeof(TextAsset));
            string assetName = path.Contains("/") ? path.Substring(path.LastIndexOf('/') + 1) : path;

            if (type == typeof(TextAsset))
                return file != null ? new TextAsset(File.ReadAllText(file)) { name = assetName } : null;

            if (file != null)
            {
                bool wantsObject = type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type) || type.IsInterface;
                if (wantsObject && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) && IsLayout(file))
                {
                    var template = LoadTemplate(path, file);
                    if (type.IsInstanceOfType(template)) return template;
                    return template.GetComponent(type);
                }
                if (type.IsAssignableFrom(typeof(TextAsset)) && IsTextFile(file))
                    return new TextAsset(File.ReadAllText(file)) { name = assetName };
            }
            // Unity's Resources.Load gives null when no asset matches; this stub instead builds a
            // blank placeholder named after the asset for any non-text type it can make, so a
            // missing sprite or prefab path still yields an object.
            return Placeholder(assetName, type);
        }

        static bool IsTextFile(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return Array.IndexOf(s_TextExtensions, ext) >= 0;
        }

        static bool IsLayout(string file)
        {
            try
            {
                var tok = JToken.Parse(File.ReadAllText(file));
                return tok is JObject o && o["name"] != null && o["name"].Type == JTokenType.String;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return false;
            }
        }

        /// <summary>The cached inactive template built from a layout (no Awake ever runs on it).</summary>
        internal static GameObject LoadTemplate(string path, string file = null)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (s_Templates.TryGetValue(path, out var t) && !t.m_Destroyed) return t;
            file ??= FindFile(path, false);
            if (file == null || !file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                throw new FileNotFoundException($"Layout '{path}' not found under Resources ({rootPath})");
            if (!s_Loading.Add(path)) throw new InvalidOperationException($"Layout '{path}' includes itself");
            try
            {
                t = LayoutLoader.Build(path, file);
            }
            finally { s_Loading.Remove(path); }
            s_Templates[path] = t;
            return t;
        }

        /// <summary>The file for a Resources path (any extension, case-insensitive as Unity); .json first, or text first.</summary>
        static string FindFile(string path, bool preferText)
        {
            if (string.IsNullOrEmpty(rootPath) || !Directory.Exists(rootPath)) return null;
            string dir = rootPath;
            var parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = Path.Combine(dir, parts[i]);
                if (!Directory.Exists(next))
                {
                    next = null;
                    foreach (var d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                    if (next == null) return null;
                }
                dir = next;
            }
            string name = parts[parts.Length - 1];
            string best = null;
            int bestRank = int.MaxValue;
            foreach (var f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (!string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) continue;
                string ext = Path.GetExtension(f).ToLowerInvariant();
                int rank = preferText ? (ext == ".txt" ? 0 : ext == ".json" ? 1 : 2) : (ext == ".json" ? 0 : ext == ".txt" ? 1 : 2);
                if (Path.GetFileNameWithoutExtension(f) != name) rank += 10;   // exact case first
                if (rank < bestRank) { best = f; bestRank = rank; }
            }
            return best;
        }

        /// <summary>A blank stand-in for a missing asset of that type, named after the asset.</summary>
        static Object Placeholder(string assetName, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(assetName, true);
                var sr = go.AddComponent<SpriteRenderer>();
                sr.sprite = new Sprite(assetName);
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            if (type == typeof(Sprite)) return new Sprite(assetName);
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(type);
            o.name = assetName;
            return o;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
            s_Templates.Clear();
            s_Loading.Clear();
        }
    }
}
