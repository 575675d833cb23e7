using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Guides, events, inspire and level-up.
public class EventsTests
{
    /// <summary>
    /// Waits up to 10 s for the node to exist before tapping, so a tap never lands on a window that
    /// is still opening. A miss fails with the screen and the run's output.
    /// </summary>
    static void Tap(GameRun game, string node)
    {
        Assert.True(Engine.RunUntil(() => Commands.Find(node) != null, 10f), node + " is not on the screen:\n" + GameRun.Screen() + game.Output);
        game.Do("tap " + node);
    }

    // A new player's guide step not done starts with the login (which logs no exception), points at the quest
    // button and is sent as finished; a tap on the shade beside the pointed button keeps it on. The quest guide points at the sawmill;
    // its caption's Next closes the caption and keeps the pointer.
    [Fact]
    public void TheGuidesPointAtTheNextTap()
    {
        using (var game = new GameRun(server => server.World["svr_login"]["guide_flag"] = new JsonArray(2, 3)))
        {
            game.WaitWindow("NewHandGuide");
            game.WaitText("Welcome, Commander! Your city waits for your orders.");
            // Checked right after the caption shows, so an exception thrown during login and the
            // guide's opening fails here.
            Assert.DoesNotContain("[Exception]", game.Output.ToString());
            Assert.Contains("new_hand_caption_next_button \"Next\"", GameRun.Screen());
            Tap(game, "new_hand_caption_next_button");
            Tap(game, "ui_mask_layer_hide");
            // Lets frames run, so a tap on the shade that wrongly closed the guide or sent
            // guide_finish would show by the checks below.
            game.Do("wait 10");
            Assert.NotNull(GameRun.Window("NewHandGuide"));
            Assert.DoesNotContain("guide_finish", game.Server.Commands);
            Tap(game, "fake_click_button");
            game.WaitWindow("Quest");
            // The server adds the finished step to guide_flag. Waiting on its count proves the
            // step was sent, not only that the window closed.
            Assert.True(Engine.RunUntil(() => game.Server.World["svr_login"]["guide_flag"].AsArray().Count == 3, 10f));
            game.WaitClosed("NewHandGuide");

            Tap(game, "1003_d_quest_recommended_item");
            Tap(game, "quest_detail_guide_btn");
            game.WaitWindow("QuestGuide");
            game.WaitText("Tap the Sawmill to upgrade it.");
            Assert.True(Engine.RunUntil(() => Commands.Find("arrow_root") != null, 10f), GameRun.Screen());
            Tap(game, "new_hand_caption_next_button");
            Assert.True(Engine.RunUntil(() => !GameRun.Screen().Contains("Tap the Sawmill to upgrade it."), 5f), GameRun.Screen());
            Assert.True(Commands.Find("fake_click_button") != null && Commands.Find("arrow_root") != null, GameRun.Screen());
            Tap(game, "fake_click_button");
            game.WaitWindow("ResourceBuilding");
            game.WaitClosed("QuestGuide");
        }
    }

    // A new player's first guide step registers the device for push: apns_update carries the device's registration id,
    // the push flag and the uid; a second start of the same device (its data folder) sends the same id.
    [Fact]
    public void TheFirstGuideStepSendsThePushRegistration()
    {
        // Collects every apns_update request logged during both starts; sent[0] comes from the
        // first start and sent[1] from the second.
        var sent = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (message, stack, type) => { if (message.Contains("command=apns_update")) sent.Add(message); };
        // Subscribed before the loop, so requests from both game runs are caught.
        Application.logMessageReceived += log;
        string folder = null;
        for (int start = 0; start < 2; start++)
        {
            using (var game = new GameRun(server => server.World["svr_login"]["guide_flag"] = new JsonArray(2, 3)))
            {
                // The first start keeps its data folder, and the second points PLAYER_DATA_PATH at
                // it.
                if (folder == null) folder = Application.persistentDataPath;
                else System.Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", folder);
                Tap(game, "new_hand_caption_next_button");
                Tap(game, "fake_click_button");
                Assert.True(Engine.RunUntil(() => game.Server.Commands.Contains("apns_update"), 10f), game.Output.ToString());
                Assert.DoesNotContain("[Exception]", game.Output.ToString());
            }
        }
        Application.logMessageReceived -= log;
        // The request's query string, after the '?', is parsed into its keys.
        var first = GameServer.ParseQuery(sent[0].Substring(sent[0].IndexOf('?') + 1));
        Assert.Equal("31", first["key1"]);
        Assert.Equal("1001", first["key2"]);
        Assert.NotEmpty(first["key0"]);
        // The second start must send the same key0 as the first.
        Assert.Equal(first["key0"], GameServer.ParseQuery(sent[1].Substring(sent[1].IndexOf('?') + 1))["key0"]);
    }

    /// <summary>
    /// The first event of list "1" in the server's config; the test reads and changes its
    /// goal_claim.
    /// </summary>
    static JsonNode Event(GameRun game) { return game.Server.Config["op_event"]["event_list"]["1"][0]["event"]; }

    // The event list opens the event's detail, both titled by its type; a reached goal's reward is claimed, the goals and ranks show,
    // the rank rewards list all; the next goal's reward, claimed meanwhile on another device, is refused.
    [Fact]
    public void AnEventsGoalRewardIsClaimed()
    {
        using (var game = new GameRun())
        {
            game.Do("tap main_event_btn");
            game.WaitWindow("Event");
            game.WaitText("Builders' Week");
            Assert.Equal("Limited events", Commands.Find("0_d_1_d_event_type_list_item/event_type").GetComponent<UILabel>().text);
            Tap(game, "0_d_1_d_event_type_list_item");
            game.WaitText("Goal 1 reached: claim its reward");
            Assert.Equal("Limited events", GameRun.Text("Event", "event_window_title"));
            Tap(game, "claim_reward_button");
            // Waits on the server's gem count, not the label, so the claim must have reached the
            // server.
            Assert.True(Engine.RunUntil(() => (int)game.Server.World["svr_login"]["gem"] == 520, 10f));
            game.WaitText("Goal 2 reached: claim its reward");
            // Only the first goal is marked claimed; the second stays unclaimed.
            Assert.Equal("[1,0]", Event(game)["goal_claim"].ToJsonString());

            Tap(game, "goals_button");
            game.WaitText("Claimed");
            Tap(game, "ranks_button");
            game.WaitText("Brenna");
            Tap(game, "all_rank_prize_button");
            game.WaitWindow("EventAllReward");
            game.WaitText("Ranks 2 to 10");
            // The notice shows only when there are no rank rewards, so its absence means the list
            // was filled.
            Assert.Null(Commands.Find("EventAllReward_uiwindow/no_event_notice"));
            Tap(game, "EventAllReward_uiwindow/items_close_button");
            game.WaitClosed("EventAllReward");

            Tap(game, "details_button");
            // Marked under the server's lock, as a claim from another device would be, so the next
            // claim is answered as already claimed.
            lock (game.Server) Event(game)["goal_claim"][1] = 1;
            Tap(game, "claim_reward_button");
            game.WaitText("That reward has been claimed already.");
            // A refused claim changes neither the gems nor item 401.
            Assert.Equal(520, (int)game.Server.World["svr_login"]["gem"]);
            Assert.Equal(1, (int)game.Server.World["svr_bag"]["item_list"]["401"]);
        }
    }

    // An alliance event's participants tab lists the alliance's members with their points, the player's own row on top.
    [Fact]
    public void AnAllianceEventListsItsParticipants()
    {
        using (var game = new GameRun())
        {
            game.Do("tap main_event_btn");
            game.WaitWindow("Event");
            Tap(game, "1_d_2_d_event_type_list_item");
            game.WaitText("Wolf Hunt");
            Tap(game, "participants_button");
            game.WaitText("Dagny");
            // The player's own row sits in the "self" node, apart from the members' rows.
            Assert.Equal("Commander", Commands.Find("event_participant_tab_scroll/self/name_label").GetComponent<UILabel>().text);
            Assert.Equal("90", Commands.Find("event_participant_tab_scroll/self/might_label").GetComponent<UILabel>().text);
        }
    }

    // A claimed quest brings up its inspire message, two pages, then sent as shown; with the next level's
    // experience the level-up shows the level and its rewards and its button raises the player on the server, who gets them.
    [Fact]
    public void InspireAndLevelUpPopUpAfterTheirTriggers()
    {
        using (var game = new GameRun())
        {
            game.Do("tap main_quests_btn");
            Tap(game, "top_quest_collect_btn");
            game.WaitWindow("Inspire");
            game.WaitText("Well done! Quests give gems and experience.");
            Tap(game, "inspire_next_button");
            game.WaitText("Claim every quest you finish.");
            Tap(game, "inspire_next_button");
            game.WaitClosed("Inspire");
            // Showing the inspire pages adds 101 to guide_flag on the server.
            Assert.True(Engine.RunUntil(() => game.Server.World["svr_login"]["guide_flag"].AsArray().Any(f => (int)f == 101), 10f));
        }
        // The experience is set before the game starts, so the level-up opens right after login
        // with no trigger from the test.
        using (var game = new GameRun(server => server.World["svr_player"]["exp"] = 3000))
        {
            game.WaitWindow("LevelUp");
            Assert.Equal("6", GameRun.Text("LevelUp", "level_label"));
            game.WaitText("Speed-up 5m");
            Tap(game, "close_btn");
            game.WaitClosed("LevelUp");
            // The close button sends the raise, and the server holds level 6 and 530 gems
            // afterwards.
            Assert.Equal(6, (int)game.Server.World["svr_player"]["level"]);
            Assert.Equal(530, (int)game.Server.World["svr_login"]["gem"]);
            game.WaitText("530");
            Assert.Equal("6", GameRun.Text("Main", "evel_num"));
        }
    }
}
