// Runs the game as the host does, against the server stand-in in-process: one fresh device per
// test (its own data folder), the scenes of Host/, typed commands and `show`.
using System;
using System.IO;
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
