// Part of the game server stand-in: the city's buildings (build, upgrade, take down) and their actions
// (cancel, free and gem speed-ups). An action is kept in svr_action_list as ActionModel.ParseActionDetail reads it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_NO_RESOURCE = 1201, ERR_NO_ACTION = 1202, ERR_NO_LEVEL = 1203;
    const int ACTION_BUILD = 0;

    static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

    JsonNode City(Dictionary<string, string> q) {
        return World["svr_city_list"][GetInt(q, "cidx")];
    }

    // The requirements [type, id, num] of raising a building to that level (op_game_data building r0[level - 1]).
    JsonNode BuildStep(int type, int level) {
        JsonNode steps = Config["op_game_data"]["building"]?[type.ToString()]?["r"]?["r0"];
        return level >= 1 && steps != null && steps.AsArray().Count >= level ? steps[level - 1] : null;
    }

    // key0: 0 takes time, 1 (2 for a warehouse or a resource building) gems finish it now (and pay for the resources the city lacks);
    // key1 the place, key2 the building type, key3 the new level, key5 the gems.
    int building_upgrade(Dictionary<string, string> q, JsonObject answer) {
        SettleActions();
        int cost = GetInt(q, "key0"), pos = GetInt(q, "key1"), type = GetInt(q, "key2"), level = GetInt(q, "key3"), gems = GetInt(q, "key5");
        JsonNode city = City(q), step = BuildStep(type, level);
        if (step == null) return ERR_NO_LEVEL;
        JsonArray reqs = step["a1"]?.AsArray() ?? new JsonArray();
        JsonNode res = city["resource"];
        JsonObject bag = World["svr_bag"]["item_list"].AsObject();
        foreach (JsonNode r in reqs) {
            if ((int)r[0] == 3 && cost == 0 && (long)res[(int)r[1]] < (int)r[2]) return ERR_NO_RESOURCE;
            if ((int)r[0] == 0 && (bag[r[1].ToString()] == null ? 0 : (int)bag[r[1].ToString()]) < (int)r[2]) return ERR_NOT_ENOUGH;
        }
        if (cost != 0 && (int)World["svr_login"]["gem"] < gems) return ERR_NOT_ENOUGH;
        foreach (JsonNode r in reqs) {
            if ((int)r[0] == 3) res[(int)r[1]] = Math.Max(0, (long)res[(int)r[1]] - (int)r[2]);
            if ((int)r[0] == 0) bag[r[1].ToString()] = (int)bag[r[1].ToString()] - (int)r[2];
        }
        if (cost != 0) {
            World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] - gems;
            city["building"][pos.ToString()] = new JsonArray(type, level);
        } else {
            AddBuildAction(q, pos, type, level, (int)step["a0"]);
        }
        return Send(answer, "svr_city_list", "svr_action_list", "svr_login", "svr_bag");
    }

    // key1 the place: the building comes down as an action (a build action to level 0).
    int building_remove(Dictionary<string, string> q, JsonObject answer) {
        SettleActions();
        int pos = GetInt(q, "key1");
        JsonNode building = City(q)["building"][pos.ToString()];
        if (building == null) return ERR_NOTHING;
        JsonNode step = BuildStep((int)building[0], (int)building[1]);
        if (step == null) return ERR_NO_LEVEL;
        AddBuildAction(q, pos, (int)building[0], 0, (int)step["a0"]);
        return Send(answer, "svr_city_list", "svr_action_list");
    }

    void AddBuildAction(Dictionary<string, string> q, int pos, int type, int level, int seconds) {
        JsonArray actions = World["svr_action_list"].AsArray();
        long id = actions.Select(a => (long)a["basic"][0]).DefaultIfEmpty(1000).Max() + 1;
        JsonNode city = City(q);
        actions.Add(new JsonObject {
            ["basic"] = new JsonArray(id, (int)Player["uid"], GetInt(q, "cidx"), 0, (int)city["basic"][1], pos, 0, Now, seconds, Now + seconds,
                ACTION_BUILD, 0, 0, 0, 0, 0, 0),
            ["param"] = new JsonArray(pos, type, level), ["name_info"] = NameInfo() });
    }

    // An action's name_info as the seed's carry it: the player, their alliance and the target's name, none for an action
    // in the city (ActionModel reads the owner's name from it, which the alliance's help list shows).
    JsonArray NameInfo(string target = "") {
        return new JsonArray((string)Player["name"], (string)Player["alname"] ?? "", target);
    }

    // key0 the action: it stops; a building's resources come back, what an action of another category took is given
    // back by the part's own CancelAction<category>(JsonNode).
    int action_cancel(Dictionary<string, string> q, JsonObject answer) {
        JsonNode action = FindAction(GetInt(q, "key0"));
        if (action == null) return ERR_NO_ACTION;
        World["svr_action_list"].AsArray().Remove(action);
        if ((int)action["basic"][10] == ACTION_BUILD) {
            JsonNode step = BuildStep((int)action["param"][1], (int)action["param"][2]);
            JsonNode res = World["svr_city_list"][(int)action["basic"][2]]["resource"];
            foreach (JsonNode r in step?["a1"]?.AsArray() ?? new JsonArray()) {
                if ((int)r[0] == 3) res[(int)r[1]] = (long)res[(int)r[1]] + (int)r[2];
            }
        }
        ByCategory("CancelAction", action);
        return Send(answer, "svr_city_list", "svr_action_list", "svr_login", "svr_hero_list");
    }

    // key0 the action, finished now for free (the client offers it in the last free minutes).
    int free_speed_up(Dictionary<string, string> q, JsonObject answer) {
        JsonNode action = FindAction(GetInt(q, "key0"));
        if (action == null) return ERR_NO_ACTION;
        FinishAction(action);
        return Send(answer, "svr_city_list", "svr_action_list", "svr_player", "svr_hero_list");
    }

    // key0 the action, key1 the gems that finish it now.
    int gem_speed_up(Dictionary<string, string> q, JsonObject answer) {
        JsonNode action = FindAction(GetInt(q, "key0"));
        if (action == null) return ERR_NO_ACTION;
        int gems = GetInt(q, "key1");
        if ((int)World["svr_login"]["gem"] < gems) return ERR_NOT_ENOUGH;
        World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] - gems;
        FinishAction(action);
        return Send(answer, "svr_city_list", "svr_action_list", "svr_player", "svr_login", "svr_hero_list");
    }

    JsonNode FindAction(long id) {
        return World["svr_action_list"].AsArray().FirstOrDefault(a => (long)a["basic"][0] == id);
    }

    // Ends the actions whose time is up.
    void SettleActions() {
        foreach (JsonNode action in World["svr_action_list"].AsArray().Where(a => (long)a["basic"][9] <= Now).ToList()) FinishAction(action);
    }

    // An action ends: a build action raises (or, to level 0, takes down) its building; an action of another
    // category is ended by the part's own FinishAction<category>(JsonNode) if it has one.
    void FinishAction(JsonNode action) {
        World["svr_action_list"].AsArray().Remove(action);
        int category = (int)action["basic"][10];
        if (category == ACTION_BUILD) {
            JsonObject buildings = World["svr_city_list"][(int)action["basic"][2]]["building"].AsObject();
            int pos = (int)action["param"][0], type = (int)action["param"][1], level = (int)action["param"][2];
            if (level > 0) buildings[pos.ToString()] = new JsonArray(type, level); else buildings.Remove(pos.ToString());
            return;
        }
        ByCategory("FinishAction", action);
    }

    // The part's own <name><category>(JsonNode) for the action, if it has one.
    void ByCategory(string name, JsonNode action) {
        GetType().GetMethod(name + (int)action["basic"][10], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            ?.Invoke(this, new object[] { action });
    }
}
