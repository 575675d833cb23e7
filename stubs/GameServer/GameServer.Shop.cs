// Part of the game server stand-in: gem purchases (gem_recharge, operate_gem_recharge for one sent again later) and
// the gem promotion (iap_promote). The store's payment is checked by nobody here: a recharge adds the gems it names.
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_NO_PACKAGE = 1801;

    // key0 the gems bought, key3 the store's transaction, key4 the promotion bought with it (-1 none).
    int gem_recharge(Dictionary<string, string> q, JsonObject answer) {
        int gems = GetInt(q, "key0");
        if (gems <= 0 || string.IsNullOrEmpty(Get(q, "key3"))) return ERR_NO_PACKAGE;
        World["svr_login"]["gem"] = (int)World["svr_login"]["gem"] + gems;
        JsonNode promote = Config.TryGetValue("op_iap_sale", out JsonNode sale) ? sale["promote"] : null;
        if (promote != null && Get(q, "key4") == promote["instant_id"]?.ToString()) promote["finish"] = 1;
        return Send(answer, "svr_login");
    }

    int operate_gem_recharge(Dictionary<string, string> q, JsonObject answer) {
        return gem_recharge(q, answer);
    }

    int iap_promote(Dictionary<string, string> q, JsonObject answer) {
        return SendConfig(answer, "op_iap_sale");
    }
}
