// Part of the game server stand-in: mail (mail_send; mail_get, report_get and chat are answered in GameServer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer {
    public const int ERR_MAIL_NO_RECEIVER = 1601, ERR_MAIL_EMPTY = 1602;

    // key0 0 to players (key1 their names, ':' between) or 1 to an alliance (key1 its name), key2 the title, key3 the text:
    // the mail goes into the world's "sent" list with each receiver found.
    int mail_send(Dictionary<string, string> q, JsonObject answer) {
        string to = Get(q, "key1") ?? "", text = Get(q, "key3") ?? "";
        if (text.Trim().Length == 0) return ERR_MAIL_EMPTY;
        string[] names = to.Split(':', StringSplitOptions.RemoveEmptyEntries);
        bool known = GetInt(q, "key0") == 1
            ? World["alliances"].AsArray().Any(a => (string)a["alname"] == to)
            : names.Length > 0 && names.All(n => World["players"].AsArray().Any(p => string.Equals((string)p["uname"], n, StringComparison.OrdinalIgnoreCase)));
        if (!known) return ERR_MAIL_NO_RECEIVER;
        if (World["sent"] == null) World["sent"] = new JsonArray();
        World["sent"].AsArray().Add(new JsonObject { ["to"] = to, ["title"] = Get(q, "key2") ?? "", ["content"] = text });
        return 0;
    }
}
