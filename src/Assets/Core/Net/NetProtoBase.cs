/*
 * Adds URL building and response handling on top of Net. Both request paths set request_url
 * through ToUrl and route completion to NetOverCallBack. ToUrl uses a local protocol json file
 * when DebugJson asks for it. NetOverCallBack turns the result into a code: net_error_code for
 * transport errors or timeouts, otherwise LoadData's code. It broadcasts generic and per-protocol
 * success or error messages and then calls callback or over_callback. For session requests it also
 * stores the code for GetErrCode and broadcasts a sync message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetProtoBase : Manager
{
    public static NetProtocolHelper net_protocol_helper;
    public static string action_sync_request_err = "action_sync_request_err";
    public static string action_sync_request_suc = "action_sync_request_suc";
    public static string action_request_suc = "action_request_suc";
    public static string action_request_err = "action_request_err";
    public static int net_error_code = 10000;
    private static Dictionary<int, int> mNetErrCode = new Dictionary<int, int>();
    private static Hashtable mNetTable = new Hashtable();

    /// <summary>
    /// Stop cancels sync coroutines still running on the helper, so requests awaited through
    /// SyncRequest end without finishing.
    /// </summary>
    public static void Init()
    {
        Net.Init();
        net_protocol_helper = GetManagerObj().AddComponent<NetProtocolHelper>();
        mNetErrCode.Clear();
        net_protocol_helper.Stop();
    }

    public static void UnInit()
    {
    }

    #region node callback

    /// <summary>
    /// Returns the session id even when the URL is empty and nothing is queued; no callback fires
    /// in that case.
    /// </summary>
    public static int AsyncRequest(NetParam net_param)
    {
        net_param.request_url = ToUrl(net_param);
        
        net_param.msg_callback = NetOverCallBack;
        if (!string.IsNullOrEmpty(net_param.request_url))
        {
            Net.AsyncRequest(net_param);
        }
        return net_param.session_id;
    }

    /// <summary>
    /// Runs on net_protocol_helper so Init can cancel it; session_flag makes Net track the session
    /// it waits on.
    /// </summary>
    public static IEnumerator SyncRequest(NetParam net_param, bool immediate = true)
    {
        net_param.request_url = ToUrl(net_param);
        net_param.msg_callback = NetOverCallBack;
        net_param.session_flag = true;
        if (!string.IsNullOrEmpty(net_param.request_url))
        {
             yield return net_protocol_helper.StartCoroutine(Net.SyncRequest(net_param));
        }
        yield break;
    }

    public static float GetProgress(int netid)
    {
        return Net.GetProgress(netid);
    }

    private static void NetOverCallBack(NetParam net_param)
    {
        int ret_code = 0;
        if (net_param.error != null || net_param.timeout)
        {
            ret_code = net_error_code;
        }
        else
        {
            ret_code = LoadData(net_param);
        }
        net_param.errcode = ret_code;
        if (ret_code == 0)
        {
            Hashtable msg_param = new Hashtable();
            msg_param.Add("net_param", net_param);
            MsgManager.Broadcast(MsgHelper.Action("system", action_request_suc), msg_param);
            // Per-protocol message names append the id, e.g. protocol 12 gives
            // "action_request_suc_12".
            MsgManager.Broadcast(MsgHelper.Action("system", action_request_suc + "_" + net_param.protocol_id), msg_param);
            if (net_param.callback != null)
            {
                net_param.callback(net_param);
            }
        }
        else
        {
            Hashtable msg_param = new Hashtable();
            msg_param.Add("net_param", net_param);
            MsgManager.Broadcast(MsgHelper.Action("system", action_request_err), msg_param);
            MsgManager.Broadcast(MsgHelper.Action("system", action_request_err + "_" + net_param.protocol_id), msg_param);
            if (net_param.over_callback != null)
            {
                net_param.over_callback(net_param);
            }
        }
        
        // The stored code is written after the callbacks run, so GetErrCode reads 0 inside them.
        if (net_param.session_flag)
        {
            SetErrCode(net_param.session_id, ret_code);
            if (ret_code != 0)
            {
                Hashtable msg_param = new Hashtable();
                msg_param.Add("err_code", ret_code);
                // The sync error message carries only the code, not the request.
                MsgManager.Broadcast(MsgHelper.Action("system", action_sync_request_err), msg_param);
            }
            else
            {
                Hashtable msg_param = new Hashtable();
                msg_param.Add("net_param", net_param);
                MsgManager.Broadcast(MsgHelper.Action("system", action_sync_request_suc), msg_param);
            }
        }
    }
    #endregion

    #region private functions
    private static string ToUrl(NetParam net_param)
    {
        string url = string.Empty;
        if(DebugJson.LoadLocalJson(net_param.protocol_id))
        {
            url = "file://"+Util.GetProtocolPath() + net_param.protocol_id+".json";
            Debuger.LogWarning("[http url]: \n" + net_param.ToUrl());
        }
        else 
        {
            url = net_param.ToUrl();
        }
        
        Debuger.LogWarning("[request url]: \n" + url);
        return url;
    }

    /// <summary>
    /// Negative DataManager results become net_error_code and positive ones pass through, e.g. -1
    /// becomes 10000 and 3 stays 3.
    /// </summary>
    private static int LoadData(NetParam net_param)
    {
        if(!DebugJson.LoadLocalJson(net_param.protocol_id))
        {
            string path = Util.GetProtocolPath() + net_param.protocol_id + ".json";
            // Writes the live response to the same path ToUrl reads from when local json is
            // enabled.
            if (DataManager.DEBUG_TEST)
            {
                Debuger.LogWarning("[save response]: \n" + path);
                CFileUtil.SaveFile(path, net_param.www.text);
            }
        }
        Debuger.LogWarning("[response]: \n" + net_param.www.text);
        int ret = DataManager.LoadData(net_param);
        if (ret != 0)
        {
            Debuger.LogError("[LoadData error]: " + ret);
            if (ret < 0)
            {
                ret = net_error_code;
            }
        }
        return ret;
    }

    private static void SetErrCode(int session_id, int err_code)
    {
        if (mNetErrCode.ContainsKey(session_id)) 
        {
            mNetErrCode.Remove(session_id);
        }
        mNetErrCode.Add(session_id, err_code);
    }

    /// <summary>
    /// Returns 0 for an unknown session, the same as success; del removes the entry after reading.
    /// </summary>
    public static int GetErrCode(NetParam net_param, bool del = true)
    {
        if (mNetErrCode.ContainsKey(net_param.session_id))
        {
            int err_code = mNetErrCode[net_param.session_id];
            if (del)
            {
                mNetErrCode.Remove(net_param.session_id);
            }
            return err_code;
        }
        return 0;
    }
    #endregion
}
