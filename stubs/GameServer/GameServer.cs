// A stand-in for the game's server: a plain HTTP server on 127.0.0.1 that answers the client's GET
// requests from one world kept in memory (seeded from world.json beside it) and the op_* config
// tables read from src/Resources/op. No game rules beyond what the client needs, no persistence, no auth.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public partial class GameServer {
    // err_code values; their texts are op_doc_data's err_info.
    public const int ERR_BAD_NAME = 1001, ERR_NAME_TAKEN = 1002, ERR_NOT_ENOUGH = 1003, ERR_NOTHING = 1004, ERR_NO_PLAYER = 1005;

    readonly HttpListener listener = new HttpListener();
    readonly object gate = new object();

    public int Port { get; private set; }
    public string Url { get { return "http://127.0.0.1:" + Port + "/?"; } }
    public string ConfigPath { get; private set; }
    // The world: svr_* tables of the player in the shape the client reads, and "players", "alliances",
    // "mails", "reports", "chat", "map", "servers".
    public JsonObject World { get; private set; }
    // The op_* tables by name, sent with login_get (and op_maintain with update).
    public Dictionary<string, JsonNode> Config { get; } = new Dictionary<string, JsonNode>();
    // The commands received, in order: a copy, as the server adds to them on its own thread.
    public List<string> Commands { get { lock (gate) return new List<string>(commands); } }
    readonly List<string> commands = new List<string>();

    public static GameServer Start(int port, string worldPath = null, string configPath = null) {
        var server = new GameServer();
        server.Load(worldPath ?? Path.Combine(AppContext.BaseDirectory, "world.json"),
            configPath ?? Environment.GetEnvironmentVariable("GAME_CONFIG_PATH") ?? FindConfig());
        server.Port = port;
        server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true, Name = "GameServer" }.Start();
        return server;
    }

    public static int FreePort() {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public void Stop() {
        if (listener.IsListening) listener.Stop();
        listener.Close();
    }

    // The seed's time: its allies' actions (svr_al_action_list, the alliance's help list) take minutes, as the game's do, and
    // are written as under way at this time; the load moves them to now.
    const long SEED_TIME = 1700000000;

    void Load(string worldPath, string configPath) {
        World = JsonNode.Parse(File.ReadAllText(worldPath)).AsObject();
        foreach (JsonNode action in World["svr_al_action_list"].AsArray()) {
            foreach (int i in new[] { 7, 9 }) action["basic"][i] = Num(action["basic"][i]) + Now - SEED_TIME;
        }
        ConfigPath = configPath;
        if (configPath == null || !Directory.Exists(configPath)) {
            Console.Error.WriteLine("[GameServer] no op_* config folder (set GAME_CONFIG_PATH): " + configPath);
            return;
        }
        foreach (string file in Directory.GetFiles(configPath, "op_*.json").OrderBy(f => f))
            Config[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file));
    }

    static string FindConfig() {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
            foreach (string sub in new[] { "src/Resources/op", "Resources/op" }) {
                string path = Path.Combine(dir.FullName, sub);
                if (Directory.Exists(path)) return path;
            }
        }
        return null;
    }

    void Serve() {
        while (listener.IsListening) {
            HttpListenerContext context;
            try { context = listener.GetContext(); } catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Reply(context));
        }
    }

    void Reply(HttpListenerContext context) {
        try {
            string raw = context.Request.RawUrl ?? "";
            int q = raw.IndexOf('?');
            byte[] body = Encoding.UTF8.GetBytes(Answer(q < 0 ? "" : raw.Substring(q + 1)));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        } catch (Exception e) {
            Console.Error.WriteLine("[GameServer] " + e);
            try { context.Response.StatusCode = 500; } catch (Exception) { }   // the answer may be under way already
        } finally {
            try { context.Response.Close(); } catch (Exception) { }
        }
    }

    // The query is sent flat and not encoded as a whole: "request=lrct=10&reqno=1&...&command=x&key0=...".
    public static Dictionary<string, string> ParseQuery(string query) {
        var result = new Dictionary<string, string>();
        foreach (string pair in query.Split('&')) {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string name = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? "" : pair.Substring(eq + 1);
            result[name] = Uri.UnescapeDataString(value.Replace('+', ' '));
        }
        return result;
    }

    // One request: the answer is one JSON object whose fields are tables, res_header first.
    public string Answer(string query) {
        Dictionary<string, string> q = ParseQuery(query);
        string command = Get(q, "command");
        lock (gate) {
            commands.Add(command);
            var answer = new JsonObject { ["res_header"] = new JsonObject {
                ["err_code"] = 0, ["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() } };
            int err = Handle(command, q, answer);
            if (err != 0) {
                JsonNode header = answer["res_header"];
                answer.Clear();
                header["err_code"] = err;
                answer["res_header"] = header;
            }
            return answer.ToJsonString();
        }
    }

    int Handle(string command, Dictionary<string, string> q, JsonObject answer) {
        switch (command) {
        case "login_get": return LoginGet(q, answer);
        case "update": return Send(answer, "svr_player", "svr_login") + SendConfig(answer, "op_maintain");
        case "player_info_get": return PlayerInfoGet(q, answer);
        case "svr_get": answer["svr_list"] = World["servers"].DeepClone(); return 0;
        case "player_name_change": return PlayerNameChange(q, answer);
        case "base_name_change": return BaseNameChange(q, answer);
        case "mistery_gift_collect": return MysteryGiftCollect(answer);
        case "mail_get": answer["svr_mail_list"] = Newer(World["mails"], GetInt(q, "mid")); return 0;
        case "report_get": answer["svr_report_list"] = Newer(World["reports"], GetInt(q, "rid")); return 0;
        case "chat": return Chat(q, answer);
        case "map_get": return MapGet(q, answer);
        default:
            // the methods of the game's other parts are in GameServer.<Part>.cs, each named as its command
            System.Reflection.MethodInfo method = GetType().GetMethod(command ?? string.Empty,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (method != null) return (int)method.Invoke(this, new object[] { q, answer });
            Console.WriteLine("[GameServer] no method for command '" + command + "': answered res_header only");
            return 0;
        }
    }

    int LoginGet(Dictionary<string, string> q, JsonObject answer) {
        SettleActions();
        foreach (var pair in World) {
            if (pair.Key.StartsWith("svr_")) answer[pair.Key] = pair.Value.DeepClone();
        }
        World["svr_tips"] = new JsonArray();   // a tip is told once
        JsonObject alliance = Alliance((int)Player["aid"]);
        if (alliance != null) {
            answer["svr_alliance"] = AllianceState(alliance);
            answer["svr_al_info"] = alliance.DeepClone();
        }
        answer["svr_mail_list"] = Newer(World["mails"], GetInt(q, "mid"));
        answer["svr_report_list"] = Newer(World["reports"], GetInt(q, "rid"));
        answer["svr_stat"] = new JsonObject {
            ["has_mail"] = answer["svr_mail_list"].AsArray().Count,
            ["has_report"] = answer["svr_report_list"].AsArray().Count };
        // the lines come from the chat method (newer than the client's gtime/atime); this starts its polling
        answer["svr_chat"] = new JsonObject { ["push_list"] = World["chat"]["push_list"].DeepClone() };
        foreach (var pair in Config) answer[pair.Key] = pair.Value.DeepClone();
        return 0;
    }

    int PlayerInfoGet(Dictionary<string, string> q, JsonObject answer) {
        int uid = GetInt(q, "key0");
        JsonNode info = uid == (int)Player["uid"] ? SelfInfo()
            : World["players"].AsArray().FirstOrDefault(p => (int)p["uid"] == uid)?.DeepClone();
        if (info == null) return ERR_NO_PLAYER;
        answer["svr_player_info_list"] = new JsonArray(info);
        return 0;
    }

    int PlayerNameChange(Dictionary<string, string> q, JsonObject answer) {
        string name = (Get(q, "key0") ?? "").Trim();
        if (!GoodName(name)) return ERR_BAD_NAME;
        bool taken = World["players"].AsArray().Any(p => string.Equals((string)p["uname"], name, StringComparison.OrdinalIgnoreCase));
        if (taken) return ERR_NAME_TAKEN;
        int err = Pay(q, answer);
        if (err != 0) return err;
        Player["name"] = name;
        // the name follows where the world keeps it: the player's map tiles (basic[8]), their actions' name_info and an
        // alliance they lead
        int uid = (int)Player["uid"];
        foreach (JsonNode tile in World["map"]["list"].AsArray().Where(t => (int)t["basic"][6] == uid)) tile["basic"][8] = name;
        foreach (JsonNode action in World["svr_action_list"].AsArray().Where(a => a["name_info"] != null)) action["name_info"][0] = name;
        foreach (JsonNode a in World["alliances"].AsArray().Where(a => (int)a["oid"] == uid)) a["oname"] = name;
        answer["svr_map"] = World["map"].DeepClone();
        return Send(answer, "svr_player", "svr_login", "svr_action_list");
    }

    int BaseNameChange(Dictionary<string, string> q, JsonObject answer) {
        string name = (Get(q, "key0") ?? "").Trim();
        if (!GoodName(name)) return ERR_BAD_NAME;
        int id = GetInt(q, "key3");
        JsonArray cities = World["svr_city_list"].AsArray();
        JsonNode city = cities.FirstOrDefault(c => (int)c["basic"][0] == id || (int)c["basic"][1] == id)
            ?? cities.ElementAtOrDefault(GetInt(q, "cidx"));
        if (city == null) return ERR_NOTHING;
        int err = Pay(q, answer);
        if (err != 0) return err;
        city["basic"][2] = name;
        // and so do the city's tile (basic[18]) and the marches coming to it (name_info[2])
        JsonNode tile = Tile((int)city["basic"][1]);
        if (tile != null) tile["basic"][18] = name;
        foreach (JsonNode action in World["svr_p_action_list"].AsArray().Where(a => (int)a["basic"][5] == (int)city["basic"][1])) action["name_info"][2] = name;
        return Send(answer, "svr_city_list", "svr_p_action_list", "svr_login");
    }

    // A rename is paid with the item key1 (key1 >= 0) or key2 gems (key1 = -1).
    int Pay(Dictionary<string, string> q, JsonObject answer) {
        int item = GetInt(q, "key1"), gems = GetInt(q, "key2");
        if (item >= 0) {
            JsonObject bag = World["svr_bag"]["item_list"].AsObject();
            int own = bag[item.ToString()] == null ? 0 : (int)bag[item.ToString()];
            if (own <= 0) return ERR_NOT_ENOUGH;
            if (own == 1) bag.Remove(item.ToString()); else bag[item.ToString()] = own - 1;
            return Send(answer, "svr_bag");
        }
        JsonNode login = World["svr_login"];
        if ((int)login["gem"] < gems) return ERR_NOT_ENOUGH;
        login["gem"] = (int)login["gem"] - gems;
        return Send(answer, "svr_login");
    }

    // The gift's rewards ([type, id, count]) are granted as a quest's are (Grant).
    int MysteryGiftCollect(JsonObject answer) {
        JsonNode gift = World["svr_time_quest"]["mistery_gift"];
        JsonArray rewards = gift["reward"].AsArray();
        if (rewards.Count == 0) return ERR_NOTHING;
        Grant(rewards, answer);
        rewards.Clear();
        return Send(answer, "svr_time_quest");
    }

    // cmd 1 says a line (type 0 world, 1 alliance), numbered as the client numbers its own copy (the list's last
    // time + 1), so that the copy in the next answer is known as the one it shows; cmd 2 gets the lines newer
    // than the last the client has of each list (gtime, atime).
    int Chat(Dictionary<string, string> q, JsonObject answer) {
        JsonNode chat = World["chat"];
        if (Get(q, "cmd") == "1") {
            JsonArray list = chat[Get(q, "type") == "1" ? "group_list" : "global_list"].AsArray();
            long id = list.Select(c => (long)c[0]).DefaultIfEmpty(0).Max() + 1;
            list.Add(new JsonArray(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), (int)Player["uid"],
                (string)Player["name"], Get(q, "txt") ?? "", Get(q, "aln") ?? "", id, 0,
                Get(q, "wishper") == "1" ? 1 : 0, Get(q, "wishper_name") ?? ""));
            return 0;
        }
        long.TryParse(Get(q, "gtime"), out long gtime);
        long.TryParse(Get(q, "atime"), out long atime);
        answer["svr_chat"] = new JsonObject {
            ["global_list"] = new JsonArray(chat["global_list"].AsArray().Where(c => (long)c[0] > gtime).Select(c => c.DeepClone()).ToArray()),
            ["group_list"] = new JsonArray(chat["group_list"].AsArray().Where(c => (long)c[0] > atime).Select(c => c.DeepClone()).ToArray()),
            ["push_list"] = chat["push_list"].DeepClone() };
        return 0;
    }

    // key0 the blocks asked for, "left,right,top,bottom" each (x from left to right, y from top to bottom) joined by ';':
    // the map with the tiles (coordinate id x * 1000 + y) of those blocks.
    int MapGet(Dictionary<string, string> q, JsonObject answer) {
        var blocks = (Get(q, "key0") ?? "").Split(';').Select(b => b.Split(',').Select(n => int.TryParse(n, out int v) ? v : 0).ToArray()).ToList();
        JsonNode map = World["map"].DeepClone();
        JsonArray list = map["list"].AsArray();
        foreach (JsonNode tile in list.ToList()) {
            int x = (int)tile["basic"][0] / 1000, y = (int)tile["basic"][0] % 1000;
            if (!blocks.Any(b => b.Length == 4 && x >= b[0] && x <= b[1] && y >= b[2] && y <= b[3])) list.Remove(tile);
        }
        answer["svr_map"] = map;
        return 0;
    }

    JsonNode Player { get { return World["svr_player"]; } }

    JsonObject Alliance(int aid) {
        return aid <= 0 ? null : World["alliances"].AsArray().FirstOrDefault(a => (int)a["aid"] == aid) as JsonObject;
    }

    // svr_alliance, as AllianceModel.GetSelfAlliance reads it, from the alliance's brief.
    static JsonObject AllianceTable(JsonObject a) {
        return new JsonObject {
            ["base"] = new JsonArray((int)a["aid"], (string)a["alname"], (int)a["member"], (string)a["rank"], (string)a["desc"],
                (string)a["notice"], (int)a["contribution"], (long)a["force"], (int)a["policy"], (int)a["gift_level"], 0, (long)a["gift_point"]),
            ["al_join_req_num"] = 0, ["can_help_action_num"] = 0, ["wall_msg_num"] = 0,
            ["al_gift_can_open_num"] = 0, ["al_gift_list"] = new JsonArray(), ["can_help_action_list"] = new JsonArray() };
    }

    // The player as AllianceModel.ParseAllianceMemberDetail reads a player.
    JsonObject SelfInfo() {
        JsonObject alliance = Alliance((int)Player["aid"]);
        return new JsonObject {
            ["uid"] = (int)Player["uid"], ["aid"] = (int)Player["aid"], ["uname"] = (string)Player["name"],
            ["alname"] = alliance == null ? "" : (string)alliance["alname"], ["alpos"] = (int)Player["alpos"],
            ["utime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["level"] = (int)Player["level"], ["contribution"] = 0,
            ["force"] = (long)Player["force"], ["city_num"] = World["svr_city_list"].AsArray().Count,
            ["reinforce_point"] = 0, ["res_point"] = 0, ["res"] = 0, ["reinforce"] = 0 };
    }

    static JsonArray Newer(JsonNode list, int maxId) {
        return new JsonArray(list.AsArray().Where(m => (long)m["base"][0] > maxId).Select(m => m.DeepClone()).ToArray());
    }

    static bool GoodName(string name) {
        return name.Length >= 2 && name.Length <= 16 && name.All(c => char.IsLetterOrDigit(c) || c == ' ' || c == '_');
    }

    int Send(JsonObject answer, params string[] tables) {
        foreach (string t in tables) answer[t] = World[t].DeepClone();
        return 0;
    }

    int SendConfig(JsonObject answer, string table) {
        if (Config.TryGetValue(table, out JsonNode node)) answer[table] = node.DeepClone();
        return 0;
    }

    static string Get(Dictionary<string, string> q, string name) {
        return q.TryGetValue(name, out string v) ? v : null;
    }

    static int GetInt(Dictionary<string, string> q, string name) {
        return int.TryParse(Get(q, name), out int v) ? v : 0;
    }
}
