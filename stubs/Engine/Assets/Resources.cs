// Stand-in for UnityEngine.Resources and the asset types TextAsset, Texture, Texture2D, RenderTexture, Sprite (Unity engine): files of the Resources folder become assets; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes ?? new byte[0]; }
        public byte[] bytes => (byte[])m_Bytes.Clone();
        public string text => Assets.Text(m_Bytes);
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        protected Texture() { }
        public int width => m_Width;
        public int height => m_Height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        // Reads the size from a PNG or JPEG header; the pixels are not decoded.
        public bool LoadImage(byte[] data)
        {
            var size = Assets.ImageSize(data);
            if (size == null) return false;
            (m_Width, m_Height) = size.Value;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => texture == null ? null : new Sprite { rect = rect, name = texture.name };
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || Assets.Root == null) return Assets.ArtPlaceholder(path, systemTypeInstance);
            var file = Assets.FindFile(Assets.Root, path);
            var obj = file == null ? null : Assets.FromFile(file, systemTypeInstance);
            return obj ?? Assets.ArtPlaceholder(path, systemTypeInstance);
        }

        public static void UnloadAsset(Object assetToUnload) { if (assetToUnload != null) Assets.Forget(assetToUnload); }

        // Nothing is freed: assets stay cached while referenced, as in Unity; the operation completes at once.
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    // Shared asset making for Resources and AssetBundle: file kinds, caches, placeholders, image headers.
    internal static class Assets
    {
        internal static readonly string[] TextExt = { ".json", ".txt", ".csv", ".bytes", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        internal static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<(string, Type), Object> s_Cache = new();
        static string s_Root; static bool s_RootSet;

        static Assets() { Simulation.Resetting += () => { lock (s_Cache) s_Cache.Clear(); s_RootSet = false; }; }

        // GAME_RESOURCES, else the nearest folder named Resources walking up from the current directory, then from the app's base directory.
        internal static string Root
        {
            get
            {
                if (s_RootSet) return s_Root;
                s_Root = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); s_Root == null && d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) s_Root = Path.Combine(d.FullName, "Resources");
                s_RootSet = true;
                return s_Root;
            }
        }

        internal static string Text(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }

        // Extension of an asset file, ".prefab.json" counted as one.
        internal static string Ext(string file)
        {
            var f = Path.GetFileName(file).ToLowerInvariant();
            return f.EndsWith(".prefab.json") ? ".prefab.json" : Path.GetExtension(f);
        }
        internal static string BaseName(string file) { var f = Path.GetFileName(file); return f.Substring(0, f.Length - Ext(file).Length); }

        // The file <root>/<path>.<ext>, matching folder and file names case-insensitively as Unity does; exact case wins.
        internal static string FindFile(string root, string path)
        {
            var parts = path.Replace('\\', '/').Trim('/').Split('/');
            var dir = root;
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
            {
                var exact = Path.Combine(dir, parts[i]);
                dir = Directory.Exists(exact) ? exact : Directory.EnumerateDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
            }
            if (dir == null) return null;
            var leaf = parts[parts.Length - 1];
            return Directory.EnumerateFiles(dir).Where(f => string.Equals(BaseName(f), leaf, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => BaseName(f) == leaf ? 0 : 1).ThenBy(f => Ext(f) == ".meta" ? 1 : 0).FirstOrDefault();
        }

        internal static Object FromFile(string file, Type t)
        {
            var dir = Path.GetDirectoryName(file);
            foreach (var f in Directory.EnumerateFiles(dir).Where(f => string.Equals(BaseName(f), BaseName(file), StringComparison.OrdinalIgnoreCase)).OrderBy(f => f == file ? 0 : 1))
            {
                var o = Make(f, BaseName(f), Ext(f), () => File.ReadAllBytes(f), t, (n, ty) => Resources.Load(n, ty));
                if (o != null) return o;
            }
            return null;
        }

        // Makes (once per source and kind) the asset of type t from a file's bytes, or null when the file cannot give a t.
        internal static Object Make(string key, string name, string ext, Func<byte[]> read, Type t, Func<string, Type, Object> resolve)
        {
            bool Want(Type k) => t.IsAssignableFrom(k);
            byte[] data = null;
            byte[] Data() => data ??= read();
            Type kind = null;
            if ((ext == ".prefab.json" || ext == ".json" && t != typeof(TextAsset) && PrefabLoader.IsPrefab(Data(), key)) && Want(typeof(GameObject))) kind = typeof(GameObject);
            else if (TextExt.Contains(ext) && Want(typeof(TextAsset))) kind = typeof(TextAsset);
            else if (ext == ".wav" && Want(typeof(AudioClip))) kind = typeof(AudioClip);
            else if (ImageExt.Contains(ext) && t == typeof(Sprite)) kind = typeof(Sprite);
            else if (ImageExt.Contains(ext) && Want(typeof(Texture2D))) kind = typeof(Texture2D);
            else if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(ScriptableObject) && ext != ".prefab.json") kind = t;
            if (kind == null) return null;
            lock (s_Cache) if (s_Cache.TryGetValue((key, kind), out var hit) && hit != null) return hit;
            Object o;
            if (kind == typeof(GameObject)) o = PrefabLoader.Build(Text(Data()), name, resolve);
            else if (kind == typeof(TextAsset)) o = new TextAsset(name, Data());
            else if (kind == typeof(AudioClip)) o = AudioClip.FromWav(name, Data());
            else if (kind == typeof(Sprite))
            {
                var tex = (Texture2D)Make(key, name, ext, read, typeof(Texture2D), resolve);
                o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else if (kind == typeof(Texture2D))
            {
                var tex = new Texture2D(Placeholder, Placeholder) { name = name };
                tex.LoadImage(Data()); // art that cannot be read stays a blank placeholder of that name
                o = tex;
            }
            else o = FillBytes(ScriptableObject.CreateInstance(kind), Data());
            if (o == null) return null;
            if (kind != typeof(GameObject)) o.name = name; // a prefab keeps its described name
            lock (s_Cache) s_Cache[(key, kind)] = o;
            return o;
        }

        // A ScriptableObject made from a data file gets the bytes in its first byte[] field or property (e.g. SoCsv.Content).
        static Object FillBytes(ScriptableObject so, byte[] data)
        {
            const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var f = so.GetType().GetFields(all).FirstOrDefault(x => x.FieldType == typeof(byte[]) && !x.Name.Contains("k__BackingField"));
            var p = so.GetType().GetProperties(all).FirstOrDefault(x => x.PropertyType == typeof(byte[]) && x.CanWrite);
            if (f != null) f.SetValue(so, data); else p?.SetValue(so, data);
            return so;
        }

        internal static void Forget(Object o) { lock (s_Cache) foreach (var k in s_Cache.Where(kv => ReferenceEquals(kv.Value, o)).Select(kv => kv.Key).ToList()) s_Cache.Remove(k); }

        internal const int Placeholder = 100; // size in pixels of blank placeholder art

        // Art that the project lacks (Sprite, Texture, Texture2D) is a blank placeholder named after the asked path's last part.
        internal static Object ArtPlaceholder(string path, Type t) =>
            t == typeof(Sprite) || t == typeof(Texture) || t == typeof(Texture2D) ? NamedPlaceholder(Path.GetFileName(path ?? ""), t) : null;

        // A blank stand-in asset of type t with that name (same object for the same name and type).
        internal static Object NamedPlaceholder(string name, Type t)
        {
            lock (s_Cache) if (s_Cache.TryGetValue(("placeholder:" + name, t), out var hit) && hit != null) return hit;
            Object o;
            if (t == typeof(Sprite)) { var tex = (Texture2D)NamedPlaceholder(name, typeof(Texture2D)); o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)); }
            else if (t == typeof(Texture) || t == typeof(Texture2D)) o = new Texture2D(Placeholder, Placeholder);
            else if (t == typeof(AudioClip)) o = AudioClip.Create(name, 0, 44100);
            else if (t == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.CreateInstance(t);
            else if (!t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) o = (Object)Activator.CreateInstance(t);
            else return null;
            o.name = name;
            lock (s_Cache) s_Cache[("placeholder:" + name, t)] = o;
            return o;
        }

        // Width and height from a PNG IHDR or a JPEG SOF marker; null when neither.
        internal static (int, int)? ImageSize(byte[] b)
        {
            if (b == null) return null;
            int BE(int i, int n) { int v = 0; for (int k = 0; k < n; k++) v = v << 8 | b[i + k]; return v; }
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') return (BE(16, 4), BE(20, 4));
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
            for (int p = 2; p + 9 < b.Length;)
            {
                if (b[p] != 0xFF) { p++; continue; }
                int m = b[p + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) return (BE(p + 7, 2), BE(p + 5, 2));
                p += m == 0xD8 || m == 0x01 || m >= 0xD0 && m <= 0xD7 ? 2 : 2 + BE(p + 2, 2);
            }
            return null;
        }
    }
}
