using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Items, shop and purchases: the item shop, the fast item shop, gems and their promotion, the mystery gift.
public class ShopTests
{
    static int Gems(GameRun game) { return (int)game.Server.World["svr_login"]["gem"]; }
    /// <summary>
    /// An item absent from the bag counts as 0 owned.
    /// </summary>
    static int Own(GameRun game, int item) { return (int?)game.Server.World["svr_bag"]["item_list"][item.ToString()] ?? 0; }

    static void Tap(GameRun game, string node)
    {
        Assert.True(Engine.RunUntil(() => Commands.Find(node) != null, 10f), node + " is not on the screen:\n" + GameRun.Screen() + game.Output);
        game.Do("tap " + node);
    }

    // A wood crate is bought and used from the resource tab (a rename scroll, used here, is refused), the gem chest
    // opened from its detail, another from the list, which shows what it gave, then a small chest, which gives its wood
    // and speed-up; a feast costs more gems than are left.
    [Fact]
    public void ItemsAreBoughtUsedAndAChestOpened()
    {
        using (var game = new GameRun(server =>
        {
            // 90 gems to start. The wood crate leaves 70, too few for the feast.
            server.World["svr_login"]["gem"] = 90;
            // Two chests with id 310: one is opened from its detail, the other from the list.
            server.World["svr_bag"]["item_list"]["310"] = 2;
        }))
        {
            Tap(game, "main_items_btn");
            game.WaitWindow("Shop");
            Tap(game, "resource_btn");
            game.WaitText("Adds 1,000 wood.");
            Tap(game, "101_d_normal_item/buy_btn");
            Assert.True(Engine.RunUntil(() => Own(game, 101) == 1, 10f));
            Assert.Equal(70, Gems(game));
            Tap(game, "205_d_normal_item/buy_btn");
            game.WaitText("Not enough gems.");
            Assert.Equal(0, Own(game, 205));
            game.Do("tap commit_btn");

            Tap(game, "my_item_tab");
            Tap(game, "101_d_normal_item/use_btn");
            Assert.True(Engine.RunUntil(() => Own(game, 101) == 0, 10f));
            // 6000 = the starting wood plus the 1,000 the crate adds.
            Assert.Equal(6000, (long)game.Server.World["svr_city_list"][0]["resource"][0]);
            Tap(game, "misc_btn");
            Tap(game, "118_d_normal_item/use_btn");
            game.WaitText("That item can't be used here.");
            // The refused use leaves the count at 1.
            Assert.Equal(1, Own(game, 118));
            game.Do("tap commit_btn");

            Tap(game, "chest_btn");
            Tap(game, "310_d_chest_item");
            game.WaitText("Open it for 20 gems and 500 silver.");
            Assert.Contains("\"*20\"", GameRun.Screen());
            Tap(game, "item_chest_use_button");
            Assert.True(Engine.RunUntil(() => Own(game, 310) == 1, 10f));
            // Opening a gem chest raises the gems by 20 each time: 70, then 90, then 110.
            Assert.Equal(90, Gems(game));
            game.Do("tap back_btn");
            Tap(game, "310_d_chest_item/use_btn");
            game.WaitWindow("ItemChest");
            game.WaitText("*500");
            // Gives the chest window time to run after opening. An exception from it would appear
            // in the game's output.
            game.Do("wait 2s");
            Assert.DoesNotContain("NullReferenceException", game.Output.ToString());
            Assert.Equal(0, Own(game, 310));
            Assert.Equal(110, Gems(game));
            Tap(game, "ok_btn");
            game.WaitClosed("ItemChest");

            Tap(game, "300_d_chest_item/use_btn");
            game.WaitWindow("ItemChest");
            game.WaitText("Speed-up 5m");
            // The small chest adds 500 wood: 6000 + 500 = 6500.
            Assert.Equal(6500, (long)game.Server.World["svr_city_list"][0]["resource"][0]);
            Assert.Equal(2, Own(game, 401));
        }
    }

    // The wall lacks a Mason's Plan: the fast item shop buys one (refused first without the gems) and the wall's
    // window comes back; from a quest's window an item not owned is bought and used at once.
    [Fact]
    public void TheFastItemShopBuysAndUsesForAnotherWindow()
    {
        // 50 gems are too few for the Mason's Plan. At 500 the purchase succeeds and leaves 420,
        // so it costs 80.
        using (var game = new GameRun(server => server.World["svr_login"]["gem"] = 50))
        {
            Tap(game, "6_d_place");
            game.WaitWindow("CommonBuilding");
            game.WaitText("Missing requirements");
            Tap(game, "bdc_buy_item_button");
            game.WaitWindow("FastItemShop");
            game.WaitText("Mason's Plan");
            game.WaitText("Needed: 1");
            Assert.Equal("Owned: 0", GameRun.Text("FastItemShop", "item_own_label"));
            Tap(game, "buy_item_btn");
            game.WaitText("Not enough gems.");
            game.Do("tap commit_btn");

            lock (game.Server) game.Server.World["svr_login"]["gem"] = 500;
            Tap(game, "buy_item_btn");
            game.WaitText("Owned: 1");
            Assert.Equal(420, Gems(game));
            game.Do("tap FastItemShop_uiwindow/close_btn");
            game.WaitClosed("FastItemShop");
            game.WaitWindow("CommonBuilding");

            // Opens the shop as a time quest's window would, for item 402 with one needed. The
            // item is not owned, so the shop offers buy-and-use at 150.
            MsgManager.Broadcast(MsgHelper.Action("FastItemShop", "action_open"), new Hashtable {
                { "id", 402 }, { "status", 0 }, { "type", 1 }, { "time_quest_type", 1 }, { "require_num", 1 } });
            game.WaitText("Speed-up 1h");
            Assert.Contains("\"150\"", GameRun.Screen());
            Tap(game, "buy_and_use_item_btn");
            // Buying and using from the quest's context sends refresh_time_quest.
            Assert.True(Engine.RunUntil(() => game.Server.Commands.Contains("refresh_time_quest"), 10f));
        }
    }

    // The gem packages; a purchase the store was not paid for shows its error and adds nothing, a paid one adds
    // the gems once the server has them.
    [Fact]
    public void GemsAreBoughtOnlyWhenPaid()
    {
        using (var game = new GameRun())
        {
            Tap(game, "main_gem_btn");
            game.WaitWindow("Iap");
            game.WaitText("You have 500 gems");
            Assert.NotNull(Commands.Find("240gems3_d_iap_item"));
            // Nothing has been marked as paid, so this purchase fails and no recharge reaches the
            // server.
            Tap(game, "buy_btn");
            game.WaitText("The purchase was not completed.");
            Assert.DoesNotContain("gem_recharge", game.Server.Commands);
            game.Do("tap commit_btn");

            Tap(game, "1600gems3_d_iap_item");
            // Must come before the tap: it marks only the next purchase of this package as paid.
            GoogleIAB.TestSetNextPurchasePaid("1600gems3");
            Tap(game, "buy_btn");
            // 500 + 16000 = 16500.
            game.WaitText("You have 16500 gems");
            Assert.Equal(16500, Gems(game));
        }
    }

    // The promotion's box on the main screen opens it with its bonus and contents; its purchase goes unpaid.
    [Fact]
    public void ThePromotionShowsItsPackAndGoesUnpaid()
    {
        using (var game = new GameRun())
        {
            Tap(game, "IapSingleBox");
            game.WaitWindow("IapPromote");
            game.WaitText("Starter Pack");
            game.WaitText("3000 gems");
            game.WaitText("55% more free");
            Tap(game, "chest_detail_btn");
            game.WaitWindow("IapPromoteDetail");
            game.WaitText("Everything in the pack, worth 55% more");
            game.WaitText("x5");
            game.Do("tap IapPromoteDetail_uiwindow/close_btn");
            game.WaitClosed("IapPromoteDetail");

            Tap(game, "IapPromote_uiwindow/buy_btn");
            game.WaitText("The purchase was not completed.");
            Assert.DoesNotContain("gem_recharge", game.Server.Commands);
        }
    }

    // The mystery gift shows its time left and nothing to collect until it is ready; then it is collected.
    [Fact]
    public void TheMysteryGiftIsCollectedWhenReady()
    {
        // The gift is ready four seconds after the test starts, well inside the ten-second waits
        // below.
        long ready = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 4;
        using (var game = new GameRun(server => server.World["svr_time_quest"]["mistery_gift"]["end_time"] = ready))
        {
            Tap(game, "mystery_box_btn");
            game.WaitWindow("MysteryGift");
            Assert.True(Engine.RunUntil(() => GameRun.Text("MysteryGift", "collect_rest_time")?.StartsWith("00:00:0") == true, 10f), GameRun.Screen());
            // While the countdown still runs, there is no collect button.
            Assert.Null(Commands.Find("collect_btn"));

            game.WaitText(" x 50");
            Tap(game, "collect_btn");
            game.WaitClosed("MysteryGift");
            // 500 + 50 from the gift.
            Assert.Equal(550, Gems(game));
            Assert.Empty(game.Server.World["svr_time_quest"]["mistery_gift"]["reward"].AsArray());
        }
    }
}
