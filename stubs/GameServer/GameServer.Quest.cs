// Part of the game server stand-in: quests (the empire's quests to claim, daily and alliance time quests), events and guides.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_QUEST_NOT_DONE = 1701, ERR_QUEST_BUSY = 1702, ERR_NO_REFRESH = 1703, ERR_NO_EVENT_REWARD = 1704;

    // key0 quest id: a finished quest of the empire is claimed, its rewards (quest config r.a1) given.
    int quest_claim(Dictionary<string, string> q, JsonObject answer) {
        JsonNode quest = World["svr_quest"];
        JsonNode done = quest["top_quest_list_to_claim"].AsArray().FirstOrDefault(id => (int)id == GetInt(q, "key0"));
        if (done == null) return ERR_QUEST_NOT_DONE;
        quest["top_quest_list_to_claim"].AsArray().Remove(done);
        quest["top_quest_list"].AsArray().Add(GetInt(q, "key0"));
        Grant(Config["op_game_data"]["quest"][GetInt(q, "key0").ToString()]["r"]["a1"], answer);
        return Send(answer, "svr_quest");
    }

    // The time quests of key0 (1 daily, 2 alliance).
    JsonArray TimeQuests(Dictionary<string, string> q) {
        return World["svr_time_quest"][GetInt(q, "key0") == 2 ? "alliance" : "daily"]["quest_list"].AsArray();
    }

    // key0 type, key1 index: a waiting quest starts, when no other of its kind runs.
    int quest_start(Dictionary<string, string> q, JsonObject answer) {
        JsonArray list = TimeQuests(q);
        int i = GetInt(q, "key1");
        if (i >= list.Count || (int)list[i]["status"] != 1 || list.Any(t => (int)t["status"] == 2)) return ERR_QUEST_BUSY;
        list[i]["status"] = 2;
        list[i]["begin_time"] = Now;
        return Send(answer, "svr_time_quest");
    }

    // key0 type, key1 index: a quest whose time is over gives its rewards and leaves the list.
    int quest_reward_collect(Dictionary<string, string> q, JsonObject answer) {
        JsonArray list = TimeQuests(q);
        int i = GetInt(q, "key1");
        if (i >= list.Count) return ERR_QUEST_NOT_DONE;
        JsonNode t = list[i];
        bool over = (int)t["status"] == 3 || (int)t["status"] == 2 && Num(t["begin_time"]) + Num(t["cost_time"]) <= Now;
        if (!over) return ERR_QUEST_NOT_DONE;
        Grant(t["reward"], answer);
        list.RemoveAt(i);
        return Send(answer, "svr_time_quest");
    }

    // key0 type, key1 gems, key2 the refresh item: the item (or, with gems, its price) buys a new waiting quest.
    int refresh_time_quest(Dictionary<string, string> q, JsonObject answer) {
        JsonObject bag = World["svr_bag"]["item_list"].AsObject();
        string item = GetInt(q, "key2").ToString();
        int own = bag[item] == null ? 0 : (int)bag[item], gems = GetInt(q, "key1");
        if (gems == 0 && own <= 0 || gems > 0 && (int)World["svr_login"]["gem"] < gems) return ERR_NO_REFRESH;
        if (gems == 0) bag[item] = own - 1;
        else World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] - gems;
        TimeQuests(q).Add(new JsonObject { ["cost_time"] = 600, ["status"] = 1, ["lv"] = 1, ["begin_time"] = 0, ["reward"] = new JsonArray(new JsonArray(1, 0, 5)) });
        return Send(answer, "svr_time_quest", "svr_bag", "svr_login");
    }

    // key0 the level's quest: the player goes up a level when the exp reaches the next level's, and is given the
    // quest's rewards (those the level-up window shows).
    int player_level_up(Dictionary<string, string> q, JsonObject answer) {
        JsonArray exp = Config["op_game_data"]["exp"].AsArray();
        int next = (int)Player["level"] + 1;
        if (next >= exp.Count || Num(Player["exp"]) < Num(exp[next])) return ERR_QUEST_NOT_DONE;
        Player["level"] = (int)Player["level"] + 1;
        JsonNode quest = Config["op_game_data"]["quest"][GetInt(q, "key0").ToString()];
        if (quest != null) Grant(quest["r"]["a1"], answer);
        return Send(answer, "svr_player", "svr_login");
    }

    // Rewards [type, id, count] go to the bag (0), gems (1), the main city's resources (3), exp (6).
    void Grant(JsonNode rewards, JsonObject answer) {
        foreach (JsonNode r in rewards.AsArray()) {
            int type = (int)r[0], id = (int)r[1], count = (int)r[2];
            if (type == 0) {
                AddItem(id, count);
                Send(answer, "svr_bag");
            } else if (type == 1) {
                World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] + count;
                Send(answer, "svr_login");
            } else if (type == 3) {
                World["svr_city_list"][0]["resource"][id] = Num(World["svr_city_list"][0]["resource"][id]) + count;
                Send(answer, "svr_city_list");
            } else if (type == 6) {
                Player["exp"] = Num(Player["exp"]) + count;
                Send(answer, "svr_player");
            }
        }
    }
}
