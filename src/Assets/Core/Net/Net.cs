/*
 * Runs HTTP requests through WWW with one queue per protocol id. AddRequest files a request into
 * its protocol's NetQueue. NetHelper polls GetRequest and starts a SendRequest coroutine for each
 * request that is ready. SendRequest waits for completion or timeout, calls msg_callback and then
 * SetCanRequest, which frees that queue for its next request. While a session request is in flight
 * it is stored in mSessionDic with its WWW set; once finished it is stored with www cleared.
 * GetProgress and SyncRequest read that state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Net : Manager 
{
    private static Dictionary<int, NetQueue> mNetDic = new Dictionary<int, NetQueue>();
    /// <summary>
    /// Session entries: a non-null www means in flight, a null www means finished but not yet
    /// collected.
    /// </summary>
    private static Dictionary<int, NetParam> mSessionDic = new Dictionary<int, NetParam>();
    public static NetHelper net_helper;

    /// <summary>
    /// Clears pending requests and session state, then stops any coroutines on the helper just
    /// added.
    /// </summary>
    public static int Init()
    {
        net_helper = GetManagerObj().AddComponent<NetHelper>();
        ClearRequest();
        mSessionDic.Clear();
        if (net_helper!=null)
        {
            net_helper.StopRequest();
        }
        return 0;
    }

    public static int AsyncRequest(NetParam request)
    {
        AddRequest(request);
        return request.session_id;
    }

    /// <summary>
    /// Waits only on the session entry, so it completes once SendRequest stores the param with www
    /// cleared; an abandoned add ends it at once.
    /// </summary>
    public static IEnumerator SyncRequest(NetParam net_param)
    {
        bool add_suc = Net.AddRequest(net_param);
        if (!add_suc) 
        {
            yield break;
        }
        while (!Net.GetSessionOver(net_param.session_id,true)) 
        {
            yield return null;
        }
    }


    /// <summary>
    /// Returns 0 for an unknown id, WWW progress while in flight, and 1 once finished.
    /// </summary>
    public static float GetProgress(int netid)
    {
        if (mSessionDic.ContainsKey(netid))
        {
            if (mSessionDic[netid].www != null)
            {
                return mSessionDic[netid].www.progress;
            }
            return 1.0f;
        }
        return 0.0f;
    }

    /// <summary>
    /// A finished session is removed here when del is true, so only the first caller sees true.
    /// </summary>
    private static bool GetSessionOver(int session_id,bool del = true)
    {
        if (mSessionDic.ContainsKey(session_id))
        {
            if (mSessionDic[session_id].www == null)
            {
                if (del)
                {
                    mSessionDic.Remove(session_id);
                }
                return true;
            }
            return false;
        }
        return false;
    }

    private static int SetSession(NetParam net_param)
    {
        if (mSessionDic.ContainsKey(net_param.session_id))
        {
            mSessionDic.Remove(net_param.session_id);
        }
        mSessionDic.Add(net_param.session_id, net_param);
        return 0;
    }

    /// <summary>
    /// Timeout uses real time, e.g. start 100.0 and time_out 15 trip at a frame where the time
    /// passes 115.0. The loop then exits even though the WWW is not done.
    /// </summary>
    public static IEnumerator SendRequest(NetParam net_param)
    {
        float start_time = Time.realtimeSinceStartup;
        float cur_time = start_time;
        bool is_timeout = false;
        WWW www = null;
        if (!string.IsNullOrEmpty(net_param.request_url)) 
        {
            www = new WWW(net_param.request_url);
            // Set before SetSession so the session entry reads as in flight.
            net_param.www = www;
            if(net_param.session_flag)
            {
                SetSession(net_param);
            }
            while (!www.isDone && !is_timeout) 
            {
                cur_time = Time.realtimeSinceStartup;
                if (cur_time - start_time > net_param.time_out)
                {
                    Debuger.LogError("async request time out, cost: " + (cur_time - start_time));
                    is_timeout = true;
                }
                yield return null;
            }
            if (www.error != null||is_timeout)
            {
                Debuger.LogError(Time.realtimeSinceStartup + ":[Net error]: " + net_param.request_url + " , err= " + www.error + " , time_out= " + is_timeout);
                if (www.error != null)
                {
                    
                    net_param.error = www.error;
                }
                if (is_timeout)
                {
                    net_param.timeout = is_timeout;
                }
            }
            else
            {
                net_param.www = www;
            }
        }
        else
        {
            Debuger.LogError("[Net error]: request_url null or empty");
            net_param.error = "request url empty.";
        }


        net_param.cost_time = Time.realtimeSinceStartup - start_time;
        if (net_param.msg_callback != null) 
        {
            net_param.msg_callback(net_param);
        }

        // Called after the callback, so the next request of this protocol can be dispatched only
        // after this result is handled.
        SetCanRequest(net_param);
        if (www != null && net_param.session_flag) 
        {
            // Clearing www marks the session finished for GetSessionOver and makes GetProgress
            // return 1.
            net_param.www = null;
            SetSession(net_param);
        }
        yield break;
    }

    /// <summary>
    /// Returns at most one request per ready queue per call, because GetRequest marks that queue
    /// busy.
    /// </summary>
    public static NetParam GetRequest()
    {
        foreach (KeyValuePair<int, NetQueue> kv in mNetDic)
        {            
            if (kv.Value.CanRequest())
            {
                return kv.Value.GetRequest();
            }
        }
        return null;
    }


    private static bool AddRequest(NetParam param)
    {
        int type = param.protocol_id;
        if (mNetDic.ContainsKey(type))
        {
            // Drops every pending request of this protocol and also resets its busy flag, so the
            // new one can go out even while an earlier one is still in flight.
            if(param.arguments_abandon_result)
            {
                List<NetParam> abandons = mNetDic[type].ClearRequest();
                for(int i = 0;i<abandons.Count;i++)
                {
                    if (abandons[i].abandon_callback != null)
                    {
                        abandons[i].abandon_callback(abandons[i]);
                    }
                }
            }
            else
            {
                // Drops only pending requests marked abandon_request. The new request can still be
                // rejected: if it is abandonable and the queue is busy or non-empty, its own
                // abandon_callback fires and false is returned.
                List<NetParam> abandons = mNetDic[type].ClearAbandonRequest();
                for(int i = 0;i<abandons.Count;i++)
                {
                    if (abandons[i].abandon_callback != null)
                    {
                        abandons[i].abandon_callback(abandons[i]);
                    }
                }
            }

            bool is_add_suc = mNetDic[type].AddRequest(param);
            if (!is_add_suc) 
            {
                if (param.abandon_callback != null) 
                {
                    param.abandon_callback(param);
                }
                return false;
            }
        }
        else
        {
            // A first request for a protocol goes into a new empty queue, where AddRequest always
            // succeeds.
            NetQueue q = new NetQueue();
            q.AddRequest(param);
            mNetDic.Add(type, q);
        }
        return true;
    }

    private static void SetCanRequest(NetParam param)
    {
        int type = param.protocol_id;
        if (mNetDic.ContainsKey(type))
        {
            mNetDic[type].SetCanRequest();
        }
    }

    private static void ClearRequest()
    {
        foreach (KeyValuePair<int, NetQueue> kv in mNetDic)
        {
            kv.Value.ClearRequest();
        }
    }

    private static int GetRequestNum(NetParam param)
    {
        return mNetDic[param.protocol_id].RequestNum();
    }

    /// <summary>
    /// Strips tabs, CR and LF everywhere, including inside string values, e.g. "{\n\t\"a\":1\r\n}"
    /// becomes "{\"a\":1}".
    /// </summary>
    public static string ReplaceJsonData(string json) 
    {
        json = json.Replace("\t", string.Empty);
        json = json.Replace("\n", string.Empty);
        json = json.Replace("\r", string.Empty);
        return json;
    }

}
