// Stand-in for the game's API server and resource server: HttpListener on 127.0.0.1, in-memory state, reply envelope, control paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServerStub
{
    public class ApiError : Exception
    {
        public int Code;
        public ApiError(int code, string text) : base(text) { Code = code; }
    }

    // One API call: request body, player, and the reply sections being built.
    public class Req
    {
        public JsonObject Body = new JsonObject();
        public Func<string, string> Header;
        public PlayerState Player;
        public JsonObject Api = new JsonObject(), Update = new JsonObject(), Root = new JsonObject();
        public int Int(string k) { var n = Body[k]; if (n == null) return 0; try { return n.GetValue<int>(); } catch { int.TryParse(n.ToString(), out var v); return v; } }
        public string Str(string k) => Body[k]?.ToString();
    }

    public partial class GameServer
    {
        // Error codes of the game (APIConstant) and the stand-in's own ones for refused requests.
        public const int UserUndefined = 1001, Banned = 1002, Maintenance = 2001, AppVersion = 2002, ResourceUpdate = 2003, Review = 2004, TokenError = 2006, ServerRestart = 3000, ServerMsg = 3001;
        public const int BadLogin = 4001, WrongPassword = 4002, NotEnoughCoins = 4003, LimitReached = 4004, BadRequest = 4005, NotFound = 4006, Expired = 4007;

        public readonly object Lock = new object();
        public readonly Dictionary<string, PlayerState> Players = new Dictionary<string, PlayerState>();
        public readonly List<Notice> Notices = new List<Notice>();
        public MasterData Data;
        public string ContentDir;
        public int Port { get; private set; }
        public string ApiToken = Guid.NewGuid().ToString("N");
        public string AppVersionRequired = "1.0.0";
        public Random Rng = new Random();
        public Func<int> Clock = () => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public int TimeShift;
        public int Now => Clock() + TimeShift;
        public readonly List<string> Log = new List<string>();
        public bool Verbose;

        // Control: what the next API reply(s) should carry.
        public int NextCode, NextHttp, NextDelayMs;
        public int ResourceDelayMs;   // every /res/ file answers this much later (to watch a download's progress)
        public string NextTitle, NextText;

        static readonly System.Text.Json.JsonSerializerOptions JsonOpts = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        HttpListener listener;
        Thread thread;
        int nextId = 1;
        readonly Dictionary<string, (Action<Req> run, bool needsPlayer)> routes = new Dictionary<string, (Action<Req>, bool)>();

        public GameServer(string contentDir = null)
        {
            ContentDir = contentDir ?? FindContentDir();
            Data = new MasterData(Path.Combine(ContentDir, "csv"));
            AddNotices();
            RegisterPlayer(); RegisterPresent(); RegisterGacha(); RegisterShop(); RegisterCollage(); RegisterPr();
        }

        public int NewId() => Interlocked.Increment(ref nextId);
        void Route(string path, Action<Req> run, bool needsPlayer = true) => routes[path] = (run, needsPlayer);

        public void Start(int port)
        {
            Port = port;
            BuildResources();
            listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            thread = new Thread(() =>
            {
                while (listener != null && listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                }
            }) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            var l = listener; listener = null;
            try { l?.Stop(); l?.Close(); } catch { }
        }

        public static int FreePort()
        {
            var t = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            t.Start(); int p = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); return p;
        }

        public static int DefaultPort()
        {
            var f = FindUp(Path.Combine("Resources", "Config", "Server.json"));
            if (f != null)
            {
                var url = JsonNode.Parse(File.ReadAllText(f))?["url"]?.ToString();
                if (Uri.TryCreate(url, UriKind.Absolute, out var u)) return u.Port;
            }
            return 18080;
        }

        static string FindUp(string rel)
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var p = Path.Combine(d.FullName, rel);
                    if (File.Exists(p) || Directory.Exists(p)) return p;
                }
            return null;
        }

        static string FindContentDir() =>
            Environment.GetEnvironmentVariable("GAME_SERVER_CONTENT") ?? FindUp(Path.Combine("stubs", "Server", "content")) ?? FindUp("content") ?? "content";

        void Serve(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                var path = ctx.Request.Url.AbsolutePath;
                byte[] body = null; string type = "application/json"; int status = 200;
                if (path.StartsWith("/api/")) (status, body) = Api(path.Substring(5), ctx.Request);
                else if (path.StartsWith("/control/")) body = Encoding.UTF8.GetBytes(Control(path.Substring(9), ctx.Request));
                else if (path.StartsWith("/res/")) { Thread.Sleep(ResourceDelayMs); body = Resource(Uri.UnescapeDataString(path.Substring(5)), out type); if (body == null) status = 404; }
                else status = 404;
                res.StatusCode = status;
                res.ContentType = type;
                if (body != null) { res.ContentLength64 = body.Length; res.OutputStream.Write(body, 0, body.Length); }
            }
            catch (Exception e) { try { res.StatusCode = 500; Console.Error.WriteLine(e); } catch { } }
            finally { try { res.Close(); } catch { } }
        }

        (int, byte[]) Api(string path, HttpListenerRequest hr)
        {
            string text;
            using (var sr = new StreamReader(hr.InputStream, Encoding.UTF8)) text = sr.ReadToEnd();
            var r = new Req { Header = k => hr.Headers[k] };
            try { if (!string.IsNullOrWhiteSpace(text) && JsonNode.Parse(text) is JsonObject o) r.Body = o; } catch { }
            int code = 0, http = 0, delay = 0; string title = null, msg = null;
            JsonObject reply;
            lock (Lock)
            {
                Log.Add(path + " " + text);
                if (Log.Count > 500) Log.RemoveAt(0);
                if (NextHttp != 0 || NextCode != 0 || NextDelayMs != 0)
                {
                    http = NextHttp; code = NextCode; delay = NextDelayMs; title = NextTitle; msg = NextText;
                    NextHttp = NextCode = NextDelayMs = 0; NextTitle = NextText = null;
                }
                if (code == 0 && http == 0)
                {
                    try { code = Handle(path, r); }
                    catch (ApiError e) { code = e.Code; msg = e.Message; }
                }
                reply = Envelope(r, code, title, msg);
            }
            if (Verbose) Console.WriteLine($"{path} {text} -> {(http != 0 ? "HTTP " + http : "code " + code)}");
            if (delay > 0) Thread.Sleep(delay);
            if (http != 0) return (http, Encoding.UTF8.GetBytes("{}"));
            return (200, Encoding.UTF8.GetBytes(reply.ToJsonString(JsonOpts)));
        }

        int Handle(string path, Req r)
        {
            if (!routes.TryGetValue(path, out var route)) throw new ApiError(NotFound, "unknown api " + path);
            var av = r.Header("app_version");
            if (!string.IsNullOrEmpty(av) && CompareVersion(av, AppVersionRequired) < 0) return AppVersion;
            var token = r.Header("api_token");
            if (path != "systeminfo" && !string.IsNullOrEmpty(token) && token != ApiToken) return TokenError;
            if (route.needsPlayer)
            {
                var dev = r.Header("device_id");
                if (string.IsNullOrEmpty(dev) || !Players.TryGetValue(dev, out r.Player)) return UserUndefined;
            }
            route.run(r);
            return 0;
        }

        public static int CompareVersion(string a, string b)
        {
            var x = a.Split('.'); var y = b.Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                long.TryParse(i < x.Length ? x[i] : "0", out var p); long.TryParse(i < y.Length ? y[i] : "0", out var q);
                if (p != q) return p.CompareTo(q);
            }
            return 0;
        }

        JsonObject Envelope(Req r, int code, string title, string msg)
        {
            var sys = new JsonObject
            {
                ["system_code"] = code, ["current_time"] = Now, ["api_token"] = ApiToken,
                ["resource_url"] = $"http://127.0.0.1:{Port}/res/", ["info_badge"] = InfoBadge(r.Player), ["blink"] = 0
            };
            if (code != 0)
            {
                r.Api = new JsonObject { ["server_title"] = title ?? ErrorTitle(code), ["server_text"] = msg ?? ErrorTitle(code), ["url"] = $"http://127.0.0.1:{Port}/res/contact.html" };
                if (code == Review) r.Api["review_url"] = $"http://127.0.0.1:{Port}/api/";
                r.Update = new JsonObject();
                r.Root = new JsonObject();
            }
            if (!r.Api.ContainsKey("player_voice_list")) r.Api["player_voice_list"] = new JsonArray();   // the voices this reply hands out
            if (code == 0 && r.Player != null && !r.Update.ContainsKey("player")) r.Update["player"] = PlayerJson(r.Player);
            var o = new JsonObject { ["SYSTEM_INFO"] = sys, ["API_INFO"] = r.Api, ["UPDATE_INFO"] = r.Update };
            foreach (var kv in r.Root.ToList()) { r.Root.Remove(kv.Key); o[kv.Key] = kv.Value; }
            return o;
        }

        static string ErrorTitle(int code) => code switch
        {
            Maintenance => "メンテナンス中", Banned => "ご利用停止", ServerRestart or ServerMsg => "お知らせ",
            BadLogin => "ユーザーIDまたはパスワードが違います", WrongPassword => "パスワードが違います",
            NotEnoughCoins => "こえだまが足りません", LimitReached => "上限に達しています", _ => "エラー"
        };

        string Control(string what, HttpListenerRequest hr)
        {
            var q = hr.QueryString;
            int I(string k) { int.TryParse(q[k], out var v); return v; }
            lock (Lock)
            {
                switch (what)
                {
                    case "next":
                        NextCode = I("code"); NextHttp = I("http"); NextDelayMs = (int)(double.TryParse(q["delay"], out var s) ? s * 1000 : 0);
                        NextTitle = q["title"]; NextText = q["text"];
                        return "{\"ok\":true}";
                    case "pr":
                        return ControlPr(q["id"] == null ? 0 : I("id"), q["result"] ?? "finish", q["reason"]).ToJsonString(JsonOpts);
                    case "version":
                        if (q["app"] != null) AppVersionRequired = q["app"];
                        return new JsonObject { ["app"] = AppVersionRequired, ["resource"] = ResourceVersion }.ToJsonString(JsonOpts);
                    case "player":
                        {
                            var p = Players.Values.FirstOrDefault(x => x.PCode == q["p_code"] || x.DeviceId == q["device_id"]) ?? Players.Values.OrderBy(x => x.Id).LastOrDefault();
                            if (p == null) return "{}";
                            if (q["coin"] != null) p.Coin = I("coin");
                            if (q["free_coin"] != null) p.FreeCoin = I("free_coin");
                            if (q["clips"] != null) p.Clips = I("clips");
                            return StateJson(p).ToJsonString(JsonOpts);
                        }
                    case "reload":
                        Data = new MasterData(Path.Combine(ContentDir, "csv"));
                        BuildResources();
                        return new JsonObject { ["resource"] = ResourceVersion }.ToJsonString(JsonOpts);
                    case "time":
                        TimeShift += I("shift");
                        return new JsonObject { ["now"] = Now, ["shift"] = TimeShift }.ToJsonString(JsonOpts);
                    case "players":
                        return new JsonArray(Players.Values.OrderBy(x => x.Id).Select(p => (JsonNode)StateJson(p)).ToArray()).ToJsonString(JsonOpts);
                    case "log":
                        return new JsonArray(Log.Select(l => (JsonNode)l).ToArray()).ToJsonString(JsonOpts);
                }
            }
            return "{\"error\":\"unknown control\"}";
        }
    }
}
