// Stand-in for the game's resource server: version CSVs, asset bundles zipped from content/<bundle>/, notice images, finished PR voices, silent WAVs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServerStub
{
    public partial class GameServer
    {
        // Layout under /res/ (matches GarraRel.DownloadingManager and UnpackedAssetDownloader):
        //   version.csv (the "csv" bundle), resource_version.csv (every other bundle), assetbundles/<name>, images/<name>, sounds/<code>.wav
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public string ResourceVersion { get; private set; }
        static readonly DateTime ZipTime = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        const string Png1x1 = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==";

        public void BuildResources()
        {
            var bundles = new SortedDictionary<string, SortedDictionary<string, byte[]>>(StringComparer.Ordinal);
            SortedDictionary<string, byte[]> Bundle(string n) => bundles.TryGetValue(n, out var b) ? b : bundles[n] = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
            if (Directory.Exists(ContentDir))
                foreach (var dir in Directory.GetDirectories(ContentDir))
                {
                    var b = Bundle(Path.GetFileName(dir));
                    foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    {
                        var rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
                        var bytes = File.ReadAllBytes(f);
                        b[rel] = bytes.Length == 0 && rel.EndsWith(".wav") ? SilentWav() : bytes;   // empty .wav placeholders become silent sounds
                    }
                }
            foreach (var v in Data.Voices)
            {
                var ab = v.S("assetbundle_name"); var fn = v.S("file_name");
                if (ab == "" || fn == "") continue;
                var b = Bundle(ab);
                var name = Path.HasExtension(fn) ? fn : fn + ".wav";
                if (!b.ContainsKey(name)) b[name] = SilentWav();
            }
            lock (Lock)
            {
                Files.Clear();
                var csv = new StringBuilder("ID,FileName,FileSize,IsAssetBundle,IsCSV,HashCode\n");
                var res = new StringBuilder(csv.ToString());
                int id = 1;
                foreach (var kv in bundles)
                {
                    var zip = Zip(kv.Value);
                    Files["assetbundles/" + kv.Key] = zip;
                    bool isCsv = kv.Key == "csv";
                    (isCsv ? csv : res).Append($"{id++},{kv.Key},{zip.Length},1,{(isCsv ? 1 : 0)},{Hash(zip)}\n");
                }
                Files["version.csv"] = Encoding.UTF8.GetBytes(csv.ToString());
                Files["resource_version.csv"] = Encoding.UTF8.GetBytes(res.ToString());
                ResourceVersion = Hash(Files["version.csv"].Concat(Files["resource_version.csv"]).ToArray());
            }
        }

        // The client's resource version (the hash of its two version lists) is outdated when missing or not the server's.
        public bool ResourceOutdated(string client) => string.IsNullOrEmpty(client) || client != ResourceVersion;

        static string Hash(byte[] b) => Convert.ToHexString(MD5.HashData(b)).ToLowerInvariant();

        static byte[] Zip(IDictionary<string, byte[]> entries)
        {
            var ms = new MemoryStream();
            using (var z = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var kv in entries)
                {
                    var e = z.CreateEntry(kv.Key, CompressionLevel.Optimal);
                    e.LastWriteTime = ZipTime;
                    using var s = e.Open(); s.Write(kv.Value, 0, kv.Value.Length);
                }
            return ms.ToArray();
        }

        // 0.2 s of silence, 8 kHz mono 16-bit PCM.
        public static byte[] SilentWav()
        {
            int samples = 1600, data = samples * 2;
            var ms = new MemoryStream(); var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
            return ms.ToArray();
        }

        byte[] Resource(string path, out string type)
        {
            type = path.EndsWith(".csv") ? "text/csv" : path.EndsWith(".wav") ? "audio/wav" : path.StartsWith("images/") ? "image/png" : "application/octet-stream";
            lock (Lock)
            {
                if (Files.TryGetValue(path, out var f)) return f;
                if (path.StartsWith("images/") && Notices.Concat(Players.Values.SelectMany(p => p.Notices)).Any(n => n.Images.Contains(path.Substring(7))))
                    return Convert.FromBase64String(Png1x1);
                if (path.StartsWith("sounds/") && path.EndsWith(".wav"))
                {
                    var code = path.Substring(7, path.Length - 11);
                    if (Players.Values.SelectMany(p => p.PrTickets).Any(t => t.Detail?.Status == PrFinished && t.Detail.ResourceCode == code)) return SilentWav();
                }
            }
            return null;
        }
    }
}
