using System.Linq;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Mail, reports and chat: the mail window from the main screen's button and the chat widget, as a person uses them.
public class MailTests
{
    static void Tap(GameRun game, string node)
    {
        Assert.True(Engine.RunUntil(() => Commands.Find(node) != null, 10f), node + " is not on the screen:\n" + GameRun.Screen() + game.Output);
        game.Do("tap " + node);
    }

    static void OpenMail(GameRun game)
    {
        // the mails and reports come after the login (svr_stat asks mail_get and report_get for them); the lists show those come
        Assert.True(Engine.RunUntil(() => MailModel.GetTotalMailNum((int)MAIL_TYPE.RECEIVE) > 0 && ReportModel.GetTotalReportNum() > 0, 10f));
        Tap(game, "main_mail_btn");
        game.WaitWindow("ReportMail");
        game.Do("wait 10");
    }

    // The inbox lists the mails over pages, the newest first on a page; a mail is read, the next one shown,
    // one selected and deleted; the page before the first is not there.
    [Fact]
    public void TheInboxListsPagesReadsAndDeletes()
    {
        using (var game = new GameRun(server =>
        {
            for (int i = 3; i <= 11; i++)
            {
                server.World["mails"].AsArray().Add(JsonNode.Parse("{\"base\": [" + i + ", " + (1700001000 + i) + ", 1, 1002, \"Brenna\", 0, 1], \"to\": \"Commander\", \"text\": {\"title\": \"Old news " + i + "\", \"content\": \"News " + i + "\"}}"));
            }
        }))
        {
            OpenMail(game);
            game.WaitText("1/2");
            game.WaitText("Supplies");
            Assert.NotNull(Commands.Find("0_d_2_d_mail_item"));
            game.Do("tap mail_forward_page_button");
            game.WaitText("1/2");
            game.Do("tap mail_next_page_button");
            game.WaitText("2/2");
            game.WaitText("Welcome");
            game.Do("tap mail_forward_page_button");
            game.WaitText("1/2");

            Tap(game, "0_d_2_d_mail_item");
            game.WaitText("Your supplies have arrived.");
            Assert.Equal("Gwen", GameRun.Text("ReportMail", "mail_detail_sender"));
            game.Do("tap mail_detail_next_button");
            game.WaitText("News 11");
            game.Do("tap mail_detail_back_button");
            Assert.True(Engine.RunUntil(() => Commands.Find("0_d_2_d_mail_item") != null, 10f));
            Assert.True(Engine.RunUntil(() => Commands.Find("0_d_2_d_mail_item/mail_unread") == null, 10f));
            Assert.NotNull(Commands.Find("2_d_10_d_mail_item/mail_unread"));

            game.Do("tap 1_d_11_d_mail_item/select_root/item_click_under");
            game.Do("wait 5");
            game.Do("tap mails_delete_button");
            Assert.True(Engine.RunUntil(() => Commands.Find("1_d_10_d_mail_item") != null, 10f), GameRun.Screen());
            Assert.DoesNotContain("\"Old news 11\"", GameRun.Screen());
        }
    }

    // A mail is written and sent, and shows in the sent list; a reply is addressed to the sender;
    // an empty text is refused on the device, an unknown receiver by the server.
    [Fact]
    public void AMailIsWrittenSentAndRepliedTo()
    {
        using (var game = new GameRun())
        {
            OpenMail(game);
            Tap(game, "mails_compost_button");
            game.WaitWindow("SendMail");
            game.Do("wait 10");
            game.Do("type mail_reciever_insert Brenna");
            game.Do("tap mail_send_button");
            game.WaitText("The mail is empty.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");

            game.Do("type mail_reciever_insert Nobody");
            game.Do("type mail_scroll_ctl Meet at dawn.");
            game.Do("tap mail_send_button");
            game.WaitText("No player or alliance by that name.");
            game.Do("tap commit_btn");
            game.WaitClosed("Error");

            game.Do("type mail_reciever_insert Brenna");
            game.Do("tap mail_send_button");
            game.WaitClosed("SendMail");
            Assert.Equal("{\"to\":\"Brenna\",\"title\":\"Meet at dawn.\",\"content\":\"Meet at dawn.\"}", game.Server.World["sent"][0].ToJsonString());
            game.Do("tap mail_sent_button");
            game.WaitText("Meet at dawn.");

            game.Do("tap mail_inbox_button");
            Tap(game, "1_d_1_d_mail_item");
            game.WaitText("Welcome to the north, Commander.");
            game.Do("tap mail_detail_reply_button");
            game.WaitWindow("SendMail");
            Assert.True(Engine.RunUntil(() => GameRun.Text("SendMail", "mail_reciever_insert") == "Brenna", 10f));
        }
    }

    // The reports, all and outgoing; a battle report's detail with its gains and the one before, a scout report with its findings;
    // a transport report with its load, and one turned back, which holds nothing; Faelan's scouts, who came before them all;
    // a mail about Faelan's attack on the city goes to Faelan.
    [Fact]
    public void ReportsAreListedByKindAndRead()
    {
        using (var game = new GameRun(server =>
        {
            JsonNode scouted = server.World["reports"][2].DeepClone();
            scouted["base"] = JsonNode.Parse("[6, 1700000100, 0]");
            scouted["from"] = JsonNode.Parse("[1006, 298300, 8, 0, 0]");
            scouted["to"] = JsonNode.Parse("[1001, 300300, 7, 102, 1]");
            scouted["name_info"] = JsonNode.Parse("[\"Faelan\", \"Silver Hawks\", \"\", \"Commander\", \"Iron Wolves\", \"\"]");
            server.World["reports"].AsArray().Insert(0, scouted);
        }))
        {
            OpenMail(game);
            game.Do("tap report_button");
            game.WaitText("You held your city against Faelan from X:298 Y:300.");
            game.WaitText("Your camp at Lumber camp (X:301 Y:302) was turned back.");
            game.Do("tap in_comming_button");
            game.WaitText("Faelan from X:298 Y:300 scouted you.");
            game.Do("tap out_going_button");
            Assert.True(Engine.RunUntil(() => !GameRun.Screen().Contains("Faelan from"), 10f));
            game.WaitText("You attacked Corvin at X:299 Y:301.");

            Tap(game, "1_d_2_d_report_item");
            game.WaitText("X:299 Y:301");
            Assert.Equal("You attacked Corvin at X:299 Y:301.", GameRun.Text("ReportMail", "report_detail_desc"));
            Assert.Equal("Wood 500, Silver 200, Iron 0, Stone 0", ReportRows());
            game.Do("tap report_detail_previous_button");
            game.WaitText("You scouted Faelan at X:298 Y:300.");
            Assert.Equal("Wood 3000, Silver 1500, Iron 800, Stone 200, Castle Lv.5, Sawmill Lv.2, Farming Lv.1, Drill Lv.2, Militia 40, Archer 10", ReportRows());
            game.Do("tap report_detail_back_button");
            Assert.True(Engine.RunUntil(() => Commands.Find("0_d_3_d_report_item") != null, 10f));
            Assert.True(Engine.RunUntil(() => Commands.Find("0_d_3_d_report_item/report_unread") == null, 10f));

            game.Do("tap reports_all_button");
            Tap(game, "4_d_5_d_report_item");
            game.WaitText("Your transport reached Brenna at X:300 Y:301.");
            Assert.Equal("Wood 1000, Silver 500, Iron 0, Stone 0", ReportRows());
            game.Do("tap report_detail_previous_button");
            game.WaitText("Your camp at Lumber camp (X:301 Y:302) was turned back.");
            Assert.Equal("", ReportRows());

            game.Do("tap report_detail_back_button");
            Tap(game, "0_d_4_d_report_item");
            Tap(game, "report_detail_mail_button");
            game.WaitWindow("SendMail");
            Assert.True(Engine.RunUntil(() => GameRun.Text("SendMail", "mail_reciever_insert") == "Faelan", 10f), GameRun.Screen());
        }
    }

    // The world chat shows the lines and sends one and a whisper; an empty line is not sent;
    // the alliance tab shows the alliance's lines.
    [Fact]
    public void WorldAndAllianceChat()
    {
        using (var game = new GameRun())
        {
            Tap(game, "main_chat_world_btn");
            game.WaitWindow("Chat");
            game.WaitText("Hello, north!");
            game.Do("type world_input  ");
            game.Do("tap world_send_btn");
            game.Do("wait 1s");
            Assert.Single(game.Server.World["chat"]["global_list"].AsArray());

            game.Do("type world_input Good day");
            game.Do("tap world_send_btn");
            Assert.True(Engine.RunUntil(() => game.Server.World["chat"]["global_list"].AsArray().Count == 2, 10f));
            game.WaitText("Good day");
            game.Do("type world_input /Brenna psst");
            game.Do("tap world_send_btn");
            Assert.True(Engine.RunUntil(() => game.Server.World["chat"]["global_list"].AsArray().Count == 3, 10f));
            JsonNode whisper = game.Server.World["chat"]["global_list"][2];
            Assert.Equal("psst", (string)whisper[3]);
            Assert.Equal("Brenna", (string)whisper[8]);
            Assert.Equal(1, (int)whisper[7]);
            game.Do("wait 4s");
            string screen = GameRun.Screen();
            Assert.True(Regex.Matches(screen, "message \"Good day\"").Count == 1 && Regex.Matches(screen, "message \"Hello, north!\"").Count == 1, screen);

            game.Do("tap alliance_tab_btn");
            game.WaitText("Wolves, gather.");
        }
    }

    // The label's text at that path while it is on the screen, else null.
    static string Label(string path)
    {
        GameObject label = Commands.Find(path);
        return label == null ? null : label.GetComponent<UILabel>().text;
    }

    // The rows of a report's detail on the screen: what it holds and how much.
    static string ReportRows()
    {
        Transform list = Commands.Find("report_detail_list").transform;
        return string.Join(", ", Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i)).Where(row => row.gameObject.activeSelf)
            .Select(row => row.Find("report_detail_item_name").GetComponent<UILabel>().text + " " + row.Find("report_detail_item_num").GetComponent<UILabel>().text));
    }

    // A troop row of the report's troop detail: kind, fought, survived, killed.
    static string Row(string list, string row)
    {
        return Label(list + "/" + row + "/troops_name") + " " + string.Join(" ", new[] { "fought", "survived", "killed" }.Select(n => Label(list + "/" + row + "/troops_" + n)));
    }

    // A battle report's troop detail shows each side's troops and losses, the defenders with their reinforcement,
    // the defenders a scout found, no troops for an attack turned back, and every troop row of the next report read;
    // the incoming tab counts its own pages, and its last report, a reinforcement, has no troop button and no next one.
    [Fact]
    public void ABattleReportShowsTheTroopsAndLosses()
    {
        using (var game = new GameRun(server =>
        {
            server.World["reports"].AsArray().Add(JsonNode.Parse(
                "{\"base\": [6, 1700003000, 1], \"from\": [1001, 300300, 0, 7, 0], \"to\": [1003, 299301, 0, 102, 1], \"name_info\": [\"Commander\", \"Iron Wolves\", \"\", \"Corvin\", \"\", \"\"], \"content\": {\"result\": 2}}"));
            // Brenna's reinforcements (warType 5), incoming and older than the rest: more reports than a page holds
            for (int i = 7; i < 12; i++)
            {
                server.World["reports"].AsArray().Add(JsonNode.Parse("{\"base\": [" + i + ", " + (1700000000 + i) + ", 5], \"from\": [1002, 300301, 0, 7, 0], \"to\": [1001, 300300, 7, 102, 1], \"name_info\": [\"Brenna\", \"Iron Wolves\", \"\", \"Commander\", \"Iron Wolves\", \"\"], \"content\": {\"result\": 0, \"troop\": [20, 0], \"resource\": [0, 0, 0, 0]}}"));
            }
        }))
        {
            OpenMail(game);
            game.Do("tap report_button");
            Tap(game, "0_d_4_d_report_item");
            game.WaitText("You held your city against Faelan from X:298 Y:300.");
            game.Do("tap report_detail_troop_button");
            game.WaitWindow("ReportViewDetail");
            Assert.True(Engine.RunUntil(() => Label("defend_detail_troops_list/01/user_name") == "Brenna", 10f), GameRun.Screen() + game.Output);
            Assert.Equal("Faelan's army", Label("attkers_title_user"));
            Assert.Equal("Militia 60 5 55", Row("attacker_troops_list", "00"));
            Assert.Null(Commands.Find("attacker_troops_list/01"));
            Assert.Equal("Commander", Label("defender_title_user"));
            Assert.Equal("Militia 130 105 25", Row("defender_troops_list", "00"));
            Assert.Equal("Archer 60 60 0", Row("defender_troops_list", "01"));
            Assert.Equal(new[] { "40", "35", "5" }, new[] { "fought", "survived", "killed" }.Select(n => Label("defend_detail_troops_list/01/user_troop_info/user_" + n)));

            game.Do("tap ReportViewDetail_uiwindow/items_close_button");
            game.WaitClosed("ReportViewDetail");
            game.Do("tap report_detail_next_button");
            game.WaitText("You scouted Faelan at X:298 Y:300.");
            game.Do("tap report_detail_troop_button");
            Assert.True(Engine.RunUntil(() => Row("defender_troops_list", "00") == "Militia 40 40 0 / 0", 10f), GameRun.Screen() + game.Output);
            Assert.Equal("Archer 10 10 0 / 0", Row("defender_troops_list", "01"));
            game.Do("tap ReportViewDetail_uiwindow/items_close_button");
            game.WaitClosed("ReportViewDetail");
            game.Do("tap report_detail_next_button");
            game.WaitText("The attack on Corvin at X:299 Y:301 was turned back.");
            Assert.Null(Commands.Find("report_detail_troop_button"));
            game.Do("tap report_detail_next_button");
            game.WaitText("You attacked Corvin at X:299 Y:301.");
            game.Do("tap report_detail_troop_button");
            Assert.True(Engine.RunUntil(() => Row("attacker_troops_list", "01") == "Archer 50 50 0", 10f), GameRun.Screen() + game.Output);
            Assert.Equal("Militia 80 20 60 / 0", Row("defender_troops_list", "00"));

            // the incoming tab's pages and its last report, a reinforcement, whose troops the troop window does not draw
            game.Do("tap ReportViewDetail_uiwindow/items_close_button");
            game.WaitClosed("ReportViewDetail");
            game.Do("tap report_detail_back_button");
            Tap(game, "in_comming_button");
            Assert.True(Engine.RunUntil(() => Commands.Find("5_d_7_d_report_item") != null, 10f));
            Assert.Equal("1/1", Label("report_page_label"));
            game.Do("tap 5_d_7_d_report_item");
            game.WaitText("Brenna sent reinforcements from X:300 Y:301.");
            Assert.Null(Commands.Find("report_detail_troop_button"));
            Assert.Null(Commands.Find("report_detail_next_button"));
        }
    }
}
