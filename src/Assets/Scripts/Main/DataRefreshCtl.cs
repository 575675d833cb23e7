/*
 * Keeps the client's cached server data fresh by scheduling timed re-requests and reacting to the
 * data messages that come back. Init registers handlers on MsgManager. When a response updates a
 * table, its handler reads the model, works out the next due time and hands it to SetNearestTimer
 * under a fixed slot (0, 6, 7, 8 or 10). When that timer fires, the matching Refresh* method sends
 * an async request, whose reply triggers the handler again, so each feed keeps itself going.
 * Failed requests re-arm their own slot after dataRefreshInterval. Response headers also resync
 * the game clock to server time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


public class DataRefreshCtl
{
    /// <summary>
    /// Last force value sent to Game Center. It starts at 0, so a force of 0 is not reported until
    /// it changes and then comes back.
    /// </summary>
    static long lastScore;
    /// <summary>
    /// Clock resync is skipped for responses whose cost_time is at or above this value. A slow
    /// round trip would make the server time stale.
    /// </summary>
    static float timeSyncLimit = 1.5f;
    /// <summary>
    /// Retry delay added to the current game time when a request fails.
    /// </summary>
    public static int dataRefreshInterval = 4;

    /// <summary>
    /// Must run before any responses arrive, or the first replies go unhandled and no refresh
    /// timers ever start.
    /// </summary>
    public static void Init()
    {
        //有action 消息返回才触发此 callback
        MsgManager.AddListener("system:action_res_header_update", action_res_header_update);
        MsgManager.AddListener("data:action_svr_login_update", action_svr_login_update);
        MsgManager.AddListener("data:action_svr_action_list_update",
            action_svr_action_list_update);
        MsgManager.AddListener("data:action_svr_map_update", action_svr_map_update);

        MsgManager.AddListener(MsgHelper.Action("data", "action_op_maintain_update"),
            action_op_maintain_update);
        MsgManager.AddListener(MsgHelper.Action("system", "action_request_err"), action_request_err);
        MsgManager.AddListener("data:action_op_iap_sale_update", action_iap_promote_update);
        MsgManager.AddListener("data:action_svr_chat_update", action_chat_update);
        MsgManager.AddListener("data:action_op_event_update", action_event_update);
        MsgManager.AddListener("data:svr_chat_change", action_chat_change_update);
    }

    /// <summary>
    /// Each handled protocol id re-arms its own slot with the refresh that sends the same request
    /// again, so a failure does not end that feed. Ids not listed here are ignored and their feed
    /// stops until something else schedules it.
    /// </summary>
    static void action_request_err(System.Collections.Hashtable msg)
    {
        NetParam net_param = (NetParam)msg["net_param"];
        if (net_param != null)
        {
            int msg_type = net_param.protocol_id;
            switch (msg_type)
            {
                case 0:
                    // Example: a failure at game time 1000 schedules RefreshBase for 1004. It only
                    // replaces an existing slot-0 timer that is due later.
                    SetNearestTimer(0,
                                    TimerManager.GameTime() + dataRefreshInterval, RefreshBase);
                    break;
                case 6:
                    SetNearestTimer(6,
                                    TimerManager.GameTime() + dataRefreshInterval, RefreshUpdate);
                    break;
                case 7:
                    SetNearestTimer(7, TimerManager.GameTime() + dataRefreshInterval, RefreshIapPromote);
                    break;
                case 8:
                    SetNearestTimer(8, TimerManager.GameTime() + dataRefreshInterval, RefreshChat);
                    break;
                case 10:
                    SetNearestTimer(10, TimerManager.GameTime() + dataRefreshInterval, RefreshEvent);
                    break;
            }
        }
    }

    static void action_request_suc(System.Collections.Hashtable msg)
    {
        NetParam net_param = (NetParam)msg["net_param"];
        if (net_param != null)
        {
            int msg_type = net_param.protocol_id;
            switch (msg_type)
            {
                case 0:
                    action_svr_login_update(msg);
                    action_svr_action_list_update(msg);
                    break;
            }
        }
    }
    //base已移到登录
    static void RefreshBase(System.Collections.Hashtable msg)
    {
        // The protocol id (0 here) must match the case in action_request_err and the timer slot,
        // so a failure of this request re-arms this same refresh.
        MdNetParam net_param = new MdNetParam(Const.s_x_request_url,
                                              "login_get",
                                              0,
                                              true,
                                              false);
        NetProtocol.AsyncRequest(net_param);
    }
    //update设定
    static void RefreshUpdate(System.Collections.Hashtable msg)
    {
        MdNetParam net_param = new MdNetParam(Const.s_common_request_url,
                                              "update",
                                              6,
                                              true,
                                              false);
        NetProtocol.AsyncRequest(net_param);

    }

    //促销设定
    static void RefreshIapPromote(System.Collections.Hashtable msg)
    {
        MdNetParam net_param = new MdNetParam(Const.s_common_request_url, "iap_promote", 7, true, false);
        NetProtocol.AsyncRequest(net_param);
    }

    //chat取
    static void RefreshChat(System.Collections.Hashtable msg)
    {
        // The request is built by ChatModel. Its protocol id is expected to be 8 for the retry in
        // action_request_err to pick it up.
        MdNetParam net_param = ChatModel.RequestGetMessage();
        NetProtocol.AsyncRequest(net_param);
    }

    //event
    static void RefreshEvent(System.Collections.Hashtable msg)
    {
        MdNetParam net_param = EventModel.RequestGetEvent();
        NetProtocol.AsyncRequest(net_param);
    }

    /// <summary>
    /// A game time of 0 means the clock was never set, so the first header is always taken whatever
    /// its cost. After that, only fast responses may move the clock.
    /// </summary>
    public static void action_res_header_update(System.Collections.Hashtable msg)
    {
        DataTable data_table = DataManager.GetTable("res_header");
        if (data_table != null)
        {
            NetParam net_param = (NetParam)msg["net_param"];
            if (TimerManager.GameTime() == 0)
            {
				TimerManager.SetGameTime(data_table.server_time);
            }
            else if (net_param.cost_time < timeSyncLimit)
            {
				TimerManager.SetGameTime(data_table.server_time);
            }
        }
        else
        {
            Debuger.LogError("[action_res_header_update]: error. header not exist.");
        }
    }

    public static void action_svr_login_update(System.Collections.Hashtable msg)
    {
        //base更新时间
        long next_time = TimerManager.GameTime() + Const.MIN_INTERVAL;
        SetNearestTimer(0, next_time, RefreshBase);

        //每日任務で、complate_time以下のときに題数が増える、実行中はcopmlate_timeが減る
        //つまりcomplate_timeまでmsgを送らないと任務はまだ終わらないので、remainの残り時間が減らない
        //そこでcomplate_timeまでtimerを入れて、timerが接続を通知の時に、実行中表示を終了する
        long qtime1 = QuestModel.GetTimeQuestRunningEndTime(1);
        // -1 means no running quest of that type. End times already passed are skipped, so no
        // timer is set in the past.
        if (qtime1 != -1 && qtime1 > TimerManager.GameTime())
        {
            // This shares slot 0 with RefreshBase. If the quest ends first, the lambda replaces
            // RefreshBase, so it both broadcasts and refreshes base itself to keep the base feed
            // alive.
            SetNearestTimer(0, qtime1, (System.Collections.Hashtable h1) =>
            {
                MsgManager.Broadcast(MsgHelper.Action("data", "action_daily_quest_update"), new System.Collections.Hashtable());
                RefreshBase(h1);
            });
        }
        qtime1 = QuestModel.GetTimeQuestRunningEndTime(2);
        if (qtime1 != -1 && qtime1 > TimerManager.GameTime())
        {
            SetNearestTimer(0, qtime1, (System.Collections.Hashtable h1) =>
            {
                MsgManager.Broadcast(MsgHelper.Action("data", "action_al_quest_update"), new System.Collections.Hashtable());
                RefreshBase(h1);
            });
        }

        //Game Center Report score
        if (Const.IsIOS)
        {
            var user_info = UserData.GetUserInfo();
            long score = (long)user_info.Force;
            // Only changed values are reported, so repeated login updates do not resend the same
            // score.
            if (score != lastScore)
            {
                lastScore = score;
                CGameCenter.ReportScore(score);
            }
        }

        //获得统计状态检查
        DataTable data_table = DataManager.GetTable("svr_stat");
        if (data_table != null)
        {
            JSONObject data_json = data_table.json;
            if (JSONObject.IsValid(data_json))
            {
                // The svr_stat counters decide whether a fetch is needed. A count of 0 sends no
                // mail request at all.
                if (data_json["has_mail"].longNumber > 0)
                {
                    MdNetParam net_param = MailModel.RequestLatestMail();
                    // Runs after the mail reply is stored in svr_mail_list. The sound plays only
                    // when at least one new mail was saved. action_close_mail is broadcast even
                    // when the table is missing.
                    net_param.callback = delegate(NetParam result_param)
                    {
                        DataTable receive_data_table = DataManager.GetTable("svr_mail_list");
                        if (receive_data_table != null)
                        {
                            int count = MailModel.SaveReceiveMail(receive_data_table.json);
                            if (count > 0)
                            {
                                //受信した時に音楽流れる
                                MusicManager.Play(Enum_Music.f_recieve_report.ToString(), false, 1.3f);
                            }
                        }
                        MsgManager.Broadcast(MsgHelper.Action("system", "action_close_mail"), new System.Collections.Hashtable());
                    };
                    NetProtocol.AsyncRequest(net_param);
                }

                //战报
                if (data_json["has_report"].longNumber > 0)
                {
                    MdNetParam net_param = ReportModel.RequestReport();
                    // Same flow as the mail fetch, against svr_report_list and ReportModel.
                    net_param.callback = (NetParam result_param) =>
                    {
                        DataTable receive_data_table = DataManager.GetTable("svr_report_list");
                        if (receive_data_table != null)
                        {
                            int count = ReportModel.Save(receive_data_table.json);
                            if (count > 0)
                            {
                                //受信した時に音楽流れる
                                MusicManager.Play(Enum_Music.f_recieve_report.ToString(), false, 1.3f);
                            }
                        }
                        MsgManager.Broadcast(MsgHelper.Action("system", "action_close_mail"), new System.Collections.Hashtable());
                    };
                    NetProtocol.AsyncRequest(net_param);
                }
            }
        }

        CityModel.CheckCityChange();
    }

    /// <summary>
    /// The map-action broadcast goes out before the empty check, so views redraw even when the last
    /// action was removed.
    /// </summary>
    public static void action_svr_action_list_update(System.Collections.Hashtable msg)
    {
        List<ActionDetail> action_list = ActionModel.GetAllActionDetail();
        ActionModel.CheckActionChanged(action_list);

        MsgManager.Broadcast("data:action_svr_map_action_update", new System.Collections.Hashtable());
        if (action_list.Count == 0)
        {
            return;
        }

        // Finds the earliest finishTime. Example: finish times 1200, 950 and 3000 give 950, and
        // slot 0 then fires RefreshBase at 950 if nothing earlier is pending. An empty list leaves
        // slot 0 as it was.
        long next_time = long.MaxValue;
        for (int i = 0; i < action_list.Count; ++i)
        {
            if (action_list[i].finishTime < next_time)
            {
                next_time = action_list[i].finishTime;
            }
        }

        SetNearestTimer(0,
                        next_time,
                        RefreshBase);
    }

    /// <summary>
    /// Keeps one timer per slot index and lets only an earlier (or equal) due time win. A missing
    /// timer is treated as due at long.MaxValue, so the first call always sets one. Example: slot
    /// holds 1000; a call with 1004 is dropped; a call with 990 overwrites both the time and the
    /// callback. A later request can never postpone a pending refresh, and the callback that
    /// finally fires is the one tied to the earliest time.
    /// </summary>
    static void SetNearestTimer(int index, long next_time, Callback<System.Collections.Hashtable> action)
    {
        TimerInfo timer_info = TimerManager.GetTimer(index);
        if (timer_info == null)
        {
            timer_info = new TimerInfo(long.MaxValue, null, -1);
        }

        if (next_time > timer_info.delay)
        {
            return;
        }

        timer_info.delay = next_time;
        timer_info.id = index;
        timer_info.func = action;

        TimerManager.AddTimer(timer_info);
    }

    static void action_svr_map_update(System.Collections.Hashtable msg)
    {
        DataTable data_table = DataManager.GetTable("svr_map");
        // net_param is required because MapModel.Save takes it along with the table.
        if (data_table != null && msg.ContainsKey("net_param"))
        {
            NetParam param = (NetParam)msg["net_param"];
            Debuger.LogWarning("m_seq_num: " + param.session_id);
            MapModel.Save(param, data_table.json);

            MsgManager.Broadcast("data:action_svr_map_tip_update", new System.Collections.Hashtable());
            MsgManager.Broadcast("data:action_svr_map_action_update", new System.Collections.Hashtable());
        }
    }

    //维护消息
    static void action_op_maintain_update(System.Collections.Hashtable msg)
    {
        // Polls at MENTAIN_INTERVAL, pulled in to a maintenance start or end that is still ahead.
        // Example: now 100, interval 600, start 300, end 900 gives 300. The end check leaves it
        // there because 300 is not past 900. This goes into slot 6, the update request.
        long next_time = TimerManager.GameTime() + Const.MENTAIN_INTERVAL;
        MaintainInfo maintain_info = MaintainModel.GetMaintain();
        if (TimerManager.GameTime() < maintain_info.startTime 
            && next_time > maintain_info.startTime)
        {
            next_time = maintain_info.startTime;
        }

        if (TimerManager.GameTime() < maintain_info.endTime
            && next_time > maintain_info.endTime)
        {
            next_time = maintain_info.endTime;
        }

        SetNearestTimer(6, next_time, RefreshUpdate);
    }
    //りプロモ消息
    static void action_iap_promote_update(System.Collections.Hashtable msg)
    {
        // When an active promotion ends before the default MIN_INTERVAL poll, the refresh moves to
        // its end time.
        long next_time = TimerManager.GameTime() + Const.MIN_INTERVAL;
        if (IapPromoteModel.HasIapPromote())
        {
            IapPromoteDetail detail = IapPromoteModel.GetIapProme();
            if (detail.endTime < next_time)
            {
                next_time = detail.endTime;
            }
        }
        SetNearestTimer(7, next_time, RefreshIapPromote);
    }

    //chat
    static void action_chat_update(System.Collections.Hashtable msg)
    {
        // set next update time
        ChatModel.UpdateChats();
        
        long next_time = TimerManager.GameTime() + ChatModel.GetIntervalTime();
        SetNearestTimer(8, next_time, RefreshChat);

        MsgManager.Broadcast("data:action_chat_main_update", new System.Collections.Hashtable());
    }

    static void action_chat_change_update(System.Collections.Hashtable msg)
    {
        // Requests right away instead of waiting for slot 8. RefreshChat ignores its argument, so
        // passing null is fine.
        RefreshChat(null);
    }

    static void action_event_update(System.Collections.Hashtable msg)
    {
        EventModel.UpdateEvents();
        // Same pattern as chat: update the model, then schedule the next poll from its interval in
        // slot 10.
        long next_time = TimerManager.GameTime() + EventModel.GetIntervalTime();
        SetNearestTimer(10, next_time, RefreshEvent);

        MsgManager.Broadcast("data:action_event_main_update", new Hashtable());
    }



    static void timer_daily_quest_update(System.Collections.Hashtable msg)
    {
        MsgManager.Broadcast(MsgHelper.Action("data", "action_daily_quest_update"), new Hashtable());
    }

    static void timer_al_quest_update(System.Collections.Hashtable msg)
    {
        MsgManager.Broadcast(MsgHelper.Action("data", "action_al_quest_update"), new Hashtable());
    }

    //メールタイマー
    static void timer_mail_update(NetParam result_param)
    {
        DataTable receive_data_table = DataManager.GetTable("svr_mail_list");
        if (receive_data_table != null)
        {
            int count = MailModel.SaveReceiveMail(receive_data_table.json);
            if (count > 0)
            {
                //受信した時に音楽流れる
                MusicManager.Play(Enum_Music.f_recieve_report.ToString(), false, 1.3f);
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("system", "action_close_mail"), new System.Collections.Hashtable());

    }
    //戦報タイマー
    static void timer_report_update(NetParam result_param)
    {
        DataTable receive_data_table = DataManager.GetTable("svr_report_list");
        if (receive_data_table != null)
        {
            int count = ReportModel.Save(receive_data_table.json);
            if (count > 0)
            {
                //受信した時に音楽流れる
                MusicManager.Play(Enum_Music.f_recieve_report.ToString(), false, 1.3f);
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("system", "action_close_mail"), new System.Collections.Hashtable());

    }
}
