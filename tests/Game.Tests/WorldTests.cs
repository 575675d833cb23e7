using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The world map, marches, ranks and the player, as a person uses them from the main screen.
public class WorldTests
{
    static void Tap(GameRun game, string node)
    {
        Assert.True(Engine.RunUntil(() => Commands.Find(node) != null, 10f), node + " is not on the screen:\n" + GameRun.Screen() + game.Output);
        game.Do("tap " + node);
    }

    // The label's text at that path while it is on the screen, else null.
    static string Label(string path)
    {
        GameObject label = Commands.Find(path);
        return label == null ? null : label.GetComponent<UILabel>().text;
    }

    // The player ranks show each rank's first, a rank's page and the player's own place; a search finds a lord,
    // a name too short is refused on the device and one nobody has by the server; then an alliance rank shows its rows.
    [Fact]
    public void RanksShowTheFirstsAPageAndASearch()
    {
        using (var game = new GameRun())
        {
            game.Do("tap main_rank_btn");
            game.WaitWindow("Rank");
            game.WaitText("Might");
            Tap(game, "0_d_rank_item");
            game.WaitText("The mightiest lords.");
            Assert.Equal("5", GameRun.Text("Rank", "my_rank_no"));
            Assert.NotNull(Commands.Find("1002_d_player"));

            game.Do("type search_input_bar Gw");
            game.Do("tap search_btn");
            game.WaitText("Use at least 3 letters, digits, spaces or _.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");

            game.Do("type search_input_bar Gwen");
            game.Do("tap search_btn");
            Assert.True(Engine.RunUntil(() => Commands.Find("1007_d_player") != null && Commands.Find("1002_d_player") == null, 10f), GameRun.Screen());

            game.Do("type search_input_bar Nobody");
            game.Do("tap search_btn");
            game.WaitText("No one goes by that name.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");
            game.WaitClosed("Rank");

            game.Do("tap main_rank_btn");
            game.WaitWindow("Rank");
            Tap(game, "alliance_tab_btn");
            Tap(game, "4_d_rank_item");
            Assert.True(Engine.RunUntil(() => Commands.Find("7_d_alliance/alliance_rank/item_name") != null, 10f), GameRun.Screen());
        }
    }

    // The player info shows the player, their bases and the servers; the player's name is changed with the rename
    // scroll, the city's with the city rename item; a name with a mark in it and one too short are refused before they
    // are sent; the tip of the city, whose block the map had, shows the new names at once; the player's own server is gone
    // back to with a new login; once the player leaves the alliance, the city's tip shows none.
    [Fact]
    public void ThePlayerAndTheCityAreRenamed()
    {
        using (var game = new GameRun())
        {
            // the map has the city's block already: the city's rename has it asked again
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(300, 300) } });
            game.WaitText("Commander Lv.5");
            game.Do("tap main_info_btn");
            game.WaitWindow("PlayerInfo");
            game.WaitText("Commander");
            Assert.Equal("Lv.5", GameRun.Text("PlayerInfo", "player_level_label"));
            Assert.Equal("Might: 3400", GameRun.Text("PlayerInfo", "player_might_label"));
            game.Do("type player_name_input No way!");
            game.Do("tap change_player_name");
            game.WaitText("A name may hold letters, digits, spaces and _ only.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");
            Assert.DoesNotContain("player_name_change", game.Server.Commands);

            game.Do("type player_name_input Ser Hugo");
            game.Do("tap change_player_name");
            Assert.True(Engine.RunUntil(() => (string)game.Server.World["svr_player"]["name"] == "Ser Hugo", 10f), game.Output.ToString());
            Assert.Null(game.Server.World["svr_bag"]["item_list"]["118"]);
            game.WaitText("1-Ser Hugo");
            game.WaitText("Ser Hugo Lv.5");
            Assert.True(Engine.RunUntil(() => GameRun.Text("PlayerInfo", "player_name_label") == "Ser Hugo", 5f));

            Tap(game, "base_button");
            game.WaitText("Stonehold");
            Tap(game, "0_d_base_item/change_name_btn");
            game.WaitWindow("PopChangeName");
            game.WaitText("You own: 1");
            game.Do("type user_name_input ab");
            game.Do("tap use_btn");
            game.WaitText("Use at least 3 letters, digits, spaces or _.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");
            game.WaitClosed("PopChangeName");
            Assert.DoesNotContain("base_name_change", game.Server.Commands);

            Tap(game, "change_name_btn");
            game.WaitWindow("PopChangeName");
            game.Do("wait 10");
            game.Do("type user_name_input North Keep");
            game.Do("tap use_btn");
            Assert.True(Engine.RunUntil(() => (string)game.Server.World["svr_city_list"][0]["basic"][2] == "North Keep", 10f), GameRun.Screen() + game.Output);
            game.WaitClosed("PopChangeName");
            game.WaitText("North Keep");
            // the item is used up: the reused window offers to buy one instead
            Tap(game, "change_name_btn");
            game.WaitWindow("PopChangeName");
            Assert.True(Engine.RunUntil(() => Commands.Find("buy_use_btn") != null && Commands.Find("use_btn") == null, 10f), GameRun.Screen());
            game.Do("tap PopChangeName_uiwindow/close_btn");
            game.WaitClosed("PopChangeName");

            game.Do("tap PlayerInfo_uiwindow/close_btn");
            game.WaitClosed("PlayerInfo");
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(300, 300) } });
            game.WaitText("Ser Hugo Lv.5");
            game.Do("tap main_info_btn");
            game.WaitText("Ser Hugo");
            Tap(game, "world_button");
            Tap(game, "1_d_server_item/return_btn");
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Count(c => c == "login_get") == 2, 20f));

            // the map's tile of the city carries both new names
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(300, 300) } });
            game.WaitText("Ser Hugo Lv.5");
            Assert.Equal("North Keep", (string)game.Server.World["map"]["list"][0]["basic"][18]);

            // the player leaves the alliance: the city's tile has none
            Tap(game, "main_alliance_btn");
            game.WaitWindow("Alliance");
            Tap(game, "alliance_function_management_button");
            Tap(game, "alliance_leave_button");
            Tap(game, "confirm_btn");
            game.WaitClosed("Alliance");
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(300, 300) } });
            game.WaitText("Alliance: None");
        }
    }

    // The name window (opened by its message; nothing in the game opens it) refuses a short name and sends a good one.
    [Fact]
    public void TheNameWindowRefusesAShortNameAndSendsAGoodOne()
    {
        using (var game = new GameRun())
        {
            MsgManager.Broadcast(MsgHelper.Action("AssignName", "action_open"), new Hashtable());
            game.WaitWindow("AssignName");
            game.Do("type user_name_input ab");
            game.Do("tap ok_btn");
            game.WaitText("Use at least 3 letters, digits, spaces or _.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");
            Assert.DoesNotContain("player_name_change", game.Server.Commands);

            game.Do("type user_name_input Ser Hugo");
            game.Do("tap ok_btn");
            Assert.True(Engine.RunUntil(() => (string)game.Server.World["svr_player"]["name"] == "Ser Hugo", 10f), game.Output.ToString());
            game.Do("tap AssignName_uiwindow/close_btn");
            game.WaitClosed("AssignName");
        }
    }

    // The bases list shows the city with its place and goes back to it; the random move item takes the city to a
    // free place nearby, which the main screen shows at once; the exact move item opens the move window: onto a tile where
    // a camp stands is refused, onto a free one the city goes, spending the exact move item.
    [Fact]
    public void TheBasesListAndTheCityMoves()
    {
        using (var game = new GameRun())
        {
            game.Do("tap main_base_btn");
            game.WaitWindow("MyBases");
            game.WaitText("Stonehold");
            game.WaitText("X:300 Y:300");
            game.Do("tap 0_d_Base");
            game.WaitClosed("MyBases");

            Tap(game, "main_items_btn");
            game.WaitWindow("Shop");
            Tap(game, "my_item_tab");
            Tap(game, "120_d_normal_item/use_btn");
            Assert.True(Engine.RunUntil(() => (int)game.Server.World["svr_city_list"][0]["basic"][1] != 300300, 10f));
            int moved = (int)game.Server.World["svr_city_list"][0]["basic"][1];
            Assert.True(Math.Abs(moved / 1000 - 300) <= 10 && Math.Abs(moved % 1000 - 300) <= 10);
            Assert.True(Engine.RunUntil(() => Label("base_desc") == "(" + moved / 1000 + "," + moved % 1000 + ")", 5f), Label("base_desc"));
            Tap(game, "121_d_normal_item/use_btn");
            game.WaitWindow("DesignMove");
            game.WaitText("(" + moved / 1000 + "," + moved % 1000 + ")");
            game.Do("type x_input 301");
            game.Do("type y_input 302");
            game.Do("tap confirm_btn");
            game.WaitText("Something stands there already.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");
            Assert.Equal(moved, (int)game.Server.World["svr_city_list"][0]["basic"][1]);

            game.Do("type x_input 320");
            game.Do("type y_input 320");
            game.Do("tap confirm_btn");
            game.WaitClosed("DesignMove");
            Assert.Equal(320320, (int)game.Server.World["svr_city_list"][0]["basic"][1]);
            Assert.Equal(500, (int)game.Server.World["svr_login"]["gem"]);
            Assert.Null(game.Server.World["svr_bag"]["item_list"]["121"]);
        }
    }

    // What the cloud between the scenes does after main_map_btn (MdUtil.SwitchToWorldMap): the city closes, the map opens.
    internal static void OpenWorldMap(GameRun game, Hashtable param)
    {
        // sent in a frame's Update, as a button's message is, so the map's answer comes in a later frame
        Engine.Frame(() =>
        {
            if (GameRun.Window("MainScene") != null)
            {
                MsgManager.Broadcast(MsgHelper.Action("MainScene", "action_close"), new Hashtable());
            }
            MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_open"), param);
        });
        game.WaitWindow("WorldMap");
    }

    // The world map opens on the city and asks the server for the tiles around it, with no tip; moved to another
    // place (a base's coordinate), it draws the tiles there and selects the one in the middle. Each map update hides
    // and shows the marches' arrows, with no coroutine missing.
    [Fact]
    public void TheWorldMapLoadsTheTilesAroundAPlace()
    {
        var missing = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (message, stack, type) => { if (message.StartsWith("Coroutine '")) missing.Add(message); };
        using (var game = new GameRun())
        {
            Application.logMessageReceived += log;
            game.Do("tap main_map_btn");
            game.WaitWindow("WorldMap");
            game.WaitClosed("MainScene");
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Contains("map_get"), 10f), game.Output.ToString());
            Assert.True(Engine.RunUntil(() => Commands.Find("map_block_root/300300/main_root/3-102-3") != null, 10f), GameRun.Screen() + game.Output);
            Assert.NotNull(Commands.Find("map_block_root/301302"));
            game.Do("wait 1s");
            Assert.Null(GameRun.Window("MapTip"));

            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(310, 305) } });
            Assert.True(Engine.RunUntil(() => Commands.Find("map_block_root/310305") != null, 10f), GameRun.Screen());
            game.WaitWindow("MapTip");
            Application.logMessageReceived -= log;
            Assert.Empty(missing);
            Assert.True(Engine.RunUntil(() => Commands.Find("map_task_root") != null, 10f), GameRun.Screen());
        }
    }

    // The map gets the tiles of the blocks it asks for only: a city gone from its place (Corvin's keep at 350,350,
    // a place no other test shows) while the map showed another place is gone from it when the map moves there.
    [Fact]
    public void AMovedCityIsGoneWhenTheMapComesToItsPlace()
    {
        using (var game = new GameRun(server =>
        {
            JsonNode keep = server.World["map"]["list"][3].DeepClone();
            keep["basic"][0] = 350350;
            server.World["map"]["list"].AsArray().Add(keep);
        }))
        {
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(330, 330) } });
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Contains("map_get"), 10f), game.Output.ToString());
            game.Do("wait 1s");
            lock (game.Server) game.Server.World["map"]["list"].AsArray().RemoveAt(game.Server.World["map"]["list"].AsArray().Count - 1);
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(350, 350) } });
            game.WaitText("X:350 Y:350");
            game.Do("wait 1s");
            Assert.DoesNotContain("Corvin", GameRun.Screen());
        }
    }

    // The tip of a tile the map moves to: another lord's city with its owner, might and the attack and scout
    // buttons; a silver mine open for a while, then the wood field with what is left of it and its supply;
    // an empty tile whose build button wants a castle at level 9.
    [Fact]
    public void TheTipShowsWhatStandsOnATile()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        using (var game = new GameRun(server =>
        {
            JsonNode field = server.World["map"]["list"][1].DeepClone();
            field["basic"][0] = 302302;
            field["basic"][2] = 1;
            field["basic"][16] = now + 4;
            field["basic"][17] = 0;
            server.World["map"]["list"].AsArray().Add(field);
        }))
        {
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(299, 301) } });
            game.WaitWindow("MapTip");
            game.WaitText("Corvin Lv.3");
            game.WaitText("Might: 900");
            Assert.NotNull(Commands.Find("attack_btn"));
            Assert.NotNull(Commands.Find("scout_btn"));
            // another tile's tip, opened with a map answer coming during the open, shows that tile, not the last one
            Engine.Frame(() =>
            {
                MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), new Hashtable { { "position_id", 300300 } });
                MsgManager.Broadcast("data:action_svr_map_tip_update", new Hashtable());
            });
            game.WaitText("X:300 Y:300");
            game.Do("wait 10");
            Assert.Equal("X:300 Y:300", Label("normal_info/position"));

            // a silver mine open for a few seconds more: the tip counts its time down; the wood field's tip, shown before
            // the mine's time is up, keeps what is left of the field; the mine's, shown again, has run out
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(302, 302) } });
            game.WaitText("Silver mine Lv.1");
            Assert.True(Engine.RunUntil(() => Label("station_info/resource_info/limited_time/time")?.StartsWith("00:00:0") == true, 5f), GameRun.Screen());
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(301, 302) } });
            game.WaitText("Wood field Lv.1");
            game.WaitText("80%");
            Assert.True(Engine.RunUntil(() => DateTimeOffset.UtcNow.ToUnixTimeSeconds() > now + 5, 10f));
            Assert.Equal("4000", Label("station_info/resource_info/limited_product/profit_num"));
            Assert.Null(Commands.Find("station_info/resource_info/resource_run_out"));
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(302, 302) } });
            game.WaitText("Silver mine Lv.1");
            Assert.True(Engine.RunUntil(() => Commands.Find("station_info/resource_info/resource_run_out") != null, 5f), GameRun.Screen());
            Assert.Null(Commands.Find("station_info/resource_info/limited_time"));

            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(301, 302) } });
            game.WaitText("80%");
            Assert.True(Engine.RunUntil(() => Label("station_info/resource_info/limited_product/profit_num") == "4000", 5f), GameRun.Screen());
            Assert.Null(Commands.Find("station_info/resource_info/resource_run_out"));
            Assert.NotNull(Commands.Find("occupy_btn"));

            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(305, 305) } });
            game.WaitText("X:305 Y:305");
            game.WaitText("Lord level needed: 1");
            Tap(game, "build_btn");
            game.WaitText("Raise the castle of Stonehold to level 9 to build a new city.");
            Assert.Null(GameRun.Window("MarchSelect"));
        }
    }

    // An attack on its way shows marching in the marches list, then, arrived, returning; an attack, which names its
    // hero in another place of the request than other marches, is led by the hero and shows marching; its items page
    // offers the march item, bought and used, then used from the bag, whose use speeds the marches up.
    [Fact]
    public void AnAttackIsLedByItsHero()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        JsonNode going = JsonNode.Parse("{\"basic\": [9200, 1001, 0, 0, 300300, 299301, 0, " + (now - 592) + ", 600, " + (now + 8) + ", 3, 3, 0, 0, 0, 0, 0], "
            + "\"param\": [0, 0, 10, [10, 0, 0, 0], [], 102], \"name_info\": [\"Commander\", \"Iron Wolves\", \"Corvin's keep\"]}");
        using (var game = new GameRun(server =>
        {
            server.World["svr_action_list"].AsArray().Add(going);
            server.World["svr_bag"]["item_list"].AsObject().Remove("501");
        }))
        {
            // the attack on Corvin's keep from the map, to its hero page
            void AttackCorvin()
            {
                OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(299, 301) } });
                game.WaitText("Corvin Lv.3");
                game.Do("wait 1s");
                Tap(game, "attack_btn");
                game.WaitWindow("MarchSelect");
                game.WaitText("Stonehold Lv.5");
                Tap(game, "base_next_btn");
            }

            MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_open"), new Hashtable());
            game.WaitWindow("MarchArmy");
            Assert.True(Engine.RunUntil(() => Label("9200_d_march_army_item/item_status") == "Marching", 10f), GameRun.Screen());
            Assert.True(Engine.RunUntil(() => Label("9200_d_march_army_item/item_status") == "Returning", 20f), GameRun.Screen());
            game.Do("tap MarchArmy_uiwindow/close_btn");
            game.WaitClosed("MarchArmy");
            // a reassignment of the only city has no city to come from; the reused window lists the city again for the attack
            game.Do("tap main_info_btn");
            Tap(game, "base_button");
            Tap(game, "reassign_btn");
            game.WaitText("No city can march there.");
            game.Do("tap MarchSelect_uiwindow/close_btn");
            game.WaitClosed("MarchSelect");
            game.Do("tap PlayerInfo_uiwindow/close_btn");

            AttackCorvin();
            game.WaitText("Bran");
            Tap(game, "1_d_select_hero_list_item");
            game.Do("tap hero_next_btn");
            game.WaitText("Militia");
            game.Do("type march_input 10");
            game.Do("tap troop_next_btn");
            // the city can move: the levels it would lack don't show; an owned item shows no price beside its Use button
            Assert.True(Engine.RunUntil(() => Commands.Find("move_base_next_btn") != null, 10f), GameRun.Screen());
            Assert.Null(Commands.Find("require_level"));
            Tap(game, "move_base_next_btn");
            game.WaitText("War Horn");
            lock (game.Server) game.Server.World["svr_bag"]["item_list"]["501"] = 1;
            Tap(game, "501_d_select_item_list_item/buy_use_btn");
            Assert.True(Engine.RunUntil(() => Commands.Find("501_d_select_item_list_item/use_btn") != null, 10f), GameRun.Screen());
            Assert.Null(Commands.Find("gems_label"));
            Tap(game, "501_d_select_item_list_item/use_btn");
            Assert.True(Engine.RunUntil(() => game.Server.World["svr_action_list"].AsArray().Any(a => (int)a["basic"][10] == 4 && (int)a["param"][1] == 46), 10f));
            Tap(game, "item_next_btn");
            game.WaitClosed("MarchSelect");
            JsonNode march = game.Server.World["svr_action_list"].AsArray().Last();
            Assert.Equal(3, (int)march["basic"][11]);
            Assert.Equal(1, (int)march["param"][0]);

            MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_open"), new Hashtable());
            game.WaitWindow("MarchArmy");
            Assert.True(Engine.RunUntil(() => Label((long)march["basic"][0] + "_d_march_army_item/item_status") == "Marching", 10f), GameRun.Screen());
            game.Do("tap MarchArmy_uiwindow/close_btn");
            game.WaitClosed("MarchArmy");

            // while he leads the march Bran is its captain (HeroCrazy's HERO_CAPTAIN): not offered for another, nor taken
            Assert.Equal(7, (int)game.Server.World["svr_hero_list"][0][1]);
            AttackCorvin();
            game.Do("wait 1s");
            Assert.Null(Commands.Find("1_d_select_hero_list_item"));
            game.WaitText("No hero can lead the march.");
            Assert.Contains("\"err_code\":1041", game.Server.Answer("command=kick&key0=0&key1=60&key2=299301&key3=1&key6=1"));

            // sped home (it turns back, then arrives), he is free again and the reused window offers him
            game.Do("tap MarchSelect_uiwindow/close_btn");
            game.WaitClosed("MarchSelect");
            string row = (long)march["basic"][0] + "_d_progress_list_item";
            Tap(game, "main_march_progress_btn");
            Tap(game, row + "/speed_up_type");
            Tap(game, "instant_btn");
            Assert.True(Engine.RunUntil(() => Label(row + "/progress_label")?.StartsWith("Returning") == true, 10f), GameRun.Screen());
            game.WaitClosed("SpeedUp");
            Tap(game, row + "/speed_up_type");
            Tap(game, "instant_btn");
            Assert.True(Engine.RunUntil(() => Commands.Find(row) == null, 10f), GameRun.Screen());
            Assert.Equal(0, (int)game.Server.World["svr_hero_list"][0][1]);
            AttackCorvin();
            Tap(game, "1_d_select_hero_list_item");
        }
    }

    // The own city's tip lists the reinforcement an ally keeps there, closed with no coroutine missing; a scout march
    // goes to another lord's city, first without a hero (refused), then with the hero and ten knights; the marches list
    // shows it and a reinforcement that reached an ally, stationed there, whose recall brings its troops home.
    [Fact]
    public void MarchesAreSentListedAndRecalled()
    {
        JsonNode stationed = JsonNode.Parse("{\"basic\": [9100, 1001, 0, 0, 300300, 300301, 0, 1700000000, 600, 1700000600, 3, 5, 0, 0, 0, 0, 0], "
            + "\"param\": [0, 0, 50, [50, 0, 0, 0], [], 102], \"name_info\": [\"Commander\", \"Iron Wolves\", \"Wolfden\"]}");
        using (var game = new GameRun(server => server.World["svr_action_list"].AsArray().Add(stationed)))
        {
            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(300, 300) } });
            game.WaitText("Commander Lv.5");
            game.Do("wait 1s");
            Tap(game, "reinforcement_btn");
            game.WaitWindow("Reinforce");
            game.WaitText("From Brenna");
            string logged = "";
            Application.LogCallback log = (message, stack, type) => logged += message + "\n";
            Application.logMessageReceived += log;
            game.Do("tap Reinforce_uiwindow/close_btn");
            game.WaitClosed("Reinforce");
            Application.logMessageReceived -= log;
            Assert.DoesNotContain("Coroutine 'action_close_btn' couldn't be started!", logged);
            game.WaitClosed("MapTip");

            OpenWorldMap(game, new Hashtable { { "cur_coord", new Coord(299, 301) } });
            game.WaitText("Corvin Lv.3");
            Tap(game, "scout_btn");
            game.WaitWindow("MarchSelect");
            game.WaitText("Stonehold Lv.5");
            Tap(game, "base_next_btn");
            game.WaitText("Bran");
            game.Do("tap hero_next_btn");
            game.WaitText("Choose a hero to lead the march.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");
            game.Do("tap 1_d_select_hero_list_item");
            game.Do("tap hero_next_btn");
            game.WaitText("Knight");
            game.Do("type march_input 10");
            game.Do("tap troop_next_btn");
            game.WaitText("Scout");
            game.Do("tap item_next_btn");
            game.WaitClosed("MarchSelect");
            JsonNode march = game.Server.World["svr_action_list"].AsArray().Last();
            Assert.Equal("[1,150,10,[0,0,10],[],102]", march["param"].ToJsonString());
            Assert.Equal(0, (int)game.Server.World["svr_city_list"][0]["troop"][2]);
            Assert.True(Engine.RunUntil(() => Label((long)march["basic"][0] + "_d_progress_list_item/progress_label")?.StartsWith("Marching to X:299 Y:301: ") == true
                && Label("9100_d_progress_list_item/progress_label") == "Stationed", 10f), GameRun.Screen());

            MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_open"), new Hashtable());
            game.WaitWindow("MarchArmy");
            game.WaitText("Stonehold X:300 Y:300");
            game.WaitText("Target: Corvin's keep");
            game.WaitText("Stationed");
            Tap(game, "9100_d_march_army_item");
            game.WaitText("Wolfden");
            Tap(game, "recall_btn");
            Assert.True(Engine.RunUntil(() => (int)game.Server.World["svr_city_list"][0]["troop"][0] == 170, 10f), game.Output.ToString());
            game.WaitText("Scout");
            Assert.Null(Commands.Find("9100_d_march_army_item"));
            game.Do("tap MarchArmy_uiwindow/close_btn");
            game.WaitClosed("MarchArmy");
            Assert.Single(game.Server.Commands, c => c == "login_get");

        }
    }
}
