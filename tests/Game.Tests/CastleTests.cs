using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The castle, the resources and their boosts and the buffs, as a person uses them.
public class CastleTests
{
    // The castle shows its defenders, troops, a resource's production and the hero positions; assign opens the hero list,
    // and the chosen hero stands at the position.
    [Fact]
    public void CastleShowsDefendersTroopsProductionAndHeroPositions()
    {
        // The default setup is used, so the numbers below are the ones the test server starts
        // with.
        using (var game = new GameRun())
        {
            game.Do("tap 1_d_place");
            game.WaitWindow("Castle");
            game.WaitText("Castle Lv.5");
            game.Do("tap overview_btn");
            game.WaitText("Defenders:");
            Assert.Equal("170", GameRun.Text("Castle", "defend_troop_value"));
            game.Do("tap troop_btn");
            game.WaitText("Militia");
            game.Do("tap production_btn");
            game.WaitText("300/h");
            game.Do("tap 0_d_castle_production_detail");
            game.WaitText("Wood");
            Assert.Equal("300/h", GameRun.Text("Castle", "production_detail_per_hour"));

            int assign = 0;
            // The listener adds pos_id rather than storing it, so the wait below passes only if
            // the opens add up to exactly 3, the position tapped.
            MsgManager.AddListener(MsgHelper.Action("HeroAssign", "action_open"), (Hashtable ht) => assign += (int)ht["pos_id"]);
            game.Do("tap position_btn");
            game.WaitText("City Guard");
            game.Do("tap 3_d_hero_position_item/item_assign_button");
            Assert.True(Engine.RunUntil(() => assign == 3, 5f));
            game.WaitText("Salary: 10/h");
            game.Do("tap 1_d_hero_assign_item");
            game.Do("tap assign_button");
            game.WaitClosed("HeroAssign");
            // The failure message is built after RunUntil returns, so it dumps the screen as it
            // stands once the wait has ended.
            Assert.True(Engine.RunUntil(() => Commands.Find("3_d_hero_position_item/item_name")?.GetComponent<UILabel>().text == "Bran", 10f), GameRun.Screen());
            Assert.NotNull(Commands.Find("3_d_hero_position_item/item_unassign_button"));
        }
    }

    // The resource list, a wood boost bought with gems, a wood crate used (the main screen's wood follows), the
    // production by city and the sawmill's storage and production, the castle's wood detail with the boost's bonus; a boost
    // that costs more gems than the player has is refused (its row, where an owned crate stood, offers it); once the wood
    // boost's time is up, the wood's production is back.
    [Fact]
    public void ResourceBoostIsBoughtAndShownAndRefusedWithoutGems()
    {
        // Two wood crates (item 101) are put in the bag before login so the use row has something
        // to use.
        using (var game = new GameRun(server => server.World["svr_bag"]["item_list"]["101"] = 2))
        {
            game.Do("tap main_resources_btn");
            game.WaitWindow("Resource");
            game.WaitText("Production: 300/h");
            game.Do("tap 0_d_0_d_resource_detail_list_item/resource_boost_button");
            game.WaitText("Lumber Boost");
            game.Do("tap 1_d_201_d_50_d_march_speed_up_item/buy_and_use_root/buy_and_use_item_btn");
            Assert.True(Engine.RunUntil(() => GameRun.Screen().Contains("item_boost_buff_time"), 10f));
            JsonNode boost = game.Server.World["svr_action_list"][0];
            // The third param is the bonus in hundredths of a percent: 2500 is shown as +25%, so
            // 300/h becomes 375/h.
            Assert.Equal("[201,0,2500]", boost["param"].ToJsonString());
            Assert.Equal(450, (int)game.Server.World["svr_login"]["gem"]);
            game.Do("tap 0_d_101_d_20_d_march_speed_up_item/use_root/use_item_btn");
            // Wood goes from the starting 5000 to 6000, which this label rounds to "6K"; the
            // sawmill shows the same 6000 below.
            Assert.True(Engine.RunUntil(() => GameRun.Text("Main", "food_label") == "6K", 10f), GameRun.Screen());

            game.Do("tap creat_detail_info_button");
            game.WaitWindow("ResourceBonus");
            // 300/h base plus the boost's 25% gives 375/h.
            game.WaitText("Total: 375/h");
            game.Do("tap close_btn");
            game.Do("tap main_resource_close_button");
            game.WaitClosed("Resource");

            game.Do("tap 7_d_place");
            game.WaitWindow("ResourceBuilding");
            game.WaitText("Sawmill Lv.2");
            game.Do("tap production_button");
            game.WaitText("6000/20000");
            game.WaitText("375/h");
            Assert.Equal("+125%", GameRun.Text("ResourceBuilding", "labour"));
            Assert.DoesNotContain("No production.", GameRun.Screen());
            game.Do("tap create_building_close_button");
            game.WaitClosed("ResourceBuilding");

            game.Do("tap 1_d_place");
            game.WaitWindow("Castle");
            game.WaitText("Castle Lv.5");
            game.Do("tap overview_btn");
            game.WaitText("Defenders:");
            game.Do("tap production_btn");
            game.WaitText("375/h");
            game.Do("tap 0_d_castle_production_detail");
            game.WaitText("Item bonus");
            Assert.Equal("375/h", GameRun.Text("Castle", "production_detail_per_hour"));
            // The item bonus row shows only the boost's share, not the total.
            Assert.Equal("+25%", Commands.Find("production_production_desc_3/value").GetComponent<UILabel>().text);
            game.Do("tap items_close_button");
            game.WaitClosed("Castle");

            // Once the game runs, World is changed only under the server's lock, since the server
            // answers the game's requests meanwhile.
            lock (game.Server) game.Server.World["svr_login"]["gem"] = 30;
            game.Do("tap main_resources_btn");
            game.WaitText("Production: 400/h");
            game.Do("tap 5_d_5_d_resource_detail_list_item/resource_boost_button");
            game.WaitText("Harvest Feast");
            game.Do("tap 0_d_205_d_80_d_march_speed_up_item/buy_and_use_root/buy_and_use_item_btn");
            game.WaitText("Not enough gems.");
            // The refused buy sent nothing, so only the wood boost's action is left.
            Assert.Single(game.Server.World["svr_action_list"].AsArray());

            // the boost's time is up: the next login counts it no more
            lock (game.Server) boost["basic"][9] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The test does not assume the time spent in background brings a login; it waits for a
            // second login_get.
            game.Do("background 601s");
            game.Do("foreground");
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Count(c => c == "login_get") == 2, 20f));
            game.WaitWindow("Main");
            game.Do("tap main_resources_btn");
            // Without the boost, the 375/h falls back to the base 300/h.
            game.WaitText("Production: 300/h");
        }
    }

    // An active buff is listed with its value; its detail uses the item owned (the row then offers it for gems, with no count),
    // then buying another without gems is refused.
    [Fact]
    public void BuffIsListedAndItsItemUsedThenRefusedWithoutGems()
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        using (var game = new GameRun(server => {
            // basic[7] is the start, basic[8] the length and basic[9] the end (now + 600). param
            // holds the item 205, the list row 7 and 5000, shown as +50%.
            server.World["svr_action_list"].AsArray().Add(new JsonObject {
                ["basic"] = new JsonArray(9, 1001, 0, 0, 0, 0, 0, now, 600, now + 600, 4, 0, 0, 0, 0, 0, 0),
                ["param"] = new JsonArray(205, 7, 5000) });
            server.World["svr_bag"]["item_list"]["205"] = 1;
        }))
        {
            game.Do("tap main_buf_btn");
            game.WaitWindow("BuffInfo");
            game.WaitText("+50%");
            game.Do("tap 7_d_buff_info_item");
            game.WaitText("Owned: 1");
            // While the item is owned, its row shows the count and no gem price.
            Assert.Null(Commands.Find("205_d_buff_info_use_item/gems_label"));
            game.Do("tap 205_d_buff_info_use_item/use_root/use_btn");
            // Using the last one removes the item's entry from the bag instead of leaving it at 0.
            Assert.True(Engine.RunUntil(() => game.Server.World["svr_bag"]["item_list"]["205"] == null, 10f));
            Assert.True(Engine.RunUntil(() => Commands.Find("205_d_buff_info_use_item/own_title_label") == null, 10f), GameRun.Screen());
            // Using the item moves the buff's end 3600 seconds later than now + 600.
            Assert.Equal(now + 600 + 3600, (long)game.Server.World["svr_action_list"][0]["basic"][9]);

            lock (game.Server) game.Server.World["svr_login"]["gem"] = 10;
            game.Do("wait 1s");
            game.Do("tap 205_d_buff_info_use_item/buy_root/buy_btn");
            game.WaitText("Not enough gems.");
            // The refused buy took no gems.
            Assert.Equal(10, (int)game.Server.World["svr_login"]["gem"]);
        }
    }
}
