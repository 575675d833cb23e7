// Part of the game server stand-in: the world map's side (ranks, marches and their recall, moving the city).
// Ranks: types 0-3 rank the players (might, level, kills, contribution), 4-7 the alliances (might, members).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_NO_SUCH_NAME = 1901, ERR_TILE_TAKEN = 1902, ERR_MARCH_TROOPS = 1903, ERR_NO_MARCH = 1904;

    const int RANK_PAGE = 10;

    // The players (the player and World["players"]) or the alliances ranked by the type's value, highest first.
    List<JsonObject> RankRows(int type) {
        var rows = new List<JsonObject>();
        if (type < 4) {
            JsonNode self = SelfInfo();
            self["force_kill"] = Player["force_kill"]?.DeepClone();
            foreach (JsonNode p in World["players"].AsArray().Prepend(self)) {
                long value = type == 0 ? Num(p["force"]) : type == 1 ? Num(p["level"])
                    : type == 2 ? (p["force_kill"] == null ? 0 : Num(p["force_kill"])) : Num(p["contribution"]);
                rows.Add(new JsonObject { ["type"] = type, ["value"] = value, ["extra_info"] = new JsonObject {
                    ["uid"] = (int)p["uid"], ["uname"] = (string)p["uname"], ["ulevel"] = (int)p["level"], ["aid"] = (int)p["aid"],
                    ["alname"] = (string)p["alname"], ["alposition"] = (int)p["alpos"], ["force"] = Num(p["force"]) } });
            }
        } else {
            foreach (JsonNode a in World["alliances"].AsArray()) {
                long value = type == 4 ? Num(a["force"]) : Num(a["member"]);
                rows.Add(new JsonObject { ["type"] = type, ["value"] = value, ["extra_info"] = new JsonObject {
                    ["aid"] = (int)a["aid"], ["alname"] = (string)a["alname"], ["uname"] = "" } });
            }
        }
        rows = rows.OrderByDescending(r => (long)r["value"]).ToList();
        for (int i = 0; i < rows.Count; i++) rows[i]["rank"] = i + 1;
        return rows;
    }

    // key0 the rank type, key1 a name searched for, key2 the page (RANK_PAGE a page): svr_<player|alliance>_rank holds the
    // page, the player's own row and the number ranked; svr_<player|alliance>_champion the first of each of the class's types.
    int rank(Dictionary<string, string> q, JsonObject answer) {
        int type = GetInt(q, "key0"), page = Math.Max(1, GetInt(q, "key2"));
        string name = Get(q, "key1") ?? "", kind = type < 4 ? "player" : "alliance";
        List<JsonObject> rows = RankRows(type);
        JsonObject self = rows.FirstOrDefault(r => type < 4 ? (int)r["extra_info"]["uid"] == (int)Player["uid"]
            : (int)r["extra_info"]["aid"] == (int)Player["aid"]) ?? new JsonObject { ["type"] = type, ["rank"] = 0, ["value"] = 0,
            ["extra_info"] = new JsonObject { ["aid"] = 0, ["alname"] = "" } };
        if (name.Length > 0) {
            rows = rows.Where(r => ((string)r["extra_info"][type < 4 ? "uname" : "alname"]).Contains(name, StringComparison.OrdinalIgnoreCase)).ToList();
            if (rows.Count == 0) return ERR_NO_SUCH_NAME;
        }
        answer["svr_" + kind + "_rank"] = new JsonObject { ["compute_time"] = Now, ["total_num"] = rows.Count, ["self_rank"] = self.DeepClone(),
            ["rank_list"] = new JsonArray(rows.Skip((page - 1) * RANK_PAGE).Take(RANK_PAGE).Select(r => r.DeepClone()).ToArray()) };
        int first = type < 4 ? 0 : 4;
        answer["svr_" + kind + "_champion"] = new JsonObject { ["compute_time"] = Now,
            ["rank_list"] = new JsonArray(Enumerable.Range(first, 2).Select(t => RankRows(t)[0]).ToArray()) };
        return 0;
    }

    // The map tile at a coordinate id (x * 1000 + y), or null.
    JsonNode Tile(int id) {
        return World["map"]["list"].AsArray().FirstOrDefault(t => (int)t["basic"][0] == id);
    }

    // key0 the coordinate id the current city moves to, paid with the move item key2 (key1 = 0) or key1 gems;
    // a tile where something stands is refused. The city's tile on the map moves with it.
    int move_city(Dictionary<string, string> q, JsonObject answer) {
        int to = GetInt(q, "key0"), gems = GetInt(q, "key1"), item = GetInt(q, "key2");
        JsonNode city = City(q);
        if (Taken(to)) return ERR_TILE_TAKEN;
        int err = Pay(new Dictionary<string, string> { ["key1"] = gems == 0 ? item.ToString() : "-1", ["key2"] = gems.ToString() }, answer);
        if (err != 0) return err;
        return MoveCity(city, to, answer);
    }

    // The city and its tile on the map go to the coordinate id.
    int MoveCity(JsonNode city, int to, JsonObject answer) {
        JsonNode tile = Tile((int)city["basic"][1]);
        city["basic"][1] = to;
        if (tile != null) tile["basic"][0] = to;
        answer["svr_map"] = World["map"].DeepClone();
        return Send(answer, "svr_city_list", "svr_login");
    }

    // The random move (item BASE_RANDOM_MOVE): a free place up to ten tiles from the city.
    int MoveCityAtRandom(JsonObject answer) {
        JsonNode city = World["svr_city_list"][0];
        int from = (int)city["basic"][1], to;
        var random = new Random();
        do {
            to = (from / 1000 + random.Next(-10, 11)) * 1000 + from % 1000 + random.Next(-10, 11);
        } while (Taken(to));
        return MoveCity(city, to, answer);
    }

    // Something stands on the coordinate id: a tile of the map or a city.
    bool Taken(int id) {
        return Tile(id) != null || World["svr_city_list"].AsArray().Any(c => (int)c["basic"][1] == id);
    }

    const int ACTION_MARCH = 3;
    const int HERO_CAPTAIN = 7;   // HeroCrazy's HERO_CAPTAIN: the hero row's state (slot 1) while the hero leads a march

    // A march of the MarchModel type: key0 the base, key1 the seconds it takes, key2 the target's coordinate id, key3 the
    // troops by kind ("a:b:c"); the hero leading it in key4, for an attack (kick) in key6, for a transport in key5,
    // whose key4 is the resources it carries ("a:b:c", taken from the city). The troops leave the city; the march is an
    // action in svr_action_list whose param is [hero, hero exp, might, troops, research, target tile type]. Its hero, who
    // must be free (state 0), is its captain until it is home.
    int March(Dictionary<string, string> q, JsonObject answer, int type) {
        int baseId = GetInt(q, "key0"), seconds = Math.Max(1, GetInt(q, "key1")), target = GetInt(q, "key2");
        int hero = GetInt(q, type == 3 ? "key6" : type == 4 ? "key5" : "key4");
        JsonNode city = World["svr_city_list"].AsArray().FirstOrDefault(c => (int)c["basic"][0] == baseId);
        if (city == null) return ERR_NOTHING;
        int[] troops = Counts(Get(q, "key3")), carried = type == 4 ? Counts(Get(q, "key4")) : new int[0];
        JsonArray have = city["troop"].AsArray(), res = city["resource"].AsArray();
        JsonNode heroRow = HHero(hero);
        if (heroRow != null && (int)heroRow[1] != 0) return ERR_HERO_POST;
        if (troops.Sum() <= 0 || troops.Where((n, i) => n > 0 && (i >= have.Count || (int)have[i] < n)).Any()) return ERR_MARCH_TROOPS;
        if (carried.Where((n, i) => n > 0 && (i >= res.Count || (long)res[i] < n)).Any()) return ERR_NO_RESOURCE;
        for (int i = 0; i < troops.Length; i++) if (troops[i] > 0) have[i] = (int)have[i] - troops[i];
        for (int i = 0; i < carried.Length; i++) if (carried[i] > 0) res[i] = (long)res[i] - carried[i];
        if (heroRow != null) heroRow[1] = HERO_CAPTAIN;
        JsonNode tile = Tile(target);
        JsonArray actions = World["svr_action_list"].AsArray();
        long id = new[] { "svr_action_list", "svr_p_action_list", "svr_al_action_list" }.SelectMany(t => World[t].AsArray())
            .Select(a => (long)a["basic"][0]).DefaultIfEmpty(0).Max() + 1;
        actions.Add(new JsonObject {
            ["basic"] = new JsonArray(id, (int)Player["uid"], baseId, 0, (int)city["basic"][1], target, 0, Now, seconds, Now + seconds, ACTION_MARCH, type, 0, 0, 0, 0, 0),
            ["param"] = new JsonArray(hero, heroRow == null ? 0 : (int)heroRow[2], troops.Sum(), new JsonArray(troops.Select(n => (JsonNode)n).ToArray()),
                new JsonArray(), tile == null ? 100 : (int)tile["basic"][2]),
            ["name_info"] = NameInfo(tile == null ? "" : (string)tile["basic"][18]) });
        return Send(answer, "svr_action_list", "svr_city_list", "svr_hero_list");
    }

    static int[] Counts(string value) {
        return (value ?? "").Split(':').Select(t => int.TryParse(t, out int n) ? n : 0).ToArray();
    }

    int scout(Dictionary<string, string> q, JsonObject answer) { return March(q, answer, 1); }
    int rob(Dictionary<string, string> q, JsonObject answer) { return March(q, answer, 2); }
    int kick(Dictionary<string, string> q, JsonObject answer) { return March(q, answer, 3); }
    int transport(Dictionary<string, string> q, JsonObject answer) { return March(q, answer, 4); }
    int reinforce(Dictionary<string, string> q, JsonObject answer) { return March(q, answer, 5); }
    int slaughter(Dictionary<string, string> q, JsonObject answer) { return March(q, answer, 7); }

    // key0 the march: one on its way turns back, one stationed has its troops back in their city at once.
    int march_recall(Dictionary<string, string> q, JsonObject answer) {
        JsonArray actions = World["svr_action_list"].AsArray();
        JsonNode march = actions.FirstOrDefault(a => (long)a["basic"][0] == GetInt(q, "key0") && (int)a["basic"][10] == ACTION_MARCH);
        if (march == null) return ERR_NO_MARCH;
        actions.Remove(march);
        if ((int)march["basic"][3] == 0) Stay(march, 3, Now + Num(march["basic"][8]));
        else MarchHome(march);
        return Send(answer, "svr_action_list", "svr_city_list", "svr_hero_list");
    }

    // A march whose time is up (SettleActions): one on its way turns back (basic[3] 3, returning) for as long again,
    // but a reinforcement, or an occupation (kick) of a place with no city, stays stationed at its target (basic[3] 2,
    // as ActionModel reads a march's status) with no end (the client asks for news at an action's end) until it is
    // recalled; one back home has its troops back in their city.
    void FinishAction3(JsonNode march) {
        int type = (int)march["basic"][11];
        JsonNode tile = Tile((int)march["basic"][5]);
        if ((int)march["basic"][3] != 0) MarchHome(march);
        else if (type == 5 || type == 3 && (tile == null || (int)tile["basic"][2] != 102)) Stay(march, 2, DateTimeOffset.MaxValue.ToUnixTimeSeconds());
        else Stay(march, 3, Now + Num(march["basic"][8]));
    }

    // The march goes on in the action list with that status and end.
    void Stay(JsonNode march, int status, long end) {
        march["basic"][3] = status;
        march["basic"][9] = end;
        World["svr_action_list"].AsArray().Add(march);
    }

    void MarchHome(JsonNode march) {
        JsonNode hero = HHero((int)march["param"][0]);
        if (hero != null && (int)hero[1] == HERO_CAPTAIN) hero[1] = 0;
        JsonNode city = World["svr_city_list"].AsArray().FirstOrDefault(c => (int)c["basic"][0] == (int)march["basic"][2]);
        JsonArray troops = march["param"][3].AsArray(), have = city["troop"].AsArray();
        for (int i = 0; i < troops.Count && i < have.Count; i++) have[i] = (int)have[i] + (int)troops[i];
    }
}
