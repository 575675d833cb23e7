/*
 * Keeps each server answer as named tables and tells listeners when a table changes. LoadData
 * parses a reply, stores every top-level field through SetTable, and only then broadcasts, so any
 * listener can read every table of the same answer. The header message goes out before the
 * per-table messages. One shared counter stamps every stored or touched table. UnInit empties the
 * tables and clears the login flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The named tables that models read. A server answer is one JSON object: each field is a table
// ("res_header" carries err_code and server_time), announced as "data:action_<table>_update".
public class DataManager
{
    public static bool s_use_ab = false;
    public static bool DEBUG_TEST = false;
    public static bool m_finish_login = false;
    public static bool isConnecting = false;
    public static bool isOperateIdAvaliable = false;
    public static bool enable_game_logic = true;
    public static bool CheckMaintain = true;

    private static Dictionary<string, DataTable> s_tables = new Dictionary<string, DataTable>();
    private static long s_update_count = 0;

    public static void UnInit()
    {
        s_tables.Clear();
        m_finish_login = false;
    }

    public static int LoadData(NetParam net_param)
    {
        // An answer that is not a JSON object returns -1, with nothing stored and nothing
        // broadcast.
        JSONObject answer = new JSONObject(net_param.www.text);
        if (!JSONObject.IsObject(answer))
        {
            Debuger.LogError("[LoadData]: not a json object: " + net_param.param_data);
            return -1;
        }
        int err_code = 0;
        Hashtable msg_param = new Hashtable();
        msg_param.Add("net_param", net_param);
        foreach (string key in answer.keys)
        {
            SetTable(key, answer[key]);
        }
        if (answer.HasField("res_header"))
        {
            JSONObject header = answer["res_header"];
            if (header.HasField("err_code"))
            {
                // err_code stays 0 when the header or its err_code field is missing; the caller
                // gets this value.
                err_code = (int)header["err_code"].longNumber;
            }
            MsgManager.Broadcast(MsgHelper.Action("system", "action_res_header_update"), msg_param);
        }
        // res_header is skipped here because it was already announced under "system". For example,
        // keys svr_a and res_header give "system:action_res_header_update", then
        // "data:action_svr_a_update".
        foreach (string key in answer.keys)
        {
            if (key != "res_header")
            {
                MsgManager.Broadcast(MsgHelper.Action("data", "action_" + key + "_update"), msg_param);
            }
        }
        return err_code;
    }

    public static DataTable GetTable(string name)
    {
        DataTable table;
        s_tables.TryGetValue(name, out table);
        return table;
    }

    public static void SetTable(string name, JSONObject json)
    {
        DataTable table = GetTable(name);
        if (table == null)
        {
            table = new DataTable();
            s_tables.Add(name, table);
        }
        table.json = json;
        // Pre-increment: stamps start at 1 and rise across all tables, so a later change always
        // has a larger updateTime than any earlier one.
        table.updateTime = ++s_update_count;
    }

    // A model changed the table in place: tell its readers.
    public static void UpdateTable(string name)
    {
        DataTable table = GetTable(name);
        if (table != null)
        {
            table.updateTime = ++s_update_count;
        }
        // The message goes out even when no table of that name exists, with an empty parameter
        // table instead of net_param.
        MsgManager.Broadcast(MsgHelper.Action("data", "action_" + name + "_update"), new Hashtable());
    }
}
