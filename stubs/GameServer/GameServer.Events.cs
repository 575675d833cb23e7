// Part of the game server stand-in: the new player's guide, events, inspire messages.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_GUIDE_DONE = 1751, ERR_EVENT_CLAIMED = 1752;

    // A guide step (key0; the first guide, sent without it, is 1) is marked done in svr_login guide_flag.
    int guide_finish(Dictionary<string, string> q, JsonObject answer) {
        JsonArray flags = World["svr_login"]["guide_flag"].AsArray();
        int step = q.ContainsKey("key0") ? GetInt(q, "key0") : 1;
        if (flags.Any(f => (int)f == step)) return ERR_GUIDE_DONE;
        flags.Add(step);
        return Send(answer, "svr_login");
    }

    // key0 an inspire message shown: it is marked done as the guide steps are.
    int set_guide_flag(Dictionary<string, string> q, JsonObject answer) { return guide_finish(q, answer); }

    int guide_finish_stage(Dictionary<string, string> q, JsonObject answer) { return guide_finish(q, answer); }

    // The events (op_event, kept by the server as it changes with claims).
    int get_event(Dictionary<string, string> q, JsonObject answer) { return SendConfig(answer, "op_event"); }

    // eid the event, key0 what is claimed: a goal's reward (g1..g3), the rank's (r) or all (a); each one claimable once.
    int event_claim(Dictionary<string, string> q, JsonObject answer) {
        JsonNode e = Config["op_event"]["event_list"].AsObject().SelectMany(p => p.Value.AsArray())
            .FirstOrDefault(x => (long)x["event"]["id"] == GetInt(q, "eid"));
        if (e == null) return ERR_EVENT_CLAIMED;
        JsonNode ev = e["event"];
        string board = Get(q, "key0") ?? "";
        var rewards = new JsonArray();
        for (int i = 0; i < ev["goal_claim"].AsArray().Count; i++) {
            if ((board == "a" || board == "g" + (i + 1)) && (int)ev["goal_claim_able"][i] == 1 && (int)ev["goal_claim"][i] == 0) {
                ev["goal_claim"][i] = 1;
                foreach (JsonNode r in e["goal_reward"][i]["reward"].AsArray()) rewards.Add(new JsonArray((int)r["type"], (int)r["id"], (int)r["num"]));
            }
        }
        if ((board == "a" || board == "r") && (int)ev["claim_able"] == 1 && (int)ev["claim"] == 0) {
            ev["claim"] = 1;
            foreach (JsonNode r in e["top_reward"].AsArray()) rewards.Add(new JsonArray((int)r["type"], (int)r["id"], (int)r["num"]));
        }
        if (rewards.Count == 0) return ERR_EVENT_CLAIMED;
        Grant(rewards, answer);
        return SendConfig(answer, "op_event");
    }
}
