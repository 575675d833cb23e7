/*
 * Exercises DataManager and MsgManager directly, without a running game. Each test first clears
 * their static state, because listeners and tables otherwise carry over from earlier tests. The
 * first test checks how a server answer becomes tables; the second checks how a broadcast travels
 * through a forward to its callback.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// The rules every window and request rests on: a server answer becomes named tables that are announced,
// and messages reach their listeners and forwards (src/Script/DataManager.cs, src/Script/MsgManager.cs).
public class FrameworkTests
{
    static NetParam Answer(string json)
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
        File.WriteAllText(path, json);
        NetParam net_param = new NetParam();
        net_param.Init("http://127.0.0.1/?", "login_get");
        net_param.www = new WWW("file://" + path);
        // Waits up to 5 seconds for the read to finish; a result that is not ready in time is
        // returned anyway.
        Engine.RunUntil(() => net_param.www.isDone, 5f);
        return net_param;
    }

    [Fact]
    public void AnswerFillsNamedTablesAnnouncesThemAndReturnsItsErrorCode()
    {
        MsgManager.UnInit();
        DataManager.UnInit();
        Hashtable announced = null;
        // The message name is "data:action_" plus the table name; its Hashtable includes the
        // NetParam that carried the answer.
        MsgManager.AddListener("data:action_svr_player_update", (Hashtable ht) => announced = ht);

        int ok = DataManager.LoadData(Answer("{\"res_header\":{\"err_code\":0,\"server_time\":1700000000},\"svr_player\":{\"name\":\"Ann\"}}"));
        Assert.Equal(0, ok);
        Assert.Equal("Ann", DataManager.GetTable("svr_player").json["name"].str);
        Assert.Equal(1700000000L, DataManager.GetTable("res_header").server_time);
        Assert.NotNull(announced["net_param"]);
        long first = DataManager.GetTable("svr_player").updateTime;

        // An answer with a non-zero err_code still refreshes the table, so its updateTime moves
        // past the first load's, and LoadData returns 1004.
        int err = DataManager.LoadData(Answer("{\"res_header\":{\"err_code\":1004},\"svr_player\":{\"name\":\"Bo\"}}"));
        Assert.Equal(1004, err);
        Assert.True(DataManager.GetTable("svr_player").updateTime > first);
        // Text that cannot be parsed returns -1 instead of an error code.
        Assert.Equal(-1, DataManager.LoadData(Answer("not json")));
    }

    [Fact]
    public void MessageReachesCallbacksAndForwardsUntilRemoved()
    {
        MsgManager.UnInit();
        int calls = 0;
        Hashtable got = null;
        Callback<Hashtable> on_target = (Hashtable ht) => { calls++; got = ht; };
        // Broadcasting game_event is passed on to target_event, so a callback on the target is
        // reached from the source.
        MsgManager.AddListener("system:game_event", "system:target_event", false);
        MsgManager.AddListener("system:target_event", on_target);

        Hashtable sent = new Hashtable();
        // Broadcast returns true here because the forward reaches a callback, which receives the
        // very Hashtable that was sent.
        Assert.True(MsgManager.Broadcast("system:game_event", sent));
        Assert.Equal(1, calls);
        Assert.Same(sent, got);

        MsgManager.RemoveListener("system:target_event", on_target);
        // Once the target's only callback is removed the forward leads nowhere, so Broadcast
        // returns false and the count stays at 1.
        Assert.False(MsgManager.Broadcast("system:game_event", sent));
        Assert.Equal(1, calls);
        Assert.False(MsgManager.Broadcast("Nobody:action_open", sent));
    }
}
