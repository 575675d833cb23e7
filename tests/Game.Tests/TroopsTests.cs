using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The barracks and the hospital, used as a person uses them from the city scene.
public class TroopsTests
{
    /// <summary>
    /// The window is opened by tapping its building, then waited for by name and then by title, so
    /// taps only start once its content is drawn. The final ten-frame wait lets the window settle
    /// before the first tap.
    /// </summary>
    static void Open(GameRun game, string place, string window, string title)
    {
        game.Do("tap " + place);
        game.WaitWindow(window);
        game.WaitText(title);
        game.Do("wait 10");
    }

    // A tap or typing once the node is on the screen (the window's last action may still be rendering).
    static void Do(GameRun game, string command)
    {
        // The node is the command's second word, so every command must be "verb node ..." with no
        // space in the node's name. A command of a single word throws here.
        string node = command.Split(' ')[1];
        Assert.True(Engine.RunUntil(() => Commands.Find(node) != null, 5f), node + " is not shown:\n" + GameRun.Screen());
        game.Do(command);
        game.Do("wait 5");
    }

    static JsonNode City(GameRun game)
    {
        return game.Server.World["svr_city_list"][0];
    }

    // The speed-up window is asked for the action that the list's Instant button stands on.
    static long InstantActionId(GameRun game)
    {
        long asked = 0;
        // The listener records the action id the speed-up window was opened for. Because 0 means
        // "not asked yet", an action whose id is 0 could never be told apart from no call at all.
        MsgManager.AddListener("SpeedUp:action_open", (Hashtable ht) => asked = (long)ht["action_id"]);
        Do(game, "tap Instant_button");
        Assert.True(Engine.RunUntil(() => asked != 0, 5f));
        return asked;
    }

    // Train 10 militia (paid, a training action in the list), instant asks the speed-up for it, which finishes
    // the training with gems; dismiss 20.
    [Fact]
    public void BarracksTrainsInstantAndDismisses()
    {
        using (var game = new GameRun())
        {
            Open(game, "2_d_place", "Train", "Barracks Lv.3");
            Do(game, "tap train_item_button");
            game.WaitText("Owned: 120");
            Do(game, "tap 1_d_train_troops_item");
            game.WaitText("In the city: 120");
            Do(game, "type train_detail_cur_num 10");
            Do(game, "tap train_detail_train_button");
            game.WaitText("Training: 10");
            Assert.Equal("Instant", GameRun.Text("Train", "Instant_button"));
            // The new training is the only action in the list. Type 2 in basic[10] marks a
            // training, and param holds [0,10].
            JsonNode action = game.Server.World["svr_action_list"][0];
            Assert.Equal(2, (int)action["basic"][10]);
            Assert.Equal("[0,10]", action["param"].ToJsonString());
            // The training has been paid for, leaving 4500 food, which the main screen shows
            // shortened as "4.5K".
            Assert.Equal(4500, (long)City(game)["resource"][0]);
            Assert.True(Engine.RunUntil(() => GameRun.Text("Main", "food_label") == "4.5K", 5f), GameRun.Text("Main", "food_label"));
            Assert.Equal((long)action["basic"][0], InstantActionId(game));
            game.WaitText("20");
            Do(game, "tap instant_btn");
            // The instant finish adds the 10 trained troops to the 120 owned: 120 + 10 = 130.
            Assert.True(Engine.RunUntil(() => (int)City(game)["troop"][0] == 130, 5f));
            game.WaitClosed("SpeedUp");

            Do(game, "tap train_item_button");
            Do(game, "tap 1_d_train_troops_item");
            Do(game, "tap train_item_list_dismiss");
            Do(game, "type train_detail_dismiss_num 20");
            Do(game, "tap train_detail_dismiss_button");
            // Dismissing 20 leaves 130 - 20 = 110.
            game.WaitText("Owned: 110");
            Assert.Equal(110, (int)City(game)["troop"][0]);
        }
    }

    // A mistake: the catapult needs more stone than the city has: the requirement shows and nothing is sent.
    [Fact]
    public void BarracksShowsTheMissingStone()
    {
        using (var game = new GameRun())
        {
            Open(game, "2_d_place", "Train", "Barracks Lv.3");
            Do(game, "tap train_item_button");
            game.WaitText("Catapult");
            Do(game, "tap 0_d_train_troops_item");
            game.WaitText("Requirements not met");
            // The required 2000 shows somewhere on the screen, while the requirement row's own
            // figure reads 1500. The train button is absent altogether, so no troop_train command
            // can be sent.
            Assert.Contains("\"2000\"", GameRun.Screen());
            Assert.Equal("1500", new TransContainer(Commands.Find("train_troop_need_items").transform)["need_judge_desc"].text);
            Assert.Null(Commands.Find("train_detail_train_button"));
            Assert.DoesNotContain("troop_train", game.Server.Commands);
        }
    }

    // Heal 2 of the 5 wounded militia (a healing action), instant asks the speed-up for it, abandon the 4 archers.
    [Fact]
    public void HospitalHealsInstantAndAbandons()
    {
        using (var game = new GameRun())
        {
            Open(game, "5_d_place", "Hospital", "Hospital Lv.1");
            Do(game, "tap wounded_item_button");
            game.WaitText("Wounded: 5");
            Do(game, "tap 0_d_0_d_wounded_troops_item");
            Do(game, "type heal_detail_cur_num 2");
            Do(game, "tap heal_detail_heal_button");
            game.WaitText("Healing: 2");
            JsonNode action = game.Server.World["svr_action_list"][0];
            // Type 6 in basic[10] marks a healing. The militia's wounded drop from 5 to 5 - 2 = 3.
            Assert.Equal(6, (int)action["basic"][10]);
            Assert.Equal(3, (int)City(game)["hos_troop"][0]);
            Assert.Equal((long)action["basic"][0], InstantActionId(game));

            Do(game, "tap wounded_item_button");
            Do(game, "tap 1_d_1_d_wounded_troops_item");
            Do(game, "tap abandon_tap_btn");
            Do(game, "type abandon_detail_cur_num 4");
            Do(game, "tap abandon_troop");
            // Abandoning all 4 archers empties their hospital slot, so their row is gone and only
            // the 3 militia remain counted.
            Assert.True(Engine.RunUntil(() => (int)City(game)["hos_troop"][1] == 0, 5f));
            game.WaitText("Wounded: 3");
            Assert.Null(Commands.Find("1_d_1_d_wounded_troops_item"));
        }
    }

    // A healing of 4 of the 5 wounded militia, cancelled from the healing list, gives back its wounded and resources.
    [Fact]
    public void HospitalCancelsAHealing()
    {
        using (var game = new GameRun())
        {
            Open(game, "5_d_place", "Hospital", "Hospital Lv.1");
            Do(game, "tap wounded_item_button");
            Do(game, "tap 0_d_0_d_wounded_troops_item");
            Do(game, "type heal_detail_cur_num 4");
            Do(game, "tap heal_detail_heal_button");
            game.WaitText("Healing: 4");
            // Healing 4 costs 40 of this resource: 5000 - 40 = 4960. Cancelling gives back both
            // the wounded and the 40.
            Assert.Equal(4960, (long)City(game)["resource"][0]);
            // This is the healing's row in the in-progress list.
            Do(game, "tap 0_d_1001_d_in_train_list_item/cancle_button");
            Assert.True(Engine.RunUntil(() => (int)City(game)["hos_troop"][0] == 5, 5f));
            Assert.Equal(5000, (long)City(game)["resource"][0]);
        }
    }

    // A mistake: a second healing while the only hospital heals opens the error dialog and sends nothing.
    [Fact]
    public void HospitalRefusesASecondHealing()
    {
        // A seeded healing (type 6) with an end time of 1900000000 keeps the only hospital busy
        // for the whole test.
        using (var game = new GameRun(server => server.World["svr_action_list"].AsArray().Add(JsonNode.Parse(
            "{\"basic\": [7, 1001, 0, 0, 0, 0, 0, 0, 600, 1900000000, 6, 0, 0, 0, 0, 0, 0], \"param\": [0, 1]}"))))
        {
            Open(game, "5_d_place", "Hospital", "Hospital Lv.1");
            Do(game, "tap wounded_item_button");
            Do(game, "tap 1_d_1_d_wounded_troops_item");
            Do(game, "type heal_detail_cur_num 1");
            Do(game, "tap heal_detail_heal_button");
            game.WaitText("The hospital is busy healing.");
            Assert.DoesNotContain("troop_heal", game.Server.Commands);
        }
    }
}
