// Runs the game as the host does, against the server stand-in in-process: one fresh device per
// test (its own data folder), the scenes of Host/, typed commands and `show`.
using System;
using System.IO;
using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    static GameServer server;

    // The repository's Resources and server content, wherever the tests were built to.
    static GameRun()
    {
        var root = Path.GetFullPath(Path.Combine(Folder(), ".."));
        Environment.SetEnvironmentVariable("GAME_RESOURCES", Path.Combine(root, "Resources"));
        Environment.SetEnvironmentVariable("GAME_SERVER_CONTENT", Path.Combine(root, "stubs", "Server", "content"));
    }

    static string Folder([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(file);

    public static GameServer Server
    {
        get
        {
            if (server == null)
            {
                server = new GameServer();
                server.Start(GameServer.FreePort());
            }
            return server;
        }
    }

    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "gamerun-" + Guid.NewGuid().ToString("N"));

    public GameRun(bool launch = true)
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Simulation.Reset();
        NewProcess();
        PathConstant.SERVER_PATH = $"http://127.0.0.1:{Server.Port}/{APIConstant.PREFIX}";
        UIManager.Instance = null;
        Api.Model.GetInstance = new Api.Model();
        if (launch) Scenes.Launch();
    }

    // What a new process of the game would start with: no request in flight, no bundle loaded.
    static void NewProcess()
    {
        typeof(Api.APIManager).GetField("isSending", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        GarraRel.AssetBundlePool.Clear(true);
    }

    // Runs one typed command and returns what it printed.
    public string Do(string command) => Commands.Execute(command);

    public string Show() => Commands.Execute("show");

    public static bool Active(string path) => Commands.Find(path)?.activeInHierarchy == true;

    // The voice clip playing or last played.
    public static string Voice => SoundManager.Instance?.voiceSource?.clip?.name;

    // This device's player on the server.
    public static PlayerState Me => Server.Players.Values.Single(p => p.DeviceId == SystemConstant.DeviceID);

    // The lines of `shown` from the first object named `name` on, while they stay indented below it ("" if none).
    public static string Part(string shown, string name)
    {
        var lines = shown.Split('\n');
        int i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(name));
        if (i < 0) return "";
        int ind = lines[i].Length - lines[i].TrimStart().Length;
        return string.Join("\n", lines.Skip(i).TakeWhile((l, k) => k == 0 || l.Length - l.TrimStart().Length > ind));
    }

    // Closes the validation error dialog; returns its body as `show` prints it.
    public string ErrorBody()
    {
        var body = Part(Show(), "ValidateErrorDialog").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("Body \""));
        Do("click UI Root/Canvas/layer_dialog/ValidateErrorDialog/Frame/OkButton");
        return body?.Substring(6, body.Length - 7);
    }

    // Runs frames until `show` holds the text (or the time is up); returns the last `show`.
    public string WaitFor(string text, double seconds = 30)
    {
        string shown = null;
        Simulation.RunUntil(() => (shown = Show()).Contains(text), seconds);
        Assert.Contains(text, shown);
        return shown;
    }

    // Runs the same game again on this device, as a player starting the app a second time.
    public void Relaunch()
    {
        Simulation.Reset();
        NewProcess();
        UIManager.Instance = null;
        Scenes.Launch();
    }

    public void Dispose()
    {
        Simulation.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
