// Stand-in for the game's server: starts GameServer on 127.0.0.1 (port from the first argument, default from Resources/Config/Server.json) and waits.
using System;
using System.Threading;

namespace GameServerStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : GameServer.DefaultPort();
            var server = new GameServer { Verbose = true };
            server.Start(port);
            Console.WriteLine($"Game server stand-in on http://127.0.0.1:{port}/ (api/, res/, control/); content: {server.ContentDir}; Ctrl+C stops.");
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
            quit.WaitOne();
            server.Stop();
        }
    }
}
