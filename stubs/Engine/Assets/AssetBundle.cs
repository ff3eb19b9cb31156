// Stand-in for UnityEngine.AssetBundle, Caching (Unity engine): a bundle is a zip archive of assets by file name (<name>.prefab.json, .png/.jpg, .wav, .csv/.json/.txt/.bytes).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    // Unity's cache of bundles fetched with LoadFromCacheOrDownload; this stand-in never caches bundles, so cleaning always succeeds.
    public static class Caching
    {
        public static bool CleanCache() => true;
    }

    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_Loaded = new();
        readonly Dictionary<string, byte[]> m_Entries = new(StringComparer.OrdinalIgnoreCase);
        readonly List<Object> m_Made = new();
        string m_Source;

        static AssetBundle() { Simulation.Resetting += () => { lock (s_Loaded) s_Loaded.Clear(); }; }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError($"Unable to open archive file: {path}"); return null; }
            return Open(File.ReadAllBytes(path), Path.GetFullPath(path), Path.GetFileName(path));
        }

        static AssetBundle Open(byte[] bytes, string source, string name)
        {
            // Duplicates are found by full file path, so a copy of the same bundle at another path
            // loads again, whereas Unity refuses a second load of the same bundle whatever its
            // path.
            lock (s_Loaded)
                if (s_Loaded.TryGetValue(source, out var other) && other != null)
                {
                    Debug.LogError($"The AssetBundle '{source}' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            var b = new AssetBundle { name = name, m_Source = source };
            try
            {
                using var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read);
                foreach (var e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    using var s = e.Open(); var ms = new MemoryStream(); s.CopyTo(ms);
                    b.m_Entries[e.FullName.Replace('\\', '/')] = ms.ToArray();
                }
            }
            catch (InvalidDataException) { Debug.LogError($"Failed to decompress data for the AssetBundle '{source}'."); return null; }
            lock (s_Loaded) s_Loaded[source] = b;
            return b;
        }


        // Entries whose full name, file name, or file name without extension equals the asked name (case-insensitive).
        IEnumerable<string> Entries(string name) => m_Entries.Keys.Where(k =>
            string.Equals(k, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(k), name, StringComparison.OrdinalIgnoreCase)
            || string.Equals(Assets.BaseName(k), name, StringComparison.OrdinalIgnoreCase));

        Object Make(string entry, Type t)
        {
            var o = Assets.Make(m_Source + "!" + entry, Assets.BaseName(entry), Assets.Ext(entry), () => m_Entries[entry], t,
                (n, ty) => Entries(n).Select(e => Make(e, ty)).FirstOrDefault(x => x != null) ?? Resources.Load(n, ty));
            if (o != null && !m_Made.Contains(o)) m_Made.Add(o);
            return o;
        }

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type)
        {
            if (!this) throw new InvalidOperationException("The AssetBundle has been unloaded.");
            return Entries(name).Select(e => Make(e, type)).FirstOrDefault(x => x != null);
        }

        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();
        public Object[] LoadAllAssets(Type type) => m_Entries.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(e => Make(e, type)).Where(x => x != null).ToArray();

        // Unload(true) also destroys the assets made from this bundle; the bundle itself is gone either way.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in m_Made) { Assets.Forget(o); DestroyImmediate(o, true); }
            else foreach (var o in m_Made) Assets.Forget(o);
            m_Made.Clear();
            lock (s_Loaded) if (s_Loaded.TryGetValue(m_Source, out var b) && ReferenceEquals(b, this)) s_Loaded.Remove(m_Source);
            DestroyImmediate(this, true);
        }
    }
}
