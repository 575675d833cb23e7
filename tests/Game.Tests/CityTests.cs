using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The city: the city scene, building on an empty place, a building's detail and the speed-up window.
public class CityTests
{
    static JsonNode City(GameRun game) { return game.Server.World["svr_city_list"][0]; }
    static JsonArray Actions(GameRun game) { return game.Server.World["svr_action_list"].AsArray(); }

    static void Tap(GameRun game, string node)
    {
        Assert.True(Engine.RunUntil(() => Commands.Find(node) != null, 10f), node + " is not on the screen:\n" + GameRun.Screen() + game.Output);
        game.Do("tap " + node);
    }

    // Opens the window of a place and waits until it shows what it opened for.
    static void Open(GameRun game, int place, string window)
    {
        game.WaitClosed("Mask");
        game.WaitClosed(window);
        Tap(game, place + "_d_place");
        Shown(game, window);
    }

    static void Shown(GameRun game, string window)
    {
        game.WaitWindow(window);
        game.Do("wait 10");
    }

    // The buildings stand on their places; a tap on a place opens its window, whose help button shows the building's
    // help; a locked place opens nothing; the second scene's places open the user panels.
    [Fact]
    public void TheBuildingsStandOnTheirPlacesAndATapOpensTheirWindow()
    {
        using (var game = new GameRun(server => server.Config["op_game_data"]["space_open"]["19"] = new JsonArray(0, 10)))
        {
            Assert.NotNull(Commands.Find("3_d_place/building_root/3-1"));
            Assert.NotNull(Commands.Find("6_d_place/building_root/19-2"));
            Assert.NotNull(Commands.Find("9_d_place/building_root/Empty-0"));
            Assert.NotNull(Commands.Find("19_d_place/building_root/Lock-1"));

            Open(game, 3, "CommonBuilding");
            game.WaitText("House Lv.2");
            Tap(game, "bdc_help_button");
            game.WaitText("Houses your people. More people work and pay more taxes.");
            Tap(game, "HelpInfo_uiwindow/close_btn");
            game.WaitClosed("HelpInfo");
            game.Do("tap create_building_close_button");
            game.WaitClosed("CommonBuilding");

            Open(game, 13, "WatchTower");
            Tap(game, "bdc_help_button");
            game.WaitText("Warns you of incoming attacks. A higher level tells you more about them.");
            Tap(game, "HelpInfo_uiwindow/close_btn");
            game.WaitClosed("HelpInfo");
            game.Do("tap close_btn");
            game.WaitClosed("WatchTower");

            Open(game, 8, "ResourceBuilding");
            game.WaitText("Quarry Lv.2");
            game.Do("tap create_building_close_button");
            game.WaitClosed("ResourceBuilding");

            Open(game, 9, "CreateBuilding");
            game.WaitText("Warehouse");
            game.Do("tap create_building_close_button");
            game.WaitClosed("CreateBuilding");

            game.Do("tap 19_d_place");
            game.Do("wait 1s");
            Assert.Null(GameRun.Window("CreateBuilding"));
            Assert.Null(GameRun.Window("CommonBuilding"));

            // the second scene, which nothing in the game opens: its places open the user panels
            MsgManager.Broadcast(MsgHelper.Action("Scene1", "action_open"), new System.Collections.Hashtable());
            game.WaitWindow("Scene1");
            game.Do("tap Scene1_scene/place_root/0_d_place");
            game.WaitWindow("User");
            game.Do("tap Scene1_scene/place_root/1_d_place");
            game.WaitWindow("User2");
        }
    }

    // The rally field wants more silver than the city has: gems buy what is missing and raise it at once;
    // a warehouse goes up on the empty place 9.
    [Fact]
    public void AWarehouseGoesUpOnAnEmptyPlace()
    {
        using (var game = new GameRun())
        {
            Open(game, 15, "CreateBuilding");
            Tap(game, "9_d_create_building_item");
            game.WaitText("Not enough resources.");
            Assert.Contains("\"8000\"", GameRun.Screen());
            Assert.Null(Commands.Find("bdc_upgrade_button"));
            Tap(game, "bdc_instant_button");
            Assert.True(Engine.RunUntil(() => City(game)["building"]["15"]?.ToJsonString() == "[9,1]", 10f));
            Assert.True((int)game.Server.World["svr_login"]["gem"] < 500);

            Open(game, 9, "CreateBuilding");
            Tap(game, "8_d_create_building_item");
            game.WaitText("Keeps resources safe.");
            game.Do("tap bdc_upgrade_button");
            game.WaitClosed("CreateBuilding");
            Assert.True(Engine.RunUntil(() => Commands.Find("9_d_place/building_root/building-1") != null, 10f));
            Assert.Equal("[9,8,1]", Actions(game).Single()["param"].ToJsonString());
            Assert.Equal(4500, (long)City(game)["resource"][0]);
            Assert.True(Engine.RunUntil(() => GameRun.Screen().Contains("\"Warehouse to level 1: 00:0"), 10f), GameRun.Screen());
        }
    }

    // While the rally field goes up, the barracks, one of a limit of two, can still be built (at once, the builder
    // being busy) on the empty place 9.
    [Fact]
    public void ABuildingGoingUpDoesNotCountAsBarracks()
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        using (var game = new GameRun(server => server.World["svr_action_list"].AsArray().Add(JsonNode.Parse(
            "{\"basic\": [1300, 1001, 0, 0, 300300, 15, 0, " + now + ", 3600, " + (now + 3600) + ", 0, 0, 0, 0, 0, 0, 0], \"param\": [15, 9, 1]}"))))
        {
            Open(game, 9, "CreateBuilding");
            Tap(game, "2_d_create_building_item");
            Assert.True(Engine.RunUntil(() => Commands.Find("bdc_instant_button") != null, 10f), GameRun.Screen());
            Assert.DoesNotContain("No more barracks can be built.", GameRun.Screen());
            Assert.Equal("1", GameRun.Text("CreateBuilding", "bdc_building_num"));
        }
    }

    // A warehouse built now pays its wood as well as the gems for its time.
    [Fact]
    public void AWarehouseBuiltNowTakesItsWood()
    {
        using (var game = new GameRun())
        {
            Open(game, 9, "CreateBuilding");
            Tap(game, "8_d_create_building_item");
            game.WaitText("Keeps resources safe.");
            Tap(game, "bdc_instant_button");
            Assert.True(Engine.RunUntil(() => City(game)["building"]["9"]?.ToJsonString() == "[8,1]", 10f));
            Assert.Equal(4500, (long)City(game)["resource"][0]);
        }
    }

    // An upgrade whose time ran out while the game was away stands finished after the login.
    [Fact]
    public void AnUpgradeWhoseTimeIsOverStandsFinishedAfterTheLogin()
    {
        using (var game = new GameRun(server => server.World["svr_action_list"].AsArray().Add(JsonNode.Parse(
            "{\"basic\": [1200, 1001, 0, 0, 300300, 3, 0, 1700000000, 60, 1700000060, 0, 0, 0, 0, 0, 0, 0], \"param\": [3, 3, 3]}"))))
        {
            Open(game, 3, "CommonBuilding");
            game.WaitText("House Lv.3");
            Assert.Empty(Actions(game));
        }
    }

    // After the house at its top level, the wall's window lists what its upgrade lacks.
    [Fact]
    public void AfterABuildingAtItsTopLevelTheNextListsItsRequirements()
    {
        using (var game = new GameRun(server => server.World["svr_city_list"][0]["building"]["3"] = new JsonArray(3, 4)))
        {
            Open(game, 3, "CommonBuilding");
            game.WaitText("Top level");
            game.Do("tap create_building_close_button");
            Open(game, 6, "CommonBuilding");
            game.WaitText("Missing requirements");
            Assert.Contains("\"Mason's Plan\"", GameRun.Screen());
        }
    }

    // The house is upgraded, the upgrade cancelled, finished at once with gems and taken down;
    // the wall lacks an item.
    [Fact]
    public void TheHouseIsUpgradedCancelledFinishedWithGemsAndTakenDown()
    {
        using (var game = new GameRun())
        {
            Open(game, 6, "CommonBuilding");
            game.WaitText("Missing requirements");
            Assert.Contains("\"Mason's Plan\"", GameRun.Screen());
            Assert.NotNull(Commands.Find("bdc_buy_item_button"));
            game.Do("tap create_building_close_button");
            game.WaitClosed("CommonBuilding");

            Open(game, 3, "CommonBuilding");
            game.WaitText("Room for 400");
            game.Do("tap bdc_upgrade_button");
            game.WaitClosed("CommonBuilding");
            Assert.Equal("[3,3,3]", Actions(game).Single()["param"].ToJsonString());
            Assert.Equal(2500, (long)City(game)["resource"][1]);

            Open(game, 3, "CommonBuilding");
            game.WaitText("Cancel");
            game.Do("tap bdc_upgrade_cancel_button");
            game.WaitClosed("CommonBuilding");
            Assert.Empty(Actions(game));
            Assert.Equal(3000, (long)City(game)["resource"][1]);

            Open(game, 3, "CommonBuilding");
            game.WaitText("Upgrade now");
            game.Do("tap bdc_instant_button");
            game.WaitClosed("CommonBuilding");
            Assert.Equal(470, (int)game.Server.World["svr_login"]["gem"]);
            Assert.Equal("[3,3]", City(game)["building"]["3"].ToJsonString());

            Open(game, 3, "CommonBuilding");
            game.WaitText("House Lv.3");
            game.Do("tap bdc_destory_button");
            game.WaitClosed("CommonBuilding");
            Assert.Equal("[3,3,0]", Actions(game).Single()["param"].ToJsonString());
        }
    }

    // A mistake: the server's config has lost the castle's next level since the login: the upgrade is refused
    // and nothing is built or paid.
    [Fact]
    public void ALevelWithoutItsConfigRowIsRefused()
    {
        using (var game = new GameRun())
        {
            Open(game, 1, "Castle");
            game.WaitText("Time: 02:00:00");
            Assert.Equal("The heart of your city; its level limits your other buildings.", GameRun.Text("Castle", "bdc_building_desc"));
            Assert.Equal("3 marches of 600 troops", GameRun.Text("Castle", "bdc_up_level"));
            lock (game.Server) game.Server.Config["op_game_data"]["building"]["0"]["r"]["r0"].AsArray().RemoveAt(5);
            game.Do("tap bdc_upgrade_button");
            game.WaitText("That building has no such level.");
            Assert.Empty(Actions(game));
            Assert.Equal(5000, (long)City(game)["resource"][0]);
        }
    }

    // A new warehouse is finished for free, the house's upgrade takes an item and is finished with gems;
    // the next upgrade costs more gems than are left and is not sent.
    [Fact]
    public void SpeedUpForFreeWithItemsAndWithGems()
    {
        using (var game = new GameRun(server => server.World["svr_login"]["gem"] = 40))
        {
            Open(game, 9, "CreateBuilding");
            Tap(game, "8_d_create_building_item");
            game.Do("tap bdc_upgrade_button");
            Open(game, 9, "CommonBuilding");
            game.Do("tap bdc_speed_up_button");
            Shown(game, "SpeedUp");
            Tap(game, "free_button_root");
            game.WaitClosed("SpeedUp");
            game.WaitClosed("CommonBuilding");
            Assert.Equal("[8,1]", City(game)["building"]["9"].ToJsonString());
            Assert.Empty(Actions(game));

            Open(game, 3, "CommonBuilding");
            game.Do("tap bdc_upgrade_button");
            Open(game, 3, "CommonBuilding");
            game.Do("tap bdc_speed_up_button");
            Shown(game, "SpeedUp");
            Assert.Equal("30", GameRun.Text("SpeedUp", "instant_gems_label"));
            Tap(game, "instant_btn");
            game.WaitClosed("SpeedUp");
            Assert.Equal(10, (int)game.Server.World["svr_login"]["gem"]);
            Assert.Equal("[3,3]", City(game)["building"]["3"].ToJsonString());

            Open(game, 3, "CommonBuilding");
            game.Do("tap bdc_upgrade_button");
            Open(game, 3, "CommonBuilding");
            game.Do("tap bdc_speed_up_button");
            Shown(game, "SpeedUp");
            game.WaitText("Speed-up 5m");
            Tap(game, "use_item_btn");
            Assert.True(Engine.RunUntil(() => (int?)game.Server.World["svr_bag"]["item_list"]["401"] is null or 0, 10f));
            Assert.True(Engine.RunUntil(() => Commands.Find("0_d_401_d_20_d_march_speed_up_item/buy_and_use_root") != null, 10f), GameRun.Screen());
            game.Do("wait 1s");
            game.Do("tap instant_btn");
            game.Do("wait 1s");
            Assert.Single(game.Server.Commands, c => c == "gem_speed_up");
            Assert.Single(Actions(game));
        }
    }
}
