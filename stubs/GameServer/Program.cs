// A stand-in for the game's server: the console program that starts it on
// http://127.0.0.1:<port>/ (the first argument, else GAME_SERVER_PORT, else 9090) and runs until stopped.
using System;
using System.Threading;

public static class Program {
    public static int Main(string[] args) {
        int port = 9090;
        string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(text) && !int.TryParse(text, out port)) {
            Console.Error.WriteLine("bad port: " + text);
            return 1;
        }
        GameServer server = GameServer.Start(port);
        Console.WriteLine("game server stand-in on " + server.Url + " (config " + server.ConfigPath + ")");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.Wait();
        server.Stop();
        return 0;
    }
}
