using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The heroes' part of the city (hero hall, research, altar), tapped as a person taps them.
public class HeroesTests
{
    static GameRun Run(System.Action<GameServer> prepare = null)
    {
        return new GameRun(prepare);
    }

    static JsonArray Hero(GameRun game, int id)
    {
        // The hero whose field [0] is the id. First throws when no hero has it.
        return game.Server.World["svr_hero_list"].AsArray().First(h => (int)h[0] == id).AsArray();
    }

    static JsonNode City(GameRun game)
    {
        return game.Server.World["svr_city_list"][0];
    }

    static JsonNode LastAction(GameRun game)
    {
        // Null when the server holds no action.
        return game.Server.World["svr_action_list"].AsArray().LastOrDefault();
    }

    // A building's window on its first tab (the building's detail, which the window's opening asks for).
    static void OpenBuilding(GameRun game, int place, string window, string title)
    {
        game.Do("tap " + place + "_d_place");
        game.WaitWindow(window);
        game.WaitText(title);
        // Gives the detail that opening asks for time to arrive before the test taps inside the
        // window.
        game.Do("wait 10");
    }

    // The academy's research list, then one research's detail.
    static void OpenResearch(GameRun game, int id)
    {
        OpenBuilding(game, 4, "Research", "Academy Lv.2");
        game.Do("tap tab_research_btn");
        game.WaitText("Masonry");
        game.Do("tap " + id + "_d_research_list_item");
        game.WaitText("Next level");
    }

    // The action id that the speed-up window is opened with.
    static long[] ListenSpeedUp()
    {
        // An array, so the listener can write the id. -1 means the speed-up window has not opened
        // yet.
        long[] opened = { -1 };
        // Added after the run's MsgManager.UnInit, so it stays for the rest of this run.
        MsgManager.AddListener(MsgHelper.Action("SpeedUp", "action_open"), (Hashtable ht) => opened[0] = (long)ht["action_id"]);
        return opened;
    }

    // The hero hall lists the heroes; one takes an experience item (the last: it is then offered for gems), then a post.
    [Fact]
    public void HeroHallListsHeroesGivesExperienceAndAssignsAPost()
    {
        using (var game = Run())
        {
            OpenBuilding(game, 12, "HeroHall", "Hero Hall Lv.1");
            game.Do("tap hero_list_button");
            game.WaitText("Cora");
            game.WaitText("50/200");
            game.WaitText("Assigned: city 2");

            game.Do("tap 1_d_hero_info_item/add_exp_button");
            game.WaitWindow("ExpUse");
            game.WaitText("Tome of Battle");
            game.WaitText("Owned: 1");
            game.Do("tap 601_d_hero_add_exp_item/use_button");
            game.WaitClosed("ExpUse");
            // Hero field [2] goes from the listed 50 to 350 once the tome is used.
            Assert.True(Engine.RunUntil(() => (int)Hero(game, 1)[2] == 350, 10f));
            Assert.NotNull(GameRun.Window("HeroHall"));
            game.Do("tap 1_d_hero_info_item/add_exp_button");
            game.WaitWindow("ExpUse");
            // With the only tome used up, the item offers buy_use_button instead of use_button.
            Assert.True(Engine.RunUntil(() => Commands.Find("601_d_hero_add_exp_item/buy_use_button") != null, 10f), GameRun.Screen());
            Assert.DoesNotContain("\"Owned: 1\"", GameRun.Screen());
            game.Do("tap close_btn");
            game.WaitClosed("ExpUse");

            // the castle's assign button opens the choice of free heroes for a post
            MsgManager.Broadcast(MsgHelper.Action("HeroAssign", "action_open"), new Hashtable { { "pos_id", HeroWay.CATEGORY_SUPPLY } });
            game.WaitWindow("HeroAssign");
            game.WaitText("Salary: 20/h");
            game.Do("tap 1_d_hero_assign_item");
            game.Do("tap assign_button");
            game.WaitClosed("HeroAssign");
            // Hero field [1] holds the post it was assigned to.
            Assert.Equal(HeroWay.CATEGORY_SUPPLY, (int)Hero(game, 1)[1]);
            game.Do("tap hero_list_button");
            game.WaitText("Assigned: city 1");
        }
    }

    // A mistake: with no experience item left the window offers it for gems instead of using it.
    [Fact]
    public void WithoutAnExperienceItemItsPriceIsShown()
    {
        // Item 601 is removed before the game starts, so the bag never holds it.
        using (var game = Run(server => server.World["svr_bag"]["item_list"].AsObject().Remove("601")))
        {
            OpenBuilding(game, 12, "HeroHall", "Hero Hall Lv.1");
            game.Do("tap hero_list_button");
            game.WaitText("50/200");
            game.Do("tap 1_d_hero_info_item/add_exp_button");
            game.WaitWindow("ExpUse");
            game.WaitText("Tome of Battle");
            Assert.Null(Commands.Find("601_d_hero_add_exp_item/use_button"));
            Assert.Equal("20", GameRun.Text("ExpUse", "gems_label"));
            Assert.Equal("Buy and use", GameRun.Text("ExpUse", "buy_use_button"));
        }
    }

    // The academy researches a technology at once, then in time, and the running research is sped up; Masonry
    // bought at once to Lv.1 shows its next level when tapped again.
    [Fact]
    public void AcademyResearchesAtOnceInTimeAndSpeedsUp()
    {
        using (var game = Run())
        {
            OpenResearch(game, 0);
            game.WaitText("+10% food");
            // The price is read from the label before the tap, so the gem check uses what was
            // shown. The run starts with 500 gems.
            int gems = int.Parse(GameRun.Text("Research", "gems_label"));
            game.Do("tap instant_btn");
            game.WaitClosed("Research");
            Assert.Equal(2, (int)game.Server.World["svr_player"]["research"][0]);
            Assert.Equal(4600, (long)City(game)["resource"][0]);
            Assert.Equal(500 - gems, (int)game.Server.World["svr_login"]["gem"]);

            OpenResearch(game, 1);
            game.Do("tap buy_upgrade_btn");
            game.WaitClosed("Research");
            // Reopened after the purchase, so the detail shows the level after it.
            OpenResearch(game, 1);
            game.WaitText("+10% wall");

            OpenResearch(game, 0);
            game.WaitText("+15% food");
            game.Do("tap research_btn");
            game.WaitClosed("Research");
            JsonNode action = LastAction(game);
            // basic[10] is 1 for this research action, where the altar's revival uses 5, and
            // param[0] is research 0.
            Assert.Equal(1, (int)action["basic"][10]);
            Assert.Equal(0, (int)action["param"][0]);
            Assert.True(Engine.RunUntil(() => GameRun.Screen().Contains("Farming level 3"), 5f), GameRun.Screen());

            // Registered before the detail opens, so the speed-up window's opening is caught.
            long[] speedUp = ListenSpeedUp();
            OpenResearch(game, 0);
            game.WaitText("Farms yield more food.");
            game.Do("tap speed_up_btn");
            Assert.True(Engine.RunUntil(() => speedUp[0] >= 0, 5f));
            // The speed-up is opened for the running research's action, whose id is basic[0].
            Assert.Equal((long)action["basic"][0], speedUp[0]);
        }
    }

    // A mistake: a research short of resources shows what it lacks; buying them with too few gems is refused.
    [Fact]
    public void ResearchShortOfResourcesShowsTheLackAndTheServerRefusesTooFewGems()
    {
        // Research 2 is set to 5, which its detail shows as its top level. The 50 gems are too few
        // to buy the missing resources.
        using (var game = Run(server => { server.World["svr_login"]["gem"] = 50; server.World["svr_player"]["research"][2] = 5; }))
        {
            OpenResearch(game, 1);
            game.WaitText("9000");
            game.WaitText("1500");
            // a research at its top level says so, without the rows of the one opened before; they show again after it
            game.Do("tap back_btn");
            game.WaitText("Masonry");
            game.Do("tap tab_1_btn");
            game.WaitText("Drill");
            game.Do("tap 2_d_research_list_item");
            game.WaitText("Top level");
            // The top-level detail must not keep the rows of the research opened before it.
            Assert.DoesNotContain("\"9000\"", GameRun.Screen());
            game.Do("tap back_btn");
            game.WaitText("Drill");
            game.Do("tap tab_0_btn");
            game.WaitText("Masonry");
            game.Do("tap 1_d_research_list_item");
            game.WaitText("9000");
            // Short of resources, the research button is hidden and only the buy button is
            // offered.
            Assert.Null(Commands.Find("research_btn"));
            game.WaitText("Buy the resources");
            game.Do("tap buy_upgrade_btn");
            game.WaitText("Not enough gems or items.");
            // The request reaches the server and is refused there: the research stays at 0 and the
            // gems at 50.
            Assert.Contains("research_upgrade", game.Server.Commands);
            Assert.Equal(0, (int)game.Server.World["svr_player"]["research"][1]);
            Assert.Equal(50, (int)game.Server.World["svr_login"]["gem"]);
        }
    }

    // The altar brings dead troops back for gems, revives a dead hero for resources and finishes the revival
    // with gems.
    [Fact]
    public void AltarRevivesTroopsAndAHero()
    {
        using (var game = Run())
        {
            OpenBuilding(game, 11, "Altar", "Altar Lv.1");
            game.Do("tap tab_dead_troop_btn");
            game.WaitText("Might: 50");
            // The price is read from the label, so the gem check matches what was shown.
            int gems = int.Parse(GameRun.Text("Altar", "gems_label"));
            game.Do("tap 1_d_altar_dead_troop_list_item/revive_btn");
            Assert.True(Engine.RunUntil(() => City(game)["altar_troop"].AsArray().Count == 0, 5f));
            game.WaitText("No fallen troops");
            // The revived troops are back in the city's troop counts.
            Assert.Equal(new[] { 150, 50, 10, 0 }, City(game)["troop"].AsArray().Select(t => (int)t));
            Assert.Equal(500 - gems, (int)game.Server.World["svr_login"]["gem"]);

            game.Do("tap tab_dead_hero_btn");
            game.WaitText("Lv.2");
            game.Do("tap 3_d_altar_dead_hero_list_item");
            game.WaitText("00:20:00");
            game.Do("tap hero_revive_button");
            game.WaitText("Cora");
            Assert.True(Engine.RunUntil(() => Commands.Find("3_d_altar_restore_hero_list_item") != null, 5f));
            // Hero field [1] reads 2 once the revival starts and 0 after the instant finish below.
            Assert.Equal(2, (int)Hero(game, 3)[1]);
            // Cancelling a revival gives back 200 of resource 5 (3800 to 4000), so this revival
            // cost 200.
            Assert.Equal(3800, (long)City(game)["resource"][5]);
            // The main screen shortens 3800 to "3.8K".
            Assert.True(Engine.RunUntil(() => GameRun.Text("Main", "special_2_label") == "3.8K", 5f), GameRun.Screen());
            JsonNode action = LastAction(game);
            Assert.Equal(5, (int)action["basic"][10]);
            // the main screen's training progress counts and lists the revival at once, with no tap on its button
            Assert.True(Engine.RunUntil(() => Commands.Find("main_train_progress_btn/train_num_root") != null
                && GameRun.Screen().Contains("\"Reviving Cora: "), 5f), GameRun.Screen());

            long[] speedUp = ListenSpeedUp();
            game.Do("tap 3_d_altar_restore_hero_list_item/speed_up_button");
            Assert.True(Engine.RunUntil(() => speedUp[0] >= 0, 5f));
            Assert.Equal((long)action["basic"][0], speedUp[0]);
            // Waits for the speed-up window's content before its instant button is tapped.
            game.WaitText("80");
            game.Do("tap instant_btn");
            Assert.True(Engine.RunUntil(() => (int)Hero(game, 3)[1] == 0, 5f));
        }
    }

    // A revival cancelled from the restoring list gives back its resources and leaves the hero dead, to be
    // revived again.
    [Fact]
    public void AltarCancelsARevival()
    {
        // The action starts at the real current time, so the client counts it as running.
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        using (var game = Run(server =>
        {
            server.World["svr_hero_list"][2][1] = 2;
            server.World["svr_city_list"][0]["resource"][5] = 3800L;
            // basic[7..9] are start, 1200 s and end: 1200 s is the 00:20:00 shown. basic[10] is 5,
            // as for the altar's revival, and param[0] is hero 3.
            server.World["svr_action_list"].AsArray().Add(JsonNode.Parse("{\"basic\": [7, 1001, 0, 0, 0, 0, 0, " + now + ", 1200, "
                + (now + 1200) + ", 5, 0, 0, 0, 0, 0, 0], \"param\": [3, 350]}"));
        }))
        {
            OpenBuilding(game, 11, "Altar", "Altar Lv.1");
            game.Do("tap tab_restoring_btn");
            Assert.True(Engine.RunUntil(() => Commands.Find("3_d_altar_restore_hero_list_item") != null, 5f));
            game.Do("tap 3_d_altar_restore_hero_list_item/cancle_button");
            // Cancelling sets field [1] back to 1 and restores the 200 of resource 5 (3800 to
            // 4000).
            Assert.True(Engine.RunUntil(() => (int)Hero(game, 3)[1] == 1, 5f));
            game.WaitText("No hero being revived");
            Assert.Equal(4000, (long)City(game)["resource"][5]);
            game.Do("tap tab_dead_hero_btn");
            game.WaitText("Lv.2");
            game.Do("tap 3_d_altar_dead_hero_list_item");
            game.WaitText("00:20:00");
            game.Do("tap hero_revive_button");
            // The cancelled hero can be revived again, and field [1] returns to 2.
            Assert.True(Engine.RunUntil(() => (int)Hero(game, 3)[1] == 2, 5f));
            game.Do("tap tab_restoring_btn");
            Assert.True(Engine.RunUntil(() => Commands.Find("3_d_altar_restore_hero_list_item") != null, 5f), GameRun.Screen());
        }
    }

    // A mistake: too few gems to bring the troops back (lost in a way of no known kind) is refused; they are
    // abandoned instead. Too few resources to revive a hero show no Revive button, which shows again once the city has them.
    [Fact]
    public void AltarRefusesTooFewGemsAndAbandonsTheTroops()
    {
        using (var game = Run(server =>
        {
            server.World["svr_login"]["gem"] = 10;
            // Death type 9 is shown as "Unknown".
            server.World["svr_city_list"][0]["altar_troop"][0]["type"] = 9;
            // 100 of resource 5 is below the revival's price, so the detail shows the lack instead
            // of the Revive button.
            server.World["svr_city_list"][0]["resource"][5] = 100L;
        }))
        {
            OpenBuilding(game, 11, "Altar", "Altar Lv.1");
            game.Do("tap tab_dead_hero_btn");
            game.WaitText("Lv.2");
            game.Do("tap 3_d_altar_dead_hero_list_item");
            Assert.True(Engine.RunUntil(() => Commands.Find("train_detail_not_meet") != null, 5f), GameRun.Screen());
            Assert.Null(Commands.Find("hero_revive_button"));
            game.Do("tap hero_back_btn");
            // the abandon's answer brings the city's resources
            lock (game.Server) game.Server.World["svr_city_list"][0]["resource"][5] = 4000L;
            game.Do("tap tab_dead_troop_btn");
            game.WaitText("Might: 50");
            game.Do("tap 1_d_altar_dead_troop_list_item");
            Assert.True(Engine.RunUntil(() => GameRun.Text("Altar", "death_type") == "Unknown", 5f), GameRun.Screen());
            game.Do("tap revive_dying_btn");
            game.WaitText("Not enough gems or items.");
            // The refused revive leaves the troop entry in place.
            Assert.Single(City(game)["altar_troop"].AsArray());
            game.Do("tap commit_btn");
            game.WaitClosed("Error");

            game.Do("tap abandon_dying_btn");
            game.WaitText("Abandon these troops for good?");
            game.Do("tap confirm_btn");
            Assert.True(Engine.RunUntil(() => City(game)["altar_troop"].AsArray().Count == 0, 5f), GameRun.Screen() + game.Output + string.Join(",", game.Server.Commands));
            // Abandoned troops are not added back. Revived, the first two counts read 150 and 50;
            // abandoned, they stay at 120 and 40.
            Assert.Equal(new[] { 120, 40, 10, 0 }, City(game)["troop"].AsArray().Select(t => (int)t));
            // Abandoning costs no gems.
            Assert.Equal(10, (int)game.Server.World["svr_login"]["gem"]);

            game.WaitText("No fallen troops");
            game.Do("tap tab_dead_hero_btn");
            game.WaitText("Lv.2");
            game.Do("tap 3_d_altar_dead_hero_list_item");
            // With 4000 of resource 5 the Revive button is offered again.
            Assert.True(Engine.RunUntil(() => Commands.Find("hero_revive_button") != null, 5f), GameRun.Screen());
            Assert.Null(Commands.Find("train_detail_not_meet"));
        }
    }
}
