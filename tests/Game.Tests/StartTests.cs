using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The game's classes keep their state in statics, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The start, login and main screen: the game started as the player starts it, against the server stand-in.
public class StartTests
{
    // login_get goes to the set server; the city scene and the main HUD show the player as the server sent it.
    [Fact]
    public void StartLogsInAndTheMainScreenShowsThePlayer()
    {
        using (var game = new GameRun())
        {
            Assert.Equal("login_get", game.Server.Commands[0]);
            Assert.Null(GameRun.Window("Login"));
            Assert.NotNull(GameRun.Window("MainScene"));
            Assert.EndsWith("Commander", GameRun.Text("Main", "main_user_name"));
            Assert.Equal("5", GameRun.Text("Main", "evel_num"));
            Assert.Equal("500", GameRun.Text("Main", "main_gemNumLabel"));
            Assert.Equal("5K", GameRun.Text("Main", "food_label"));
        }
    }

    // A show-flag table of three entries, without the beginner protection's, leaves the main screen without an error.
    [Fact]
    public void AShortShowFlagTableShowsNoBeginnerProtection()
    {
        using (var game = new GameRun(server => server.World["svr_client_show_flag"] = new JsonArray(0, 0, 0)))
        {
            game.Do("wait 1s");
            Assert.DoesNotContain("[Exception]", game.Output.ToString());
            Assert.Null(GameRun.Window("Error"));
        }
    }

    // While the server is down for maintenance the notice shows and no request but the update goes out;
    // the update that finds the server back closes it.
    [Fact]
    public void MaintenanceNoticeHoldsRequestsUntilTheServerIsBack()
    {
        using (var game = new GameRun(server => server.Config["op_maintain"]["global"]["status"] = 2))
        {
            game.WaitWindow("Maintain");
            Assert.StartsWith("The server is down for maintenance", GameRun.Text("Maintain", "error_window_desc"));
            Assert.False(GameRun.Window("Maintain").transform.Find("commit_btn").gameObject.activeSelf);
            int sent = game.Server.Commands.Count;
            NetProtocol.AsyncRequest(MailModel.RequestLatestMail());
            game.Do("wait 10");
            Assert.Equal(sent, game.Server.Commands.Count);

            lock (game.Server) game.Server.Config["op_maintain"]["global"]["status"] = 0;
            game.WaitClosed("Maintain");
            Assert.Contains("update", game.Server.Commands.Skip(sent));
        }
    }

    // A login that fails opens the error dialog; its button tries again and the game goes on.
    [Fact]
    public void FailedLoginShowsTheErrorDialogAndRetries()
    {
        int port = 0;
        using (var game = new GameRun(server => { port = server.Port; server.Stop(); }, login: false))
        {
            game.WaitWindow("Error");
            game.Do("wait 1s");
            Assert.True(GameRun.Window("Error").transform.Find("commit_btn").gameObject.activeSelf);
            GameServer back = GameServer.Start(port);
            try
            {
                game.Do("tap commit_btn");
                game.WaitWindow("Main");
                Assert.Contains("login_get", back.Commands);
            }
            finally
            {
                back.Stop();
            }
        }
    }

    // Request errors: a name refused on the device is not sent, one that the server refuses comes back as its
    // error code; each opens the error dialog with the text for that error.
    [Fact]
    public void RefusedNamesOpenTheErrorDialogWithTheirText()
    {
        using (var game = new GameRun())
        {
            MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_change_player_name"), new Hashtable { { "name", "No way!" } });
            game.WaitText("A name may hold letters, digits, spaces and _ only.");
            Assert.DoesNotContain("player_name_change", game.Server.Commands);
            game.Do("tap commit_btn");
            game.WaitClosed("Error");

            MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_change_player_name"), new Hashtable { { "name", "Brenna" } });
            game.WaitText("That name is taken.");
            Assert.Contains("player_name_change", game.Server.Commands);
            Assert.Equal("Commander", (string)game.Server.World["svr_player"]["name"]);
        }
    }

    // The tips the server sends pop up after the login, the next when the last has been shown a while; a request
    // from a window masks the screen until its answer; the help button shows the help texts.
    [Fact]
    public void TipsMaskAndHelpTexts()
    {
        using (var game = new GameRun(server => server.World["svr_tips"] = new JsonArray(new JsonArray(1, 20, ""), new JsonArray(2, 1, ""))))
        {
            game.WaitWindow("Tip");
            game.WaitText("Victory! Your troops won the battle.");
            game.Do("wait 1s");
            Assert.Contains("Victory! Your troops won the battle.", GameRun.Screen());
            game.WaitText("Done.");
            game.WaitClosed("Tip");

            int masked = 0;
            MsgManager.AddListener("Mask" + WindowManager.s_name_suffix + ":action_open:end", (Hashtable ht) => masked++);
            game.Do("tap main_info_btn");
            game.WaitWindow("PlayerInfo");
            game.Do("tap world_button");
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Contains("svr_get") && GameRun.Window("Mask") == null, 10f));
            Assert.Equal(1, masked);

            game.Do("tap help_button");
            game.WaitWindow("HelpInfo");
            game.WaitText("Your city");
        }
    }

    // The settings window turns the sound off and on and shows the game's help.
    [Fact]
    public void SettingsSwitchTheSoundAndShowHelp()
    {
        using (var game = new GameRun())
        {
            game.Do("tap main_info_btn");
            game.WaitWindow("PlayerInfo");
            game.Do("tap setting_button");
            game.WaitWindow("Setting");
            bool sound = ConfigUtil.GetBoolField(ConfigType.SOUND);
            game.Do("tap sound_info_btn");
            game.Do("wait 1s");
            Assert.Equal(!sound, ConfigUtil.GetBoolField(ConfigType.SOUND));
            Assert.Equal(!sound, GameRun.Window("Setting").transform.Find("general_info_detail/general_info_root/sound_info_btn/sound_on_icon").gameObject.activeSelf);
            game.Do("tap sound_info_btn");
            game.Do("wait 1s");
            Assert.Contains("sound_on_icon [sound_on]", GameRun.Screen());

            game.Do("tap play_help_btn");
            game.WaitText("Resources");
        }
    }

    // The user panel asks the server for the player again, then its change button opens the second panel.
    [Fact]
    public void UserPanelLoadsThePlayerAndOpensTheSecondPanel()
    {
        using (var game = new GameRun())
        {
            int sent = game.Server.Commands.Count;
            MsgManager.Broadcast(MsgHelper.Action("User", "action_open"), new Hashtable());
            game.WaitWindow("User");
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Skip(sent).Contains("login_get") && GameRun.Window("Mask") == null, 10f));
            game.Do("tap change_btn");
            game.WaitWindow("User2");
        }
    }

    // Back from a long time in the background, and when another account signs in, the game logs in again.
    [Fact]
    public void ReloadsAfterTheBackgroundAndOnAnAccountChange()
    {
        using (var game = new GameRun())
        {
            game.Do("background 601s");
            game.Do("foreground");
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Count(c => c == "login_get") == 2, 20f));
            game.WaitWindow("Main");

            game.Do("background 10s");
            game.Do("foreground");
            game.Do("wait 1s");
            Assert.Equal(2, game.Server.Commands.Count(c => c == "login_get"));

            game.Do("account someone-else");
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Count(c => c == "login_get") == 3, 20f));
            game.WaitWindow("Main");
        }
    }
}
