using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Quests, events and guides: the quest window's empire, daily and alliance quests.
public class QuestTests
{
    /// <summary>
    /// Waits up to ten seconds for the node to show up before tapping it. On failure, the message
    /// carries the screen and the game's output.
    /// </summary>
    static void Tap(GameRun game, string node)
    {
        Assert.True(Engine.RunUntil(() => Commands.Find(node) != null, 10f), node + " is not on the screen:\n" + GameRun.Screen() + game.Output);
        game.Do("tap " + node);
    }

    static JsonArray Daily(GameServer server) { return server.World["svr_time_quest"]["daily"]["quest_list"].AsArray(); }

    // A finished empire quest shows its reward and is claimed; a daily quest whose time is over is collected and the next one started;
    // the empty alliance list can't be refreshed without the item or gems, and is with gems: its new quest shows its name.
    [Fact]
    public void QuestsAreClaimedCollectedAndStarted()
    {
        // The inserted daily quest began at time 1 and took 600 seconds, so its time is long over
        // and it shows as finished. Its reward is what takes the gems from 510 to 515 on
        // collecting.
        using (var game = new GameRun(server => Daily(server).Insert(0, JsonNode.Parse(
            "{\"cost_time\": 600, \"status\": 2, \"lv\": 1, \"begin_time\": 1, \"reward\": [[1, 0, 5]]}"))))
        {
            game.Do("tap main_quests_btn");
            game.WaitWindow("Quest");
            game.WaitText("Drill");
            Tap(game, "1002_d_top_quest_to_claim_item");
            // The empire quest's reward shows x10, matching the gems going from 500 to 510 on
            // claiming.
            Assert.True(Engine.RunUntil(() => Commands.Find("reward_list/item_list/quest_reward_item/item_num")?.GetComponent<UILabel>().text == "x10", 10f), GameRun.Screen());
            Tap(game, "quest_detail_claim_btn");
            // the server hands out the reward after it moves the quest: both are waited for
            Assert.True(Engine.RunUntil(() => game.Server.World["svr_quest"]["top_quest_list"].AsArray().Count == 2
                && (int)game.Server.World["svr_login"]["gem"] == 510, 10f));

            Tap(game, "daily_btn");
            game.WaitText("Finished");
            Assert.Equal("Start", Commands.Find("unstart_btn")?.GetComponent<UILabel>()?.text);
            Tap(game, "collect_btn");
            // Collecting removes the inserted quest, so one quest is left. That remaining quest is
            // the one started next.
            Assert.True(Engine.RunUntil(() => Daily(game.Server).Count == 1 && (int)game.Server.World["svr_login"]["gem"] == 515, 10f));
            game.WaitText("Waiting");
            Tap(game, "start_btn");
            Assert.True(Engine.RunUntil(() => (int)Daily(game.Server)[0]["status"] == 2, 10f));
            game.WaitText("Under way");

            Tap(game, "alliance_btn");
            game.WaitText("No alliance quests left");
            // The world is written under a lock on the server, the same object the test locks
            // around every change it makes.
            lock (game.Server) game.Server.World["svr_login"]["gem"] = 10;
            Tap(game, "buy_and_use_item_btn");
            game.WaitText("You have no refresh item and not enough gems.");
            Assert.Empty(game.Server.World["svr_time_quest"]["alliance"]["quest_list"].AsArray());
            // The error dialog is already open, so it is tapped directly rather than waited for.
            game.Do("tap commit_btn");
            lock (game.Server) game.Server.World["svr_login"]["gem"] = 515;
            Tap(game, "buy_and_use_item_btn");
            // The refresh runs on gems alone here, as no refresh item is owned.
            Assert.True(Engine.RunUntil(() => game.Server.World["svr_time_quest"]["alliance"]["quest_list"].AsArray().Count == 1, 10f));
            // 515 - 465 = 50 gems spent on the refresh.
            Assert.Equal(465, (int)game.Server.World["svr_login"]["gem"]);
            game.WaitText("Supply Run");
        }
    }

    // The daily list's refresh button opens the fast item shop, whose refresh item refreshes the list; its help button opens its help.
    [Fact]
    public void TheRefreshButtonRefreshesTheDailyList()
    {
        // One refresh item, id 172, is owned, so the fast item shop can use it instead of selling
        // it.
        using (var game = new GameRun(server => server.World["svr_bag"]["item_list"]["172"] = 1))
        {
            game.Do("tap main_quests_btn");
            game.WaitWindow("Quest");
            game.WaitText("Drill");
            Tap(game, "daily_btn");
            Tap(game, "daily_help_btn");
            game.WaitWindow("HelpInfo");
            game.WaitText("Daily quests");
            Tap(game, "HelpInfo_uiwindow/close_btn");
            game.WaitClosed("HelpInfo");
            Tap(game, "daily_refresh_buton");
            game.WaitWindow("FastItemShop");
            game.WaitText("Owned: 1");
            Tap(game, "use_item_btn");
            Assert.True(Engine.RunUntil(() => Daily(game.Server).Count == 2, 10f));
            // Using the item takes the count from 1 to 0 and adds one quest to the daily list.
            Assert.Equal(0, (int)game.Server.World["svr_bag"]["item_list"]["172"]);
        }
    }

    // The quest reward window (opened by its message; nothing in the game opens it) lists the rewards it is given
    // and closes on its button.
    [Fact]
    public void TheRewardWindowListsTheRewards()
    {
        using (var game = new GameRun())
        {
            MsgManager.Broadcast(MsgHelper.Action("QuestReward", "action_open"), new System.Collections.Hashtable {
                { "reward_list", new System.Collections.Generic.List<Reward> { new Reward { title = "Gems", count = 5 }, new Reward { title = "Silver", count = 500 } } } });
            game.WaitWindow("QuestReward");
            game.WaitText("*500");
            game.WaitText("Gems");
            Tap(game, "QuestReward_uiwindow/ok_btn");
            game.WaitClosed("QuestReward");
        }
    }
}
