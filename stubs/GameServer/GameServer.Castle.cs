// Part of the game server stand-in: the item requests (item_use, item_buy_and_use, item_buy) that every window's
// items go through. An item is spent (or bought with gems first) and does what its config row (op_game_data item:
// a2 function, a9 seconds, a10 amount) says, as ItemModel/ITEM_FUNCTION read it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_NO_ITEM = 1101, ERR_NO_GEMS = 1102, ERR_NO_TARGET = 1103, ERR_CANT_USE = 1104;

    // The buff (BUFF_TYPE) of each boost function (ITEM_FUNCTION): the resource boosts 200-205, march speed, train, load, build, research.
    static readonly Dictionary<int, int> BuffOfFunction = new Dictionary<int, int> {
        { 200, 0 }, { 201, 3 }, { 202, 2 }, { 203, 1 }, { 204, 6 }, { 205, 7 }, { 3, 46 }, { 304, 53 }, { 306, 45 }, { 401, 12 }, { 402, 13 } };

    // key0 item, key1 the object it works on (action id, hero id or -1).
    int item_use(Dictionary<string, string> q, JsonObject answer) {
        JsonNode item = ItemRow(GetInt(q, "key0"));
        if (item == null) return ERR_NOTHING;
        if (Own(GetInt(q, "key0")) <= 0) return ERR_NO_ITEM;
        int err = UseItem(GetInt(q, "key0"), item, Get(q, "key1"), answer);
        if (err != 0) return err;
        AddItem(GetInt(q, "key0"), -1);
        return Send(answer, "svr_bag");
    }

    // key0 item, key1 object, key2 the gems it costs.
    int item_buy_and_use(Dictionary<string, string> q, JsonObject answer) {
        JsonNode item = ItemRow(GetInt(q, "key0"));
        if (item == null) return ERR_NOTHING;
        int price = Price(item);
        if ((int)World["svr_login"]["gem"] < price) return ERR_NO_GEMS;
        int err = UseItem(GetInt(q, "key0"), item, Get(q, "key1"), answer);
        if (err != 0) return err;
        World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] - price;
        return Send(answer, "svr_login", "svr_bag");
    }

    // key0 item, key1 the gems it costs: the item goes to the bag.
    int item_buy(Dictionary<string, string> q, JsonObject answer) {
        JsonNode item = ItemRow(GetInt(q, "key0"));
        if (item == null) return ERR_NOTHING;
        int price = Price(item);
        if ((int)World["svr_login"]["gem"] < price) return ERR_NO_GEMS;
        World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] - price;
        AddItem(GetInt(q, "key0"), 1);
        return Send(answer, "svr_login", "svr_bag");
    }

    int UseItem(int id, JsonNode item, string target, JsonObject answer) {
        int function = (int)item["a2"], amount = (int)item["a10"];
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        long.TryParse(target, out long objId);
        if (function >= 1 && function <= 7 && !BuffOfFunction.ContainsKey(function)) {
            // a speed-up: the action's end comes a10 seconds sooner
            JsonNode action = World["svr_action_list"].AsArray().FirstOrDefault(a => (long)a["basic"][0] == objId);
            if (action == null) return ERR_NO_TARGET;
            JsonNode basic = action["basic"];
            basic[9] = Math.Max(now, (long)basic[9] - amount);
            basic[8] = (long)basic[9] - (long)basic[7];
            SettleActions();
            return Send(answer, "svr_action_list", "svr_city_list", "svr_player", "svr_hero_list");
        }
        if (function >= 100 && function <= 105) {
            JsonNode res = World["svr_city_list"][0]["resource"];
            res[function - 100] = (long)res[function - 100] + amount;
            return Send(answer, "svr_city_list", "svr_login");
        }
        if (BuffOfFunction.TryGetValue(function, out int buff)) {
            // a boost: one item action per buff, [item, buff, value] for a9 seconds from now; one running already lasts a9 longer
            JsonArray actions = World["svr_action_list"].AsArray();
            JsonNode old = actions.FirstOrDefault(a => (int)a["basic"][10] == 4 && (int)a["param"][1] == buff);
            long seconds = (long)item["a9"];
            if (old != null) {
                old["basic"][8] = Num(old["basic"][8]) + seconds;
                old["basic"][9] = Num(old["basic"][9]) + seconds;
                return Send(answer, "svr_action_list");
            }
            long actionId = actions.Select(a => (long)a["basic"][0]).DefaultIfEmpty(0).Max() + 1;
            actions.Add(new JsonObject {
                ["basic"] = new JsonArray(actionId, (int)Player["uid"], 0, 0, 0, 0, 0, now, seconds, now + seconds, 4, 0, 0, 0, 0, 0, 0),
                ["param"] = new JsonArray(id, buff, amount), ["name_info"] = NameInfo() });
            Boost(function, amount);
            return Send(answer, "svr_action_list", "svr_city_list");
        }
        if (function == 309 || function == 310 || function == 501) {
            JsonNode hero = World["svr_hero_list"].AsArray().FirstOrDefault(h => (long)h[0] == objId);
            if (hero == null) return ERR_NO_TARGET;
            hero[2] = (int)hero[2] + amount;
            return Send(answer, "svr_hero_list");
        }
        if (id == 120) return MoveCityAtRandom(answer);
        if (function == 500) {
            // a chest: its rewards ([type, id, count], op_game_data chest a1) as the mystery gift gives them
            JsonNode chest = Config.TryGetValue("op_game_data", out JsonNode data) ? data["chest"]?[id.ToString()] : null;
            JsonArray rewards = chest?["a1"] as JsonArray ?? new JsonArray();
            Grant(rewards, answer);
            answer["svr_lottery_result"] = rewards.DeepClone();
            return 0;
        }
        return ERR_CANT_USE;
    }

    // A resource boost (functions 200-205 for the resources 0-5) counts in the resource's production while it runs: [4] the
    // item bonus and [5] the total bonus, in 1/100 %, and [1] the real production from the base [0]. Other buffs don't.
    void Boost(int function, int value) {
        if (function < 200 || function > 205) return;
        JsonNode p = World["svr_city_list"][0]["production"][(function - 200).ToString()];
        p[4] = Num(p[4]) + value;
        p[5] = Num(p[5]) + value;
        p[1] = Num(p[0]) * (10000 + Num(p[5])) / 10000;
    }

    // A boost whose time is up (SettleActions) counts no more.
    void FinishAction4(JsonNode action) {
        Boost((int)ItemRow((int)action["param"][0])["a2"], -(int)action["param"][2]);
    }

    JsonNode ItemRow(int id) {
        return Config.TryGetValue("op_game_data", out JsonNode data) ? data["item"]?[id.ToString()] : null;
    }

    static int Price(JsonNode item) {
        return Math.Min((int)item["a0"], (int)item["a5"]);
    }

    int Own(int id) {
        JsonNode n = World["svr_bag"]["item_list"][id.ToString()];
        return n == null ? 0 : (int)n;
    }

    void AddItem(int id, int count) {
        JsonObject bag = World["svr_bag"]["item_list"].AsObject();
        int own = Own(id) + count;
        if (own <= 0) bag.Remove(id.ToString()); else bag[id.ToString()] = own;
    }
}
