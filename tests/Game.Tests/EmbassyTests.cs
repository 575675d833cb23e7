using System.Text.Json.Nodes;
using Xunit;

// The embassy and the watch tower: the marches of others that reach the city, as the world's svr_p_action_list holds them.
public class EmbassyTests
{
    static JsonNode Action(GameServer server, long id)
    {
        // Actions are matched on basic[0]; null for an unknown id, which the callers index into
        // without a check.
        foreach (JsonNode a in server.World["svr_p_action_list"].AsArray()) if ((long)a["basic"][0] == id) return a;
        return null;
    }

    // The embassy lists the ally's troops stationed in the city; a tap shows their commander, might and troops.
    [Fact]
    public void EmbassyShowsTheReinforcementStationedInTheCity()
    {
        using (var game = new GameRun())
        {
            game.Do("tap 14_d_place");
            game.WaitWindow("Embassy");
            game.WaitText("Embassy Lv.1");
            game.Do("tap encamped_button");
            game.WaitText("From Brenna");
            Assert.Equal("Sent from X:300 Y:301", GameRun.Text("Embassy", "sent_from"));

            game.Do("tap 502_d_reinforce_item");
            game.WaitText("Status: Stationed");
            JsonNode param = Action(game.Server, 502)["param"];
            // The might shown is param[2] of the stationed march.
            Assert.Equal("Might: " + param[2], GameRun.Text("Embassy", "Force"));
            Assert.Equal("Brenna", GameRun.Text("Embassy", "from_name"));
            Assert.Equal("Commander", GameRun.Text("Embassy", "to_name"));
            // The screen dump puts troop_num on the next line with this exact indentation, so the
            // check depends on that layout.
            Assert.Contains("troop_name \"Knight\"\n          troop_num \"" + param[3][2] + "\"", GameRun.Screen());

            game.Do("tap back_btn");
            game.WaitText("From Brenna");
            game.Do("tap items_close_button");
            game.WaitClosed("Embassy");
        }
    }

    // A mistake: with too little wood the embassy's upgrade shows the wood lacking instead of the upgrade button.
    [Fact]
    public void EmbassyShowsTheLackingWoodForItsUpgrade()
    {
        // Only 10 wood, which is less than the upgrade needs.
        using (var game = new GameRun(server => server.World["svr_city_list"][0]["resource"][0] = 10))
        {
            game.Do("tap 14_d_place");
            game.WaitWindow("Embassy");
            game.WaitText("Not enough resources.");
            string screen = GameRun.Screen();
            Assert.Contains("need_type1 \"Wood\"", screen);
            // The wood the city holds, 10, stands against the need.
            Assert.Contains("need_judge_desc \"10\"", screen);
            Assert.Contains("lack_bg", screen);
            Assert.DoesNotContain("bdc_upgrade_button", screen);
        }
    }

    // The watch tower counts the attack coming at the city and shows who comes, when and with what.
    [Fact]
    public void WatchTowerShowsTheIncomingAttackAndItsDetail()
    {
        using (var game = new GameRun())
        {
            game.Do("tap 13_d_place");
            game.WaitWindow("WatchTower");
            game.WaitText("Watch Tower Lv.18");
            Assert.Equal("1", GameRun.Text("WatchTower", "count"));
            game.Do("tap tab_incoming_attack_btn");
            game.WaitText("Incoming attacks: 1");
            Assert.Equal("Stonehold(300,300)", GameRun.Text("WatchTower", "target"));

            game.Do("tap 501_d_coming_attack_troop_list_item");
            game.WaitText("Corvin");
            JsonNode troops = Action(game.Server, 501)["param"][3];
            // The army size shown is the sum of the first two troop entries.
            Assert.Equal(((int)troops[0] + (int)troops[1]).ToString(), GameRun.Text("WatchTower", "army_size"));
            Assert.Contains("lv \"" + troops[0] + "\"", GameRun.Screen());

            game.Do("tap back_btn");
            game.WaitText("Incoming attacks: 1");
            game.Do("tap close_btn");
            game.WaitClosed("WatchTower");
        }
    }

    // A mistake: a watch tower of level 2 is too low to tell where the attack goes, when it comes or who sends it.
    [Fact]
    public void LowWatchTowerCannotReadTheAttack()
    {
        // The watch tower's level (index 1) is lowered from its starting 18 to 2.
        using (var game = new GameRun(server => server.World["svr_city_list"][0]["building"]["13"][1] = 2))
        {
            game.Do("tap 13_d_place");
            game.WaitWindow("WatchTower");
            game.Do("tap tab_incoming_attack_btn");
            game.WaitText("Incoming attacks: 1");
            Assert.Equal("Unknown", GameRun.Text("WatchTower", "target"));
            Assert.Equal("Unknown", GameRun.Text("WatchTower", "arrive"));

            game.Do("tap 501_d_coming_attack_troop_list_item");
            game.WaitText("Hero:");
            Assert.Equal("Unknown", GameRun.Text("WatchTower", "attacker"));
            Assert.DoesNotContain("Corvin", GameRun.Screen());
            // Nothing of the troop's detail is shown at this level.
            Assert.DoesNotContain("comming_attack_troop_detail_panel", GameRun.Screen());
        }
    }
}
