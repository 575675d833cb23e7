using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game started as the player starts it, against the game server stand-in on a free loopback port;
// a test taps and waits with the player's commands and reads what the windows show.
public sealed class GameRun : IDisposable
{
    public readonly GameServer Server;
    public readonly StringWriter Output = new StringWriter();

    public GameRun(Action<GameServer> prepare = null, bool login = true)
    {
        Application.logMessageReceived += Log;
        // Each run gets its own server on a free port, with its own World and Commands.
        Server = GameServer.Start(GameServer.FreePort());
        // Runs before the game starts, so changes to World or Config are already in the first
        // answers the game gets.
        prepare?.Invoke(Server);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
        // A new, empty data folder per run, so nothing saved by an earlier run is read.
        Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", Directory.CreateTempSubdirectory("game-player").FullName);
        // a fresh player: no tables, listeners, queued tips or server clock left by other tests.
        Engine.Reset();
        MsgManager.UnInit();
        DataManager.UnInit();
        // RemoveTopTips returns true while it removed one, so the loop empties the queue.
        while (TipModel.RemoveTopTips()) { }
        TimerManager.SetGameTime(0);
        Assert.True(Commands.StartGame(Output));
        // With login false the constructor returns right after the start, so the test can watch
        // the login itself.
        if (login)
        {
            WaitWindow("Main");
            WaitClosed("Login");
        }
    }

    // The window (or scene) of that plugin while it is on the screen, else null.
    public static GameObject Window(string name)
    {
        // Inactive roots are skipped, so a window that is hidden but not destroyed counts as
        // closed.
        return Engine.Roots.FirstOrDefault(go => go.activeInHierarchy
            && (go.name == name + WindowManager.s_name_suffix || go.name == name + SceneManager.SceneSign));
    }

    public GameObject WaitWindow(string name, float seconds = 20f)
    {
        Assert.True(Engine.RunUntil(() => Window(name) != null, seconds), name + " did not open:\n" + Output);
        return Window(name);
    }

    // Runs frames until some label on the screen shows the text.
    public void WaitText(string text, float seconds = 10f)
    {
        // The text must match a whole label, since show prints label texts in quotes. For example,
        // "530" does not match a label reading "1530".
        Assert.True(Engine.RunUntil(() => Screen().Contains("\"" + text + "\""), seconds), text + " was not shown:\n" + Screen() + Output);
    }

    public void WaitClosed(string name, float seconds = 20f)
    {
        Assert.True(Engine.RunUntil(() => Window(name) == null, seconds), name + " did not close:\n" + Output);
    }

    public static string Text(string window, string node)
    {
        return new TransContainer(Window(window).transform)[node].text;
    }

    // What the player's show prints: the active objects, their label texts and sprite names.
    public static string Screen()
    {
        var screen = new StringWriter();
        Commands.Execute("show", screen);
        return screen.ToString();
    }

    // A player's command: tap, type, wait, background, foreground, account.
    public void Do(string command)
    {
        Commands.Execute(command, Output);
    }

    // Exceptions and warnings go into the output that a failed wait shows.
    void Log(string message, string stack, LogType type)
    {
        if (type == LogType.Exception)
        {
            Output.WriteLine("[" + type + "] " + message + (type == LogType.Exception ? "\n" + stack : string.Empty));
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        // The game is torn down before its server stops, and both environment variables are
        // cleared so the next run sets its own.
        Manager.ManagerUnInit();
        Engine.Reset();
        Server.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", null);
    }
}
