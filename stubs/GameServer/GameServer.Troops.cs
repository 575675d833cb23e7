// Part of the game server stand-in: the troops' requests (barracks: train, dismiss; hospital: heal, abandon).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_NO_TROOPS = 1401, ERR_NO_RESOURCES = 1402;
    const int ACTION_TRAIN = 2, ACTION_HEAL = 6;

    // key0 troop, key1 count, key2 seconds: the resources (troop config r0) are paid, a training action starts.
    int troop_train(Dictionary<string, string> q, JsonObject answer) {
        return StartTroopAction(q, answer, "troop", null, ACTION_TRAIN);
    }

    // key0 troop, key1 count: that many wounded (hos_troop) start healing, paid as heal_troop's r0 says.
    int troop_heal(Dictionary<string, string> q, JsonObject answer) {
        return StartTroopAction(q, answer, "heal_troop", "hos_troop", ACTION_HEAL);
    }

    // key0 troop, key1 count: the troops leave the city.
    int troop_dismiss(Dictionary<string, string> q, JsonObject answer) {
        return TakeTroops(q, answer, "troop");
    }

    // key0 troop, key1 count: the wounded leave the hospital.
    int hospital_troop_abandon(Dictionary<string, string> q, JsonObject answer) {
        return TakeTroops(q, answer, "hos_troop");
    }

    int TakeTroops(Dictionary<string, string> q, JsonObject answer, string list) {
        SettleActions();
        JsonNode troops = World["svr_city_list"][0][list];
        int id = GetInt(q, "key0"), num = GetInt(q, "key1");
        if (num <= 0 || id >= troops.AsArray().Count || (int)troops[id] < num) return ERR_NO_TROOPS;
        troops[id] = (int)troops[id] - num;
        return Send(answer, "svr_city_list", "svr_action_list", "svr_login");
    }

    int StartTroopAction(Dictionary<string, string> q, JsonObject answer, string config, string from, int category) {
        SettleActions();
        JsonNode city = World["svr_city_list"][0];
        int id = GetInt(q, "key0"), num = GetInt(q, "key1");
        JsonArray rows = Config["op_game_data"][config]?.AsArray();
        JsonNode row = rows != null && id >= 0 && id < rows.Count ? rows[id] : null;
        if (num <= 0 || row == null || from != null && (int)city[from][id] < num) return ERR_NO_TROOPS;
        JsonNode req = row["r"]["r0"][0];
        JsonNode res = city["resource"];
        var costs = req["a1"].AsArray().Where(r => (int)r[0] == 3).Select(r => new[] { (int)r[1], (int)r[2] * num }).ToList();
        if (costs.Any(c => (long)res[c[0]] < c[1])) return ERR_NO_RESOURCES;
        foreach (int[] c in costs) res[c[0]] = (long)res[c[0]] - c[1];
        if (from != null) city[from][id] = (int)city[from][id] - num;
        JsonArray actions = World["svr_action_list"].AsArray();
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), time = Math.Max(1, GetInt(q, "key2"));
        long aid = actions.Select(a => (long)a["basic"][0]).DefaultIfEmpty(1000).Max() + 1;
        // basic as Action_basic lays it out; param [troop, count] as ActionModel.ParseActionParam reads it
        actions.Add(new JsonObject {
            ["basic"] = new JsonArray(aid, (int)Player["uid"], 0, 0, 0, 0, 0, now, time, now + time, category, 0, 0, 0, 0, 0, 0),
            ["param"] = new JsonArray(id, num), ["name_info"] = NameInfo() });
        return Send(answer, "svr_city_list", "svr_action_list", "svr_login");
    }

    // A training or a healing whose time is up (SettleActions) puts its troops into the city.
    void FinishAction2(JsonNode a) {
        JsonNode troops = World["svr_city_list"][0]["troop"];
        int id = (int)a["param"][0];
        troops[id] = (int)troops[id] + (int)a["param"][1];
    }

    void FinishAction6(JsonNode a) {
        FinishAction2(a);
    }

    // A training or a healing cancelled (action_cancel): its resources come back, and a healing's wounded to the hospital.
    void CancelAction2(JsonNode a) {
        TroopsBack(a, "troop", null);
    }

    void CancelAction6(JsonNode a) {
        TroopsBack(a, "heal_troop", "hos_troop");
    }

    void TroopsBack(JsonNode a, string config, string to) {
        int id = (int)a["param"][0], num = (int)a["param"][1];
        HGive(Config["op_game_data"][config][id]["r"]["r0"][0]["a1"].AsArray(), num);
        if (to != null) HCity[to][id] = (int)HCity[to][id] + num;
    }
}
