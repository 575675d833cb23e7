/*
 * Drives a chat window with a world tab and an alliance tab. It tracks which tab is selected and
 * splits a leading whisper prefix off typed text. It builds outgoing Chat objects for ChatModel
 * and reports results to the view through AddParam. On init it subscribes to data events, so each
 * chat update runs action_interval_update, which fetches the current tab's messages after that
 * tab's last seen timestamp. Clicking another player's message loads their details and opens a
 * member panel whose callback pushes the stored whisper name back into the send box.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

//聊天
public class ChatCtl : WindowBaseCtl
{
    /// <summary>
    /// 0 is world and 1 is alliance, as set by the tab buttons; any non-zero value takes the
    /// alliance branch when fetching.
    /// </summary>
    int m_category = 0;//当前标签类型
    /// <summary>
    /// Matches text starting with exactly one slash, then letters, digits, hyphens or underscores,
    /// then one space; "/Bob hi" matches, while "/Bob" with no space does not.
    /// </summary>
    Regex m_match_wispher = new Regex("^[/]{1}[A-Za-z0-9-_]+[ ]{1}");//密语文字匹配
    string m_wispher_name = string.Empty;//密语玩家的昵称
    /// <summary>
    /// Serves both as the lower bound passed to GetChatList and, plus one, as the chat_id of
    /// outgoing world messages.
    /// </summary>
    long m_world_max_chat_time = 0L;//服务器记录本地玩家最近的一个世界聊天时间戳
    long m_alliance_max_chat_time = 0L;//服务器记录本地玩家最近的一个联盟聊天时间戳


    public ChatCtl()
    {

    }

    public override IEnumerator action_init(Hashtable ht)
    {
        yield return StartCoroutine(base.action_init(ht));
        MsgManager.AddListener(
            MsgHelper.Action("data", "action_alliance_leave_update"),
            MsgHelper.Action("Chat", "action_alliance_leave_update"),
            true
        );
        MsgManager.AddListener(
           MsgHelper.Action("data", "action_chat_update"),
           MsgHelper.Action("Chat", "action_interval_update"),
           false
       );
    }

    public override IEnumerator action_open(Hashtable param)
    {
        yield return StartCoroutine(base.action_open(param));
        if (param.ContainsKey("status"))
        {
            // The unboxing cast needs a boxed int; any other boxed type throws
            // InvalidCastException.
            m_category = (int)param["status"];
        }
        ChatModel.SetMinIntervalTime();
        AddParam("category", m_category);
    }

    //离开联盟的回调
    private IEnumerator action_alliance_leave_update(Hashtable param)
    {
        // After leaving, the next alliance fetch starts again from timestamp zero.
        m_alliance_max_chat_time = 0L;
        yield break;
    }

    private IEnumerator action_world_tab_btn(Hashtable param)
    {
        m_category = 0;
        AddParam("category", m_category);
        yield break;
    }

    private IEnumerator action_alliance_tab_btn(Hashtable param)
    {
        m_category = 1;
        AddParam("category", m_category);
        yield break;
    }

    private IEnumerator action_world_send_btn(Hashtable param)
    {
        string message_text = (string)param["world_insert_label"];
        string wispher_name = string.Empty;
        bool is_wispher = m_match_wispher.IsMatch(message_text);
        if (is_wispher)
        {
            // The regex guarantees a space right after the name, so this finds it; for "/Bob hi",
            // space is 4, the name is Substring(1, 3) = "Bob" and the message is "hi".
            int space = message_text.IndexOf(' ');
            wispher_name = message_text.Substring(1, space - 1);
            message_text = message_text.Substring(space + 1);
        }
        // Whitespace-only text, including a whisper with nothing after the name such as "/Bob  ",
        // only raises the empty flag, and nothing is sent.
        if (string.IsNullOrEmpty(message_text.Trim()))
        {
            AddParam("empty_text", true);
        }
        else
        {
            Chat chat = new Chat();
            // The category comes from the selected tab, not from which send button was pressed.
            chat.category = m_category;
            chat.player_name = UserData.GetUserName();
            chat.palyer_game_id = UserData.GetUserId();
            chat.alliance_name = UserData.GetAllianceName();
            chat.IsSelf = true;
            chat.IsWishper = is_wispher;
            chat.WispherUserName = wispher_name;
            chat.message = message_text;
            chat.create_time = TimerManager.GameTime();
            // With no world messages fetched yet, the timestamp is 0 and the first id is 1.
            chat.chat_id = m_world_max_chat_time + 1L;
            AddParam("empty_text", false);
            AddParam("is_wispher", is_wispher);
            AddParam("wispher_name", wispher_name);
            ChatModel.SendMessage(chat);
        }
        yield break;
    }

    /// <summary>
    /// Same flow as the world send, but it reads the alliance input label and derives chat_id from
    /// the alliance timestamp.
    /// </summary>
    private IEnumerator action_alliance_send_btn(Hashtable param)
    {
        string message_text = (string)param["alliance_insert_label"];
        string wispher_name = string.Empty;
        bool is_wispher = m_match_wispher.IsMatch(message_text);
        if (is_wispher)
        {
            int space = message_text.IndexOf(' ');
            wispher_name = message_text.Substring(1, space - 1);
            message_text = message_text.Substring(space + 1);
        }
        if (string.IsNullOrEmpty(message_text.Trim()))
        {
            AddParam("empty_text", true);
        }
        else
        {
            Chat chat = new Chat();
            chat.category = m_category;
            chat.player_name = UserData.GetUserName();
            chat.palyer_game_id = UserData.GetUserId();
            chat.alliance_name = UserData.GetAllianceName();
            chat.IsSelf = true;
            chat.IsWishper = is_wispher;
            chat.WispherUserName = wispher_name;
            chat.message = message_text;
            chat.create_time = TimerManager.GameTime();
            chat.chat_id = m_alliance_max_chat_time + 1L;
            AddParam("empty_text", false);
            AddParam("is_wispher", is_wispher);
            AddParam("wispher_name", wispher_name);
            ChatModel.SendMessage(chat);
        }
        yield break;
    }

    private IEnumerator action_interval_update(Hashtable param)
    {
        if (m_category == 0)
        {
            // Only the active tab is fetched; the other tab's timestamp stays as it was until that
            // tab is active during an update.
            List<Chat> list = ChatModel.GetChatList(m_category, m_world_max_chat_time);
            if (list.Count > 0)
            {
                // The last element's timestamp becomes the new lower bound, so the next update
                // asks only for later messages; an empty list leaves it unchanged.
                m_world_max_chat_time = list[list.Count - 1].timestamp;
            }
            AddParam("chat_list", list);
        }
        else
        {
            List<Chat> list = ChatModel.GetChatList(m_category, m_alliance_max_chat_time);
            if (list.Count > 0)
            {
                m_alliance_max_chat_time = list[list.Count - 1].timestamp;
            }
            AddParam("chat_list", list);
        }
        AddParam("category", m_category);
        yield break;
    }

    //聊天栏目的聊天内容的世界子项
    private IEnumerator action__d__d_world_chat_message_item(Hashtable param)
    {
        Transform obj = (Transform)param["button"];
        // The button's object name carries the sender's id at index 0 and name at index 1.
        List<string> param_list = Util.GetParamList(obj.name);
        int user_id = UserData.GetUserId();
        // TryParse overwrites the default with 0 when parsing fails, so a non-numeric id goes on
        // as 0 rather than the local user's id.
        int.TryParse(param_list[0], out user_id);
        if (user_id == UserData.GetUserId())
        {
            yield break;
        }
        MdNetParam md = UserData.RequestUserInfo(user_id);
        // Waits for the request to finish so the error code and the loaded user info are ready on
        // the next lines.
        yield return StartCoroutine(NetProtocol.SyncRequest(md, true));
        int err = NetProtocol.GetErrCode(md, true);
        if (err == 0)
        {
            // Kept in a field because the member panel calls back later through
            // action_world_wispher_button, which has no other way to know the name.
            m_wispher_name = param_list[1];
            AllianceMemberDetail detail = UserData.GetOtherUserInfo();
            Hashtable ht = new Hashtable();
            ht.Add("member_detail", detail);
            ht.Add("type", 2);//世界聊天里看密语详情
            ht.Add("callback", MsgHelper.Action(m_cur_plugin, "action_world_wispher_button"));
            MsgManager.Broadcast(MsgHelper.Action("AllianceMemberInfo", "action_open"), ht);
        }
    }

    //密语跳转到发送框的按钮
    private IEnumerator action_world_wispher_button(Hashtable param)
    {
        AddParam("wispher_name", m_wispher_name);
        yield break;
    }

    private IEnumerator action__d__d_alliance_chat_message_item(Hashtable param)
    {
        Transform obj = (Transform)param["button"];
        List<string> param_list = Util.GetParamList(obj.name);
        int user_id = UserData.GetUserId();
        int.TryParse(param_list[0], out user_id);
        if (user_id == UserData.GetUserId())
        {
            yield break;
        }
        // The alliance list is requested again before the clicked id is checked against it.
        MdNetParam req = AllianceModel.RequestMembers();
        yield return StartCoroutine(NetProtocol.SyncRequest(req, true));
        int err = NetProtocol.GetErrCode(req, true);
        if (err == 0)
        {
            // Opens the member panel only when the lookup returns a member with the same id;
            // otherwise it shows the error text stored under code 10109.
            if (user_id == AllianceModel.GetAllianceMemberById(user_id).memberId)
            {
                m_wispher_name = param_list[1];
                Hashtable ht = new Hashtable();
                ht.Add("uid", user_id);
                ht.Add("type", 3);
                ht.Add("callback", MsgHelper.Action(m_cur_plugin, "action_alliance_wispher_button"));
                MsgManager.Broadcast(MsgHelper.Action("AllianceMemberInfo", "action_open"), ht);
            }
            else
            {
                Hashtable param_ht = new Hashtable();
                param_ht.Add("content", DocmData.GetErrorDesc(10109));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param_ht);
            }
        }
        yield break;
    }

    //密语跳转到发送框的按钮
    private IEnumerator action_alliance_wispher_button(Hashtable param)
    {
        AddParam("wispher_name", m_wispher_name);
        yield break;
    }

    private IEnumerator action_join_alliance_btn(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), null);
        // Opens the alliance window first, then closes this chat window.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    private IEnumerator action_close_btn(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    public override IEnumerator action_close(Hashtable param)
    {
        // Pairs with SetMinIntervalTime in action_open.
        ChatModel.SetMaxIntervalTime();
        Hashtable ht = new Hashtable();
        // Only the alliance timestamp is broadcast; the world timestamp stays in this controller.
        ht.Add("alliance_time", m_alliance_max_chat_time);
        MsgManager.Broadcast("data:action_chat_time_update", ht);
        yield break;
    }
}
