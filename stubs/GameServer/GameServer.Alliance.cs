// Part of the server stand-in: the alliance's methods (al_*), each named as the client's command. The player's alliance
// keeps in its World["alliances"] entry its "requests" (uids), "gifts" (al_gift_list items), "wall" (svr_wall_msg items),
// "reports" and "help" (action ids); World["helped"] holds the ally actions the player has helped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_IN_ALLIANCE = 1501, ERR_NOT_IN_ALLIANCE = 1502, ERR_NO_RIGHT = 1503, ERR_LEADER_LEAVES = 1504;

    const int LEADER = 6, MANAGER = 5, PAGE = 10;

    JsonObject MyAlliance { get { return Alliance((int)Player["aid"]); } }


    // A number as written by any part of the server (an int or a long).
    static long Num(JsonNode n) {
        return long.Parse(n.ToJsonString());
    }

    static JsonArray List(JsonObject a, string name) {
        if (a[name] == null) a[name] = new JsonArray();
        return a[name].AsArray();
    }

    IEnumerable<JsonNode> Members(int aid) {
        return World["players"].AsArray().Where(p => (int)p["aid"] == aid);
    }

    JsonNode OtherPlayer(int uid) {
        return World["players"].AsArray().FirstOrDefault(p => (int)p["uid"] == uid);
    }

    // svr_alliance, as AllianceModel.GetSelfAlliance reads it: AllianceTable's base with the president's name, the language,
    // the gifts, the actions the player can help and their counts (login_get should send the same).
    JsonObject AllianceState(JsonObject a) {
        a["member"] = MemberCount(a);
        JsonObject table = AllianceTable(a);
        JsonArray helped = World["helped"]?.AsArray() ?? new JsonArray();
        var own = World["svr_action_list"].AsArray().Select(x => Num(x["basic"][0])).ToList();
        var help = List(a, "help").Select(x => Num(x)).Where(id => own.Contains(id) || !helped.Any(h => Num(h) == id)).ToList();
        JsonArray gifts = List(a, "gifts");
        table["oname"] = (string)a["oname"];
        table["lang"] = (int)a["lang"];
        table["al_join_req_num"] = List(a, "requests").Count;
        table["can_help_action_num"] = help.Count(id => !own.Contains(id));
        table["wall_msg_num"] = List(a, "wall").Count;
        table["al_gift_can_open_num"] = gifts.Count(g => (int)g[3] == 1 && Num(g[2]) > Now);
        table["al_gift_list"] = gifts.DeepClone();
        table["can_help_action_list"] = new JsonArray(help.Select(id => (JsonNode)id).ToArray());
        return table;
    }

    // The members the world holds: the other players of the alliance, and the player if in it.
    int MemberCount(JsonObject a) {
        return Members((int)a["aid"]).Count() + ((int)Player["aid"] == (int)a["aid"] ? 1 : 0);
    }

    // An alliance as the recommended and searched lists and svr_al_info give it.
    JsonObject Brief(JsonObject a) {
        var brief = new JsonObject();
        foreach (string f in new[] { "aid", "alname", "oid", "oname", "member", "policy", "force", "desc", "notice", "lang", "gift_point" })
            brief[f] = a[f].DeepClone();
        brief["member"] = MemberCount(a);
        return brief;
    }

    // The alliance's state with svr_login, whose update the main screen's counts follow.
    int SendAlliance(JsonObject answer) {
        JsonObject a = MyAlliance;
        if (a != null) {
            answer["svr_alliance"] = AllianceState(a);
            answer["svr_al_info"] = Brief(a);
        }
        return Send(answer, "svr_player", "svr_login");
    }

    // The player's alliance for a request that needs one (and at least this post), else the refusal.
    int Mine(out JsonObject a, int post = 0) {
        a = MyAlliance;
        if (a == null) return ERR_NOT_IN_ALLIANCE;
        return (int)Player["alpos"] < post ? ERR_NO_RIGHT : 0;
    }

    void Enter(JsonNode p, JsonObject a, int post) {
        p["aid"] = (int)a["aid"];
        p["alname"] = (string)a["alname"];
        p["alpos"] = post;
        AllianceOnTiles(p, (int)a["aid"], (string)a["alname"]);
    }

    // The player's map tiles show the alliance they are in (basic[9] its id, basic[10] its name, which the tip shows).
    void AllianceOnTiles(JsonNode p, int aid, string alname) {
        foreach (JsonNode tile in World["map"]["list"].AsArray().Where(t => (int)t["basic"][6] == (int)p["uid"])) {
            tile["basic"][9] = aid;
            tile["basic"][10] = alname;
        }
    }

    int al_create(Dictionary<string, string> q, JsonObject answer) {
        string name = (Get(q, "key0") ?? "").Trim();
        if ((int)Player["aid"] > 0) return ERR_IN_ALLIANCE;
        if (!GoodName(name)) return ERR_BAD_NAME;
        JsonArray all = World["alliances"].AsArray();
        if (all.Any(x => string.Equals((string)x["alname"], name, StringComparison.OrdinalIgnoreCase))) return ERR_NAME_TAKEN;
        var a = new JsonObject {
            ["aid"] = all.Select(x => (int)x["aid"]).DefaultIfEmpty(0).Max() + 1, ["alname"] = name, ["oid"] = (int)Player["uid"],
            ["oname"] = (string)Player["name"], ["member"] = 1, ["policy"] = 0, ["force"] = Num(Player["force"]),
            ["desc"] = Get(q, "key1") ?? "", ["notice"] = "", ["lang"] = GetInt(q, "key2"), ["rank"] = "R1", ["contribution"] = 0,
            ["gift_level"] = 1, ["gift_point"] = 0L };
        all.Add(a);
        Enter(Player, a, LEADER);
        answer["svr_map"] = World["map"].DeepClone();
        return SendAlliance(answer);
    }

    int al_recommend_get(Dictionary<string, string> q, JsonObject answer) {
        int aid = (int)Player["aid"];
        answer["svr_alliance_recommended"] = new JsonObject { ["list"] = new JsonArray(
            World["alliances"].AsArray().Where(a => (int)a["aid"] != aid).Take(5).Select(a => (JsonNode)Brief(a.AsObject())).ToArray()) };
        return 0;
    }

    // key0: 0 all, 1 those that check who joins (policy 0), 2 those open to all; key1 a part of the name; pg the page.
    int al_list_get(Dictionary<string, string> q, JsonObject answer) {
        int filter = GetInt(q, "key0"), page = Math.Max(1, GetInt(q, "pg"));
        string word = Get(q, "key1") ?? "";
        var found = World["alliances"].AsArray().Where(a => (filter == 0 || ((int)a["policy"] == 0) == (filter == 1))
            && ((string)a["alname"]).Contains(word, StringComparison.OrdinalIgnoreCase)).OrderByDescending(a => Num(a["force"])).ToList();
        answer["svr_alliance_list"] = new JsonObject {
            ["total_page_num"] = Math.Max(1, (found.Count + PAGE - 1) / PAGE),
            ["list"] = new JsonArray(found.Skip((page - 1) * PAGE).Take(PAGE).Select(a => (JsonNode)Brief(a.AsObject())).ToArray()) };
        return 0;
    }

    int al_info_get(Dictionary<string, string> q, JsonObject answer) {
        JsonObject a = Alliance(GetInt(q, "key0"));
        if (a == null) return ERR_NOTHING;
        answer["svr_al_info"] = Brief(a);
        return 0;
    }

    // An alliance that checks who joins (policy 0) gets an application; another takes the player at once.
    int al_join(Dictionary<string, string> q, JsonObject answer) {
        JsonObject a = Alliance(GetInt(q, "key0"));
        if ((int)Player["aid"] > 0) return ERR_IN_ALLIANCE;
        if (a == null) return ERR_NOTHING;
        if ((int)a["policy"] == 0) {
            Player["req_al"] = (int)a["aid"];
            JsonArray requests = List(a, "requests");
            if (!requests.Any(u => (int)u == (int)Player["uid"])) requests.Add((int)Player["uid"]);
            return Send(answer, "svr_player");
        }
        Enter(Player, a, 1);
        answer["svr_map"] = World["map"].DeepClone();
        Player["req_al"] = 0;
        if (Num(World["svr_login"]["first_al_time"]) == 0) {
            // the first join's gems, as the join advantage promises them (op_game_data basic[5])
            World["svr_login"]["first_al_time"] = Now;
            World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] + (int)Config["op_game_data"]["basic"][5];
        }
        return SendAlliance(answer);
    }

    int al_leave(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        if ((int)Player["alpos"] == LEADER && Members((int)a["aid"]).Any()) return ERR_LEADER_LEAVES;
        Player["aid"] = 0;
        Player["alpos"] = 0;
        Player["alname"] = "";
        AllianceOnTiles(Player, 0, "");
        a["member"] = Members((int)a["aid"]).Count();
        return SendAlliance(answer);
    }

    int al_member_get(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        answer["svr_al_member_list"] = new JsonArray(Members((int)a["aid"]).Select(p => p.DeepClone()).Append(SelfInfo()).ToArray());
        return 0;
    }

    // A member of a lower post than the player's, who must be the leader or next to the leader.
    int Subordinate(Dictionary<string, string> q, out JsonObject a, out JsonNode member) {
        member = null;
        int err = Mine(out a, MANAGER);
        if (err != 0) return err;
        member = OtherPlayer(GetInt(q, "key0"));
        if (member == null || (int)member["aid"] != (int)a["aid"]) return ERR_NO_PLAYER;
        return (int)member["alpos"] < (int)Player["alpos"] ? 0 : ERR_NO_RIGHT;
    }

    // key2 the new post: 1 to 5 and below the player's own, unless the player leads.
    int al_pos_change(Dictionary<string, string> q, JsonObject answer) {
        int err = Subordinate(q, out JsonObject a, out JsonNode member);
        if (err != 0) return err;
        int post = GetInt(q, "key2");
        if (post < 1 || post >= LEADER || (post >= (int)Player["alpos"] && (int)Player["alpos"] != LEADER)) return ERR_NO_RIGHT;
        member["alpos"] = post;
        return al_member_get(q, answer);
    }

    int al_kick(Dictionary<string, string> q, JsonObject answer) {
        int err = Subordinate(q, out JsonObject a, out JsonNode member);
        if (err != 0) return err;
        member["aid"] = 0;
        member["alpos"] = 0;
        member["alname"] = "";
        al_member_get(q, answer);
        return SendAlliance(answer);
    }

    int al_request_get(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        answer["svr_al_request_list"] = new JsonArray(List(a, "requests")
            .Select(u => OtherPlayer((int)u)).Where(p => p != null).Select(p => p.DeepClone()).ToArray());
        return 0;
    }

    // key0: the applicants' uids joined by ':'.
    int Decide(Dictionary<string, string> q, JsonObject answer, bool accept) {
        int err = Mine(out JsonObject a, MANAGER);
        if (err != 0) return err;
        JsonArray requests = List(a, "requests");
        foreach (string one in (Get(q, "key0") ?? "").Split(':')) {
            JsonNode asked = requests.FirstOrDefault(u => ((int)u).ToString() == one);
            if (asked == null) continue;
            requests.Remove(asked);
            JsonNode p = OtherPlayer((int)asked);
            if (accept && p != null && (int)p["aid"] == 0) Enter(p, a, 1);
        }
        al_request_get(q, answer);
        return SendAlliance(answer);
    }

    int al_allow_join(Dictionary<string, string> q, JsonObject answer) {
        return Decide(q, answer, true);
    }

    int al_reject_join(Dictionary<string, string> q, JsonObject answer) {
        return Decide(q, answer, false);
    }

    // key0 0: the alliance checks who joins; 1: anyone may join.
    int al_policy_change(Dictionary<string, string> q, JsonObject answer) {
        return Change(q, answer, "policy", GetInt(q, "key0"));
    }

    int al_desc_change(Dictionary<string, string> q, JsonObject answer) {
        return Change(q, answer, "desc", Get(q, "key0") ?? "");
    }

    int al_notice_change(Dictionary<string, string> q, JsonObject answer) {
        return Change(q, answer, "notice", Get(q, "key0") ?? "");
    }

    int al_lang_change(Dictionary<string, string> q, JsonObject answer) {
        return Change(q, answer, "lang", GetInt(q, "key0"));
    }

    int Change(Dictionary<string, string> q, JsonObject answer, string field, JsonNode value) {
        int err = Mine(out JsonObject a, MANAGER);
        if (err != 0) return err;
        a[field] = value;
        return SendAlliance(answer);
    }

    int al_wall_msg_get(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        answer["svr_wall_msg"] = List(a, "wall").DeepClone();
        return 0;
    }

    int al_wall_msg_add(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        JsonArray wall = List(a, "wall");
        long id = wall.Select(m => Num(m[0])).DefaultIfEmpty(0).Max() + 1;
        wall.Insert(0, new JsonArray(id, (int)Player["uid"], Now, Num(Player["force"]), (int)Player["level"], (string)Player["name"],
            Get(q, "key0") ?? "", (int)Player["alpos"]));
        al_wall_msg_get(q, answer);
        return SendAlliance(answer);
    }

    // Its author or a manager deletes a message.
    int al_wall_msg_del(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        JsonArray wall = List(a, "wall");
        JsonNode msg = wall.FirstOrDefault(m => Num(m[0]) == GetInt(q, "key0"));
        if (msg == null) return ERR_NOTHING;
        if ((int)msg[1] != (int)Player["uid"] && (int)Player["alpos"] < MANAGER) return ERR_NO_RIGHT;
        wall.Remove(msg);
        al_wall_msg_get(q, answer);
        return SendAlliance(answer);
    }

    // The player's own running action goes on the alliance's help list.
    int al_request_help(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        int id = GetInt(q, "key0");
        if (!World["svr_action_list"].AsArray().Any(x => Num(x["basic"][0]) == id)) return ERR_NOTHING;
        JsonArray help = List(a, "help");
        if (!help.Any(h => Num(h) == id)) help.Add(id);
        return SendAlliance(answer);
    }

    // A help takes a minute off the ally's action.
    int al_help(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        var ids = AllianceState(a)["can_help_action_list"].AsArray().Select(h => Num(h)).ToList();
        int id = GetInt(q, "key0");
        return ids.Contains(id) ? Help(answer, new List<long> { id }) : ERR_NOTHING;
    }

    int al_help_all(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        var own = World["svr_action_list"].AsArray().Select(x => Num(x["basic"][0])).ToList();
        var ids = AllianceState(a)["can_help_action_list"].AsArray().Select(h => Num(h)).Where(id => !own.Contains(id)).ToList();
        return ids.Count == 0 ? ERR_NOTHING : Help(answer, ids);
    }

    int Help(JsonObject answer, List<long> ids) {
        if (World["helped"] == null) World["helped"] = new JsonArray();
        foreach (long id in ids) {
            World["helped"].AsArray().Add(id);
            JsonNode action = World["svr_al_action_list"].AsArray().FirstOrDefault(x => Num(x["basic"][0]) == id);
            if (action != null) action["basic"][9] = Num(action["basic"][9]) - 60;
        }
        Send(answer, "svr_al_action_list");
        return SendAlliance(answer);
    }

    JsonNode Gift(JsonObject a, Dictionary<string, string> q) {
        return List(a, "gifts").FirstOrDefault(g => Num(g[0]) == GetInt(q, "key0"));
    }

    // An unopened gift that has not expired gives its rewards (gems, resources or items) and its points (gift[6]) to the
    // alliance's gift points.
    int al_gift_open(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        JsonNode gift = Gift(a, q);
        if (gift == null || (int)gift[3] != 1 || Num(gift[2]) <= Now) return ERR_NOTHING;
        gift[3] = 0;
        a["gift_point"] = Num(a["gift_point"]) + Num(gift[6]);
        foreach (JsonNode r in gift[5].AsArray()) {
            int type = (int)r[0], id = (int)r[1], count = (int)r[2];
            if (type == 1) World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] + count;
            if (type == 3) World["svr_city_list"][0]["resource"][id] = Num(World["svr_city_list"][0]["resource"][id]) + count;
            if (type == 0) {
                JsonObject bag = World["svr_bag"]["item_list"].AsObject();
                bag[id.ToString()] = (bag[id.ToString()] == null ? 0 : (int)bag[id.ToString()]) + count;
            }
        }
        Send(answer, "svr_login", "svr_city_list", "svr_bag");
        return SendAlliance(answer);
    }

    // Opened and expired gifts are cleared; one still to open stays.
    int al_gift_clear(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        JsonNode gift = Gift(a, q);
        if (gift == null || !Spent(gift)) return ERR_NOTHING;
        List(a, "gifts").Remove(gift);
        return SendAlliance(answer);
    }

    int al_gift_clear_all(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        JsonArray gifts = List(a, "gifts");
        foreach (JsonNode gift in gifts.Where(Spent).ToList()) gifts.Remove(gift);
        return SendAlliance(answer);
    }

    static bool Spent(JsonNode gift) {
        return (int)gift[3] != 1 || Num(gift[2]) <= Now;
    }

    // key0: 0 all, 1 the alliance's attacks, 2 those on it; pg the page.
    int al_report_get(Dictionary<string, string> q, JsonObject answer) {
        int err = Mine(out JsonObject a);
        if (err != 0) return err;
        int type = GetInt(q, "key0"), page = Math.Max(1, GetInt(q, "pg")), aid = (int)a["aid"];
        var found = List(a, "reports").Where(r => type == 0 || (type == 1 ? (int)r["from"][3] == aid : (int)r["to"][2] == aid))
            .OrderByDescending(r => Num(r["base"][1])).ToList();
        answer["svr_al_report_list"] = new JsonObject {
            ["total_page_num"] = Math.Max(1, (found.Count + PAGE - 1) / PAGE),
            ["list"] = new JsonArray(found.Skip((page - 1) * PAGE).Take(PAGE).Select(r => r.DeepClone()).ToArray()) };
        return 0;
    }
}
