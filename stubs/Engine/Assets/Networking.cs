// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest over a real HttpClient (file:// read from disk) in the background while frames go on; handlers; multimedia requests.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; } = "application/octet-stream";
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : UnityEngine.Assets.Text(m_Data);
        internal virtual void Received(byte[] bytes) { m_Data = bytes; }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        /// <summary>
        /// Both arguments are ignored here.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        public AudioClip audioClip { get; private set; }
        /// <summary>
        /// Every download is decoded as WAV, whatever audio type was requested. Unity decodes by
        /// the given AudioType, such as MPEG or OGGVORBIS.
        /// </summary>
        internal override void Received(byte[] bytes) { base.Received(bytes); audioClip = AudioClip.FromWav("", bytes); }
        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override float progress => isDone ? 1f : webRequest.downloadProgress;
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        static readonly HttpClient s_Http = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly System.Collections.Generic.Dictionary<string, string> m_Headers = new();
        UnityWebRequestAsyncOperation m_Op;
        CancellationTokenSource m_Cancel;
        volatile float m_Progress;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public float downloadProgress => isDone ? 1f : m_Progress;

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        public AsyncOperation Send() => SendWebRequest();

        // Starts the transfer on a worker; the result is applied on the main thread at the start of a later frame.
        // While it runs, the player loop keeps real time (Simulation.BeginRealWork).
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Cancel = new CancellationTokenSource();
            Simulation.BeginRealWork();
            var token = m_Cancel.Token;
            Task.Run(async () =>
            {
                (long code, byte[] body, string err) r;
                try { r = await Transfer(token); }
                catch (OperationCanceledException) { r = (0, null, m_Disposed ? "Request aborted" : "Request timeout"); }
                catch (Exception e) { r = (0, null, e is HttpRequestException || e is IOException || e is UriFormatException ? "Cannot connect to destination host" : e.Message); }
                Simulation.Post(() => Finish(r.code, r.body, r.err));
                Simulation.EndRealWork();
            });
            return m_Op;
        }

        async Task<(long, byte[], string)> Transfer(CancellationToken token)
        {
            var uri = new Uri(url);
            if (uri.IsFile)
            {
                if (!File.Exists(uri.LocalPath)) return (0, null, "Cannot connect to destination host");
                var bytes = await File.ReadAllBytesAsync(uri.LocalPath, token);
                return (0, bytes, null);
            }
            using var req = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), uri);
            if (uploadHandler?.data != null)
            {
                req.Content = new ByteArrayContent(uploadHandler.data);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var h in m_Headers)
                if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
            using var resp = await s_Http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, token);
            long total = resp.Content.Headers.ContentLength ?? -1;
            using var s = await resp.Content.ReadAsStreamAsync(token);
            var ms = new MemoryStream(); var buf = new byte[81920]; int n;
            while ((n = await s.ReadAsync(buf, 0, buf.Length, token)) > 0)
            {
                ms.Write(buf, 0, n);
                if (total > 0) m_Progress = Math.Min(0.999f, (float)ms.Length / total);
            }
            // As in the Unity versions this game targets, an HTTP error status leaves `error` empty.
            return ((int)resp.StatusCode, ms.ToArray(), null);
        }

        void Finish(long code, byte[] body, string err)
        {
            responseCode = code; error = err;
            if (body != null) downloadHandler?.Received(body);
            isDone = true; m_Progress = 1f;
            m_Op.Complete();
        }

        volatile bool m_Disposed;
        // Disposing a request in flight aborts it.
        public void Dispose()
        {
            m_Disposed = true;
            if (!isDone) m_Cancel?.Cancel();
            uploadHandler?.Dispose(); downloadHandler?.Dispose();
        }
    }
}
