using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The alliance: the alliance window from the main screen's button, as a person uses it.
public class AllianceTests
{
    static void Out(GameServer server)
    {
        JsonNode player = server.World["svr_player"];
        player["aid"] = 0;
        player["alpos"] = 0;
        player["alname"] = "";
    }

    // The player second to the leader, who manages the alliance.
    static void Chancellor(GameServer server)
    {
        server.World["svr_player"]["alpos"] = 5;
    }

    static JsonNode Player(GameRun game, int uid)
    {
        return game.Server.World["players"].AsArray().First(p => (int)p["uid"] == uid);
    }

    static JsonNode Wolves(GameRun game)
    {
        return game.Server.World["alliances"][0];
    }

    static void Open(GameRun game)
    {
        Tap(game, "main_alliance_btn");
        game.WaitWindow("Alliance");
        game.Do("wait 1s");
    }

    static bool Shown(string path)
    {
        return Commands.Find(path) != null;
    }

    // A tap on what is shown once it shows.
    static void Tap(GameRun game, string path)
    {
        Assert.True(Engine.RunUntil(() => Shown(path), 10f), path + " was not shown:\n" + GameRun.Screen() + game.Output);
        game.Do("tap " + path);
    }

    // The items a list shows.
    static int Items(string list)
    {
        return Commands.Find(list).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.EndsWith("_item"));
    }

    // A name with signs is refused on the device; a good one founds the alliance, led by the player, whose city's
    // tip on the map, opened before, names it.
    [Fact]
    public void CreateAnAllianceAfterABadName()
    {
        using (var game = new GameRun(Out))
        {
            WorldTests.OpenWorldMap(game, new System.Collections.Hashtable { { "cur_coord", new Coord(300, 300) } });
            game.WaitText("Commander Lv.5");
            Open(game);
            game.WaitWindow("AllianceAdvantage");
            Tap(game, "join_alliance_ok_button");
            Tap(game, "alliance_create_button");
            game.WaitWindow("AllianceCreate");
            game.Do("type create_alliance_name_input No way!");
            Tap(game, "AllianceCreate_uiwindow/alliance_create_button");
            game.WaitText("Use at least 3 letters, digits, spaces or _.");
            Assert.DoesNotContain("al_create", game.Server.Commands);
            Tap(game, "commit_btn");
            game.Do("type create_alliance_name_input Wolf Pack");
            game.Do("type create_alliance_desc_input We ride at dawn.");
            Tap(game, "AllianceCreate_uiwindow/alliance_create_button");
            Assert.True(Engine.RunUntil(() => GameRun.Text("Alliance", "alliance_info_5_position_desc") == "Leader", 10f));
            Assert.Equal("Wolf Pack", GameRun.Text("Alliance", "alliance_info_1_name_desc"));
            JsonNode pack = game.Server.World["alliances"].AsArray().Last();
            Assert.Equal("We ride at dawn.", (string)pack["desc"]);
            Assert.Equal((int)pack["aid"], (int)game.Server.World["svr_player"]["aid"]);
            game.WaitText("Alliance: Wolf Pack");
        }
    }

    // The first-join advantage, recommendations, a search (a too short one refused), an application to an
    // alliance that checks who joins, then joining an open one from its info, which gives the advantage's gems; left, it
    // offers the advantage of a later join.
    [Fact]
    public void FindApplyAndJoin()
    {
        using (var game = new GameRun(server =>
        {
            Out(server);
            server.World["svr_login"]["first_al_time"] = 0;
            server.Config["op_game_data"]["basic"][5] = 50;
        }))
        {
            Open(game);
            game.WaitText("Join an alliance for the first time and get 50 gems.");
            Tap(game, "join_alliance_ok_button");
            game.WaitText("Silver Haw..");
            Tap(game, "alliance_more_button");
            game.Do("type alliance_search_input ab");
            Tap(game, "alliance_search_search_button");
            game.WaitText("Use at least 3 letters, digits, spaces or _.");
            Tap(game, "commit_btn");
            game.Do("type alliance_search_input Stone");
            Tap(game, "alliance_search_search_button");
            Assert.True(Engine.RunUntil(() => !Shown("8_d_alliance_search_item") && Shown("9_d_alliance_search_item"), 10f));
            Tap(game, "9_d_alliance_search_item");
            game.WaitWindow("AllianceInfo");
            game.WaitText("We check who joins.");
            Tap(game, "alliance_join_button");
            game.WaitClosed("Alliance");
            Assert.Equal(9, (int)game.Server.World["svr_player"]["req_al"]);
            Assert.Equal(0, (int)game.Server.World["svr_player"]["aid"]);

            Open(game);
            Tap(game, "join_alliance_ok_button");
            Tap(game, "alliance_more_button");
            Assert.True(Engine.RunUntil(() => Commands.Find("7_d_alliance_search_item/item_members") != null, 10f));
            Assert.Equal("3", Commands.Find("7_d_alliance_search_item/item_members").GetComponent<UILabel>().text);
            Tap(game, "9_d_alliance_search_item");
            game.WaitWindow("AllianceInfo");
            Assert.True(Engine.RunUntil(() => Shown("applied_button") && !Shown("alliance_join_button"), 10f));
            Tap(game, "AllianceInfo_uiwindow/items_close_button");
            Tap(game, "8_d_alliance_search_item");
            game.WaitText("Open to all.");
            Tap(game, "alliance_join_button");
            game.WaitClosed("Alliance");
            Assert.Equal(8, (int)game.Server.World["svr_player"]["aid"]);
            Assert.Equal(550, (int)game.Server.World["svr_login"]["gem"]);

            Open(game);
            Tap(game, "alliance_function_management_button");
            Tap(game, "alliance_leave_button");
            Tap(game, "confirm_btn");
            game.WaitClosed("Alliance");
            Open(game);
            game.WaitText("Allies help you build, share gifts and guard your city.");
            Assert.True(Shown("not_first_join/join_alliance_ok_button"));
        }
    }

    // The members by post and by force, a page of them, a search (one with signs refused); the player's own info,
    // with no mail button, and a member's, with one, promoted, then removed.
    [Fact]
    public void MembersSortSearchPromoteAndRemove()
    {
        using (var game = new GameRun(server =>
        {
            Chancellor(server);
            for (int i = 1; i <= 8; i++)
            {
                JsonNode recruit = server.World["players"][3].DeepClone();
                recruit["uid"] = 1100 + i;
                recruit["uname"] = "Recruit" + i;
                server.World["players"].AsArray().Add(recruit);
            }
        }))
        {
            Open(game);
            Tap(game, "alliance_function_member_button");
            Assert.True(Engine.RunUntil(() => Shown("0_d_1002_d_alliance_member_item") && Shown("2_d_1004_d_alliance_member_item"), 10f));
            Tap(game, "alliance_member_next_page_button");
            Assert.True(Engine.RunUntil(() => Items("alliance_member_item_list") == 2 && !Shown("0_d_1002_d_alliance_member_item"), 10f));
            Tap(game, "alliance_member_force_button");
            Assert.True(Engine.RunUntil(() => Shown("1_d_1004_d_alliance_member_item") && Shown("2_d_1001_d_alliance_member_item"), 10f));
            // the player's own info offers no mail; another member's, in the reused window, does
            Tap(game, "2_d_1001_d_alliance_member_item");
            game.WaitWindow("AllianceMemberInfo");
            Assert.True(Engine.RunUntil(() => GameRun.Text("AllianceMemberInfo", "player_name") == "Commander", 10f));
            Assert.False(Shown("alliance_mail_button"));
            Tap(game, "AllianceMemberInfo_uiwindow/items_close_button");
            game.WaitClosed("AllianceMemberInfo");

            game.Do("type member_search_input E!");
            Tap(game, "alliance_member_search_button");
            game.WaitText("Use at least 3 letters, digits, spaces or _.");
            Tap(game, "commit_btn");
            game.Do("type member_search_input Edr");
            Tap(game, "alliance_member_search_button");
            Assert.True(Engine.RunUntil(() => Shown("0_d_1005_d_alliance_member_item") && !Shown("1_d_1002_d_alliance_member_item"), 10f));

            Tap(game, "0_d_1005_d_alliance_member_item");
            game.WaitWindow("AllianceMemberInfo");
            Assert.True(Engine.RunUntil(() => GameRun.Text("AllianceMemberInfo", "5_position_desc") == "Recruit", 10f));
            Assert.Equal("Edric", GameRun.Text("AllianceMemberInfo", "player_name"));
            Assert.True(Shown("alliance_mail_button"), GameRun.Screen());
            Tap(game, "alliance_promote_button");
            Assert.True(Engine.RunUntil(() => GameRun.Text("AllianceMemberInfo", "5_position_desc") == "Member", 10f));
            Assert.Equal(2, (int)Player(game, 1005)["alpos"]);
            Tap(game, "alliance_remove_button");
            game.WaitClosed("AllianceMemberInfo");
            Assert.Equal(0, (int)Player(game, 1005)["aid"]);
        }
    }

    // The applications: accepting with none chosen sends nothing; one chosen is rejected, the rest, all
    // chosen, accepted; the setting whether the alliance checks who joins.
    [Fact]
    public void ApplicationsAndTheJoinSetting()
    {
        using (var game = new GameRun(server =>
        {
            Chancellor(server);
            JsonNode hale = server.World["players"][1].DeepClone();
            hale["uid"] = 1008;
            hale["uname"] = "Hale";
            server.World["players"].AsArray().Add(hale);
            server.World["alliances"][0]["requests"].AsArray().Add(1008);
        }))
        {
            Open(game);
            Tap(game, "alliance_function_management_button");
            game.WaitText("2");
            Tap(game, "alliance_apply_list_button");
            game.WaitText("Hale");
            Tap(game, "alliance_apply_accept_button");
            game.Do("wait 1s");
            Assert.DoesNotContain("al_allow_join", game.Server.Commands);

            Tap(game, "1_d_1008_d_alliance_apply_item");
            Tap(game, "alliance_apply_reject_button");
            Assert.True(Engine.RunUntil(() => !Shown("1_d_1008_d_alliance_apply_item"), 10f));
            Tap(game, "alliance_apply_select_all_button");
            Assert.True(Engine.RunUntil(() => Shown("alliance_apply_all_selected"), 10f));
            Tap(game, "alliance_apply_accept_button");
            Assert.True(Engine.RunUntil(() => !Shown("0_d_1003_d_alliance_apply_item"), 10f));
            Assert.Equal(7, (int)Player(game, 1003)["aid"]);
            Assert.Equal(0, (int)Player(game, 1008)["aid"]);
            Assert.Empty(Wolves(game)["requests"].AsArray());

            Tap(game, "alliance_management_back_button");
            game.WaitText("Checked");
            Tap(game, "alliance_setting_verify_button");
            game.WaitText("Open");
            Assert.Equal(1, (int)Wolves(game)["policy"]);
        }
    }

    // The player asks help for an upgrade from the main screen (their row shows their name); helps one ally, then
    // all; then nothing is left to help, the help-all button is grey and the main screen's help count is gone.
    [Fact]
    public void AskHelpHelpOneAndHelpAll()
    {
        using (var game = new GameRun(server =>
        {
            JsonNode dagny = server.World["svr_al_action_list"][0].DeepClone();
            dagny["basic"][0] = 9002;
            dagny["basic"][1] = 1004;
            dagny["name_info"][0] = "Dagny";
            server.World["svr_al_action_list"].AsArray().Add(dagny);
            server.World["alliances"][0]["help"].AsArray().Add(9002);
        }))
        {
            Tap(game, "3_d_place");
            game.WaitText("Room for 400");
            game.Do("tap bdc_upgrade_button");
            game.WaitClosed("CommonBuilding");
            Tap(game, "main_build_progress_btn");
            Tap(game, "1001_d_progress_list_item/help_type");
            Assert.True(Engine.RunUntil(() => Wolves(game)["help"].AsArray().Any(h => (int)h == 1001), 10f));

            Tap(game, "main_help_btn");
            game.WaitWindow("Alliance");
            game.WaitText("Dagny");
            Assert.Equal("Commander", Commands.Find("1001_d_alliance_help_item/item_title").GetComponent<UILabel>().text);
            Assert.False(Shown("1001_d_alliance_help_item/alliance_action_help_btn"));
            // Brenna's seeded upgrade (20 minutes, half of them gone) shows its progress in seconds
            string[] progress = Commands.Find("9001_d_alliance_help_item/process_text").GetComponent<UILabel>().text.Split('/');
            Assert.Equal("1200", progress[1]);
            Assert.InRange(long.Parse(progress[0]), 600, 700);
            long before = (long)game.Server.World["svr_al_action_list"][0]["basic"][9];
            Tap(game, "9001_d_alliance_help_item/alliance_action_help_btn");
            Assert.True(Engine.RunUntil(() => !Shown("9001_d_alliance_help_item"), 10f));
            Assert.Equal(before - 60, (long)game.Server.World["svr_al_action_list"][0]["basic"][9]);
            Tap(game, "alliance_action_help_all_btn");
            Assert.True(Engine.RunUntil(() => !Shown("9002_d_alliance_help_item") && Shown("alliance_gray_help_all_btn"), 10f));
            Assert.True(Engine.RunUntil(() => !Shown("main_help"), 10f));
            Assert.Equal(new long[] { 9001, 9002 }, game.Server.World["helped"].AsArray().Select(h => (long)h));
        }
    }

    // An expired gift (listed first) has no open button and is cleared; the other, on its row, opens (its gems
    // come in, what it held is shown, its points go to the gift level, it may be cleared), then all that are left
    // are cleared.
    [Fact]
    public void GiftsOpenClearAndClearAll()
    {
        using (var game = new GameRun(server => server.World["alliances"][0]["gifts"] = new JsonArray(
            server.World["alliances"][0]["gifts"][1].DeepClone(), server.World["alliances"][0]["gifts"][0].DeepClone())))
        {
            Open(game);
            Tap(game, "alliance_gift_button");
            game.WaitText("Expired");
            Assert.False(Shown("2_d_alliance_gift_item/alliance_gift_collect_btn"));
            Tap(game, "2_d_alliance_gift_item/alliance_gift_clear_btn");
            Assert.True(Engine.RunUntil(() => !Shown("2_d_alliance_gift_item"), 10f));
            Assert.DoesNotContain("Expired", GameRun.Screen());
            Tap(game, "1_d_alliance_gift_item/alliance_gift_collect_btn");
            game.WaitText("Opened");
            game.WaitText("Gems * 20");
            game.WaitText("Gift level 1: 50/200");
            Assert.Equal(520, (int)game.Server.World["svr_login"]["gem"]);
            Assert.True(Shown("1_d_alliance_gift_item/alliance_gift_clear_btn"));
            Tap(game, "alliance_gift_clear_all_btn");
            game.WaitText("No gifts.");
            Assert.True(Shown("gray_alliance_gift_clear_all_btn"));
            Assert.Empty(Wolves(game)["gifts"].AsArray());
        }
    }

    // The wall: an empty message is not sent, one is added, another deleted; the notice changed; the description
    // kept by a cancelled edit, then changed; then the player leaves the alliance.
    [Fact]
    public void WallNoticeDescriptionAndLeave()
    {
        using (var game = new GameRun(Chancellor))
        {
            Open(game);
            Tap(game, "alliance_function_notice_button");
            game.WaitText("Welcome, wolves.");
            Tap(game, "alliance_wall_msg_send_button");
            game.Do("wait 1s");
            Assert.DoesNotContain("al_wall_msg_add", game.Server.Commands);
            game.Do("type Input Hold the pass.");
            Tap(game, "alliance_wall_msg_send_button");
            game.WaitText("Hold the pass.");
            Tap(game, "1_d_alliance_wall_msg_item/alliance_wall_msg_delete_btn");
            Assert.True(Engine.RunUntil(() => !GameRun.Screen().Contains("Welcome, wolves."), 10f));
            Assert.Single(Wolves(game)["wall"].AsArray());
            game.Do("type alliance_main_wall_msg_edit_button Gather at dawn.");
            Assert.True(Engine.RunUntil(() => (string)Wolves(game)["notice"] == "Gather at dawn.", 10f));

            Tap(game, "alliance_function_back_button");
            Tap(game, "alliance_info_6_description_desc");
            game.WaitWindow("AllianceDescription");
            game.WaitText("We hold the north.");
            Assert.Contains("desc_edit_button \"Edit\"", GameRun.Screen());
            // a cancelled edit leaves the description; Cancel shows with the edit area only
            Assert.False(Shown("desc_cancel_button"));
            Tap(game, "desc_edit_button");
            Tap(game, "desc_cancel_button");
            game.Do("wait 1s");
            Assert.DoesNotContain("al_desc_change", game.Server.Commands);
            game.WaitText("We hold the north.");
            Tap(game, "desc_edit_button");
            game.Do("type desc_edit_button North and south.");
            Assert.True(Engine.RunUntil(() => (string)Wolves(game)["desc"] == "North and south.", 10f));
            Assert.True(Engine.RunUntil(() => GameRun.Text("AllianceDescription", "alliance_desc") == "North and south.", 10f), GameRun.Screen());
            Tap(game, "AllianceDescription_uiwindow/items_close_button");
            game.WaitClosed("AllianceDescription");

            Tap(game, "alliance_function_management_button");
            Tap(game, "alliance_leave_button");
            game.WaitText("Leave the alliance?");
            Assert.True(Shown("main_help") && Shown("request_num_root"));
            Tap(game, "confirm_btn");
            game.WaitClosed("Alliance");
            Assert.Equal(0, (int)game.Server.World["svr_player"]["aid"]);
            // the main screen's alliance badges go with the answer, not at the next login
            Assert.True(Engine.RunUntil(() => !Shown("main_help") && !Shown("request_num_root") && Shown("join_alliance_notice"), 5f), GameRun.Screen());
        }
    }

    // The alliance's reports, all, outgoing and incoming, by pages; a page past the last goes to the last, its rows
    // lost where the first page's were won; a report opens, and a mail about it goes to the member who marched.
    [Fact]
    public void ReportsByKindAndPage()
    {
        using (var game = new GameRun(server =>
        {
            JsonArray reports = server.World["alliances"][0]["reports"].AsArray();
            for (int i = 0; i < 10; i++)
            {
                JsonNode more = reports[0].DeepClone();
                more["base"][0] = 20 + i;
                more["base"][1] = 1700005000 + i;
                more["content"] = server.World["reports"][1]["content"].DeepClone();
                reports.Add(more);
            }
        }))
        {
            Open(game);
            Tap(game, "alliance_function_report_button");
            Assert.True(Engine.RunUntil(() => Shown("29_d_alliacne_report_item") && !Shown("11_d_alliacne_report_item"), 10f));
            game.Do("type page_input 9");
            Tap(game, "alliance_report_go_page_button");
            Assert.True(Engine.RunUntil(() => Shown("11_d_alliacne_report_item") && Shown("12_d_alliacne_report_item"), 10f));
            Assert.True(Shown("11_d_alliacne_report_item/item_result_lose") && Shown("12_d_alliacne_report_item/item_result_lose"), GameRun.Screen());
            Tap(game, "alliance_report_incomming_button");
            Assert.True(Engine.RunUntil(() => Shown("12_d_alliacne_report_item") && !Shown("11_d_alliacne_report_item"), 10f));
            game.WaitText("Dagny's ho..");
            Tap(game, "alliance_report_outgoing_button");
            Assert.True(Engine.RunUntil(() => Shown("20_d_alliacne_report_item") && !Shown("12_d_alliacne_report_item"), 10f));
            game.WaitText("Brenna");
            Tap(game, "20_d_alliacne_report_item");
            game.WaitWindow("ReportMail");
            game.WaitText("X:299 Y:301");
            // the report is not in the player's own list: no Next or Previous leads into that list, and a mail about it
            // goes to the member who sent the march
            Assert.Null(Commands.Find("report_detail_next_button"));
            Assert.Null(Commands.Find("report_detail_previous_button"));
            Tap(game, "report_detail_mail_button");
            game.WaitWindow("SendMail");
            Assert.True(Engine.RunUntil(() => GameRun.Text("SendMail", "mail_reciever_insert") == "Brenna", 10f), GameRun.Screen() + game.Output);
        }
    }
}
