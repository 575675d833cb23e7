// Part of the game server stand-in: heroes (hero_assign, hero_revive), research (research_upgrade) and the
// altar (altar_troop_revive, altar_troop_abandon), computed from the request and the world.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_HERO_POST = 1041, ERR_HERO_NO_RESOURCES = 1042, ERR_RESEARCHING = 1043;

    // key0 the hero, key1 its new state: a post (HeroWay.STATE_ASSIGN_*) or 0 to leave its post.
    int hero_assign(Dictionary<string, string> q, JsonObject answer) {
        JsonNode hero = HHero(GetInt(q, "key0"));
        int state = GetInt(q, "key1");
        if (hero == null || (state > 2 && (int)hero[1] != 0) || state == 1 || state == 2) return ERR_HERO_POST;
        foreach (JsonNode other in World["svr_hero_list"].AsArray()) {
            if (state > 2 && (int)other[1] == state && (int)other[3] == 0) other[1] = 0;   // the post's holder leaves it
        }
        hero[1] = state;
        hero[3] = 0;
        return Send(answer, "svr_hero_list");
    }

    // key0 a dead hero, key1 the seconds its revival takes; the resources are the config's hero.r.a1 times its level.
    int hero_revive(Dictionary<string, string> q, JsonObject answer) {
        JsonNode hero = HHero(GetInt(q, "key0"));
        if (hero == null || (int)hero[1] != 1) return ERR_HERO_POST;
        if (!HPay(Config["op_game_data"]["hero"]["r"]["a1"].AsArray(), HLevel((int)hero[2]))) return ERR_HERO_NO_RESOURCES;
        hero[1] = 2;
        HAddAction(5, GetInt(q, "key1"), new JsonArray((int)hero[0], (int)hero[2]));
        return Send(answer, "svr_hero_list", "svr_action_list", "svr_city_list", "svr_login");
    }

    // key0 0: research in time (key3 seconds), 1: at once for key3 gems and the resources, 2: at once for key3 gems only.
    int research_upgrade(Dictionary<string, string> q, JsonObject answer) {
        int type = GetInt(q, "key0"), id = GetInt(q, "key1"), cost = GetInt(q, "key3");
        JsonArray levels = Player["research"].AsArray();
        JsonArray r0 = Config["op_game_data"]["research"][id]["r"]["r0"].AsArray();
        if ((int)levels[id] >= r0.Count) return ERR_NOTHING;
        JsonNode need = r0[(int)levels[id]]["a1"];
        if (type == 0 && World["svr_action_list"].AsArray().Any(a => (int)a["basic"][10] == 1)) return ERR_RESEARCHING;
        if (type > 0 && (int)World["svr_login"]["gem"] < cost) return ERR_NOT_ENOUGH;
        if (type < 2 && !HPay(need.AsArray(), 1)) return ERR_HERO_NO_RESOURCES;
        if (type == 0) {
            HAddAction(1, cost, new JsonArray(id));
            return Send(answer, "svr_city_list", "svr_action_list");
        }
        World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] - cost;
        levels[id] = (int)levels[id] + 1;
        return Send(answer, "svr_player", "svr_login", "svr_city_list");
    }

    // key0 the dead troops' id, key1 the gems: the troops go back to the city.
    int altar_troop_revive(Dictionary<string, string> q, JsonObject answer) {
        JsonNode died = HDied(GetInt(q, "key0"));
        int gems = GetInt(q, "key1");
        if (died == null) return ERR_NOTHING;
        if ((int)World["svr_login"]["gem"] < gems) return ERR_NOT_ENOUGH;
        World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] - gems;
        JsonArray troop = HCity["troop"].AsArray();
        JsonArray back = died["troop"].AsArray();
        for (int i = 0; i < back.Count && i < troop.Count; i++) troop[i] = (int)troop[i] + (int)back[i];
        HCity["altar_troop"].AsArray().Remove(died);
        return Send(answer, "svr_city_list", "svr_login");
    }

    int altar_troop_abandon(Dictionary<string, string> q, JsonObject answer) {
        JsonNode died = HDied(GetInt(q, "key0"));
        if (died == null) return ERR_NOTHING;
        HCity["altar_troop"].AsArray().Remove(died);
        return Send(answer, "svr_city_list");
    }

    // A research whose time is up (SettleActions) raises its level; a revived hero is back, with no post.
    void FinishAction1(JsonNode action) {
        JsonArray levels = Player["research"].AsArray();
        int id = (int)action["param"][0];
        levels[id] = (int)levels[id] + 1;
    }

    void FinishAction5(JsonNode action) {
        JsonNode hero = HHero((int)action["param"][0]);
        if (hero != null) hero[1] = 0;
    }

    // A research or a revival cancelled (action_cancel): its resources come back; the hero is dead again.
    void CancelAction1(JsonNode action) {
        int id = (int)action["param"][0];
        HGive(Config["op_game_data"]["research"][id]["r"]["r0"][(int)Player["research"][id]]["a1"].AsArray(), 1);
    }

    void CancelAction5(JsonNode action) {
        HHero((int)action["param"][0])[1] = 1;
        HGive(Config["op_game_data"]["hero"]["r"]["a1"].AsArray(), HLevel((int)action["param"][1]));
    }

    // The level of a hero with that experience (op_game_data hero_exp).
    int HLevel(int exp) {
        return Config["op_game_data"]["hero_exp"]["a0"].AsArray().Skip(1).Count(e => exp >= (int)e);
    }

    JsonNode HCity { get { return World["svr_city_list"][0]; } }

    JsonNode HHero(int id) {
        return World["svr_hero_list"].AsArray().FirstOrDefault(h => (int)h[0] == id);
    }

    JsonNode HDied(int id) {
        return HCity["altar_troop"].AsArray().FirstOrDefault(d => (int)d["id"] == id);
    }

    // Pays the resource requirements ([3, resource, amount]) times factor from the main city, if it has them all.
    bool HPay(JsonArray needs, int factor) {
        JsonNode res = HCity["resource"];
        var pay = needs.Where(n => (int)n[0] == 3).Select(n => (id: (int)n[1], num: (long)n[2] * factor)).ToList();
        if (pay.Any(p => (long)res[p.id] < p.num)) return false;
        foreach (var p in pay) res[p.id] = (long)res[p.id] - p.num;
        return true;
    }

    // Gives back the resource requirements times factor to the main city, as HPay took them.
    void HGive(JsonArray needs, int factor) {
        JsonNode res = HCity["resource"];
        foreach (JsonNode n in needs.Where(n => (int)n[0] == 3)) res[(int)n[1]] = (long)res[(int)n[1]] + (long)n[2] * factor;
    }

    // An action of the main city in svr_action_list, its basic laid out as Action_basic.
    void HAddAction(int category, int seconds, JsonArray param) {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        long id = new[] { "svr_action_list", "svr_p_action_list", "svr_al_action_list", "svr_al_p_action_list" }
            .SelectMany(t => World[t].AsArray()).Select(a => (long)a["basic"][0]).DefaultIfEmpty(0).Max() + 1;
        World["svr_action_list"].AsArray().Add(new JsonObject {
            ["basic"] = new JsonArray(id, (int)Player["uid"], 0, 0, 0, 0, 0, now, seconds, now + seconds, category, 0, 0, 0, 0, 0, 0),
            ["param"] = param, ["name_info"] = NameInfo() });
    }
}
