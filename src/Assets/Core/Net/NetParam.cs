/*
 * Holds one request's inputs (url, protocol id, flags, timeouts, callbacks) and, after sending,
 * its results (www, error, timeout, errcode, cost_time). The base ToUrl returns an empty string,
 * which NetProtoBase treats as nothing to send.
 */
using UnityEngine;
using System.Collections;

public class NetParam
{
    /// <summary>
    /// Seconds, compared against real time in Net.SendRequest.
    /// </summary>
    public float time_out = NETTIME_OUT;
    public int retry_times = 1;
    public string method;
    public string param_data;
    public int protocol_id;
    /// <summary>
    /// When set, the request is rejected or dropped whenever its protocol queue is busy or has
    /// pending requests.
    /// </summary>
    public bool abandon_request;
    /// <summary>
    /// When set, adding this request clears all pending requests of the same protocol.
    /// </summary>
    public bool arguments_abandon_result;
    public Callback<NetParam> callback;
    public Callback<NetParam> over_callback;
    public Callback<NetParam> msg_callback;
    public Callback<NetParam> abandon_callback;
    public string request_url;
    public bool session_flag;
    public bool timeout;
    public string error;
    public WWW www;
    public int errcode;
    public float cost_time;
    public int session_id;
    public int msg_id;
    public Hashtable path_param;
    public int is_login = 0;

    /// <summary>
    /// Shared by all instances. It wraps after 10000000, so ids run 1 to 10000000 and then continue
    /// from 0.
    /// </summary>
    static int s_auto_id = 0;//auto increase id.
    const int NETTIME_OUT = 15;//time out seconds.
    /// <summary>
    /// Must precede AddParam, since path_param is created here.
    /// </summary>
    public void Init(string method_, string param_data_, int process_type_ = 0, bool abandon_request_ = false, bool arg_abandon_result_ = false) 
    {
        method = method_;
        abandon_request = abandon_request_;
        arguments_abandon_result = arg_abandon_result_;
        param_data = param_data_;
        protocol_id = process_type_;
        path_param = new Hashtable();
        s_auto_id++;
        if (s_auto_id > 10000000)
        {
            s_auto_id = 0;
        }
        session_id = s_auto_id;
    }

    /// <summary>
    /// Replaces an existing value for the same name instead of throwing.
    /// </summary>
    public void AddParam(object param_name, object param_val) 
    {
        if (path_param.ContainsKey(param_name)) 
        {
            path_param.Remove(param_name);
        }
        path_param.Add(param_name, param_val);
    }
    public void SetIsLogin()
    {
        this.is_login = 1;
    }
    public void SetRetryTimes(int retry_times)
    {
        this.retry_times = retry_times;
    }
    public void SetTimeOut(int time) 
    {
        this.time_out = time;
    }

    public void SetCallBack(Callback<NetParam> callback, Callback<NetParam> over_callback)
    {
        this.callback = callback;
        this.over_callback = over_callback;
    }

    public virtual string ToUrl() 
    {
        return string.Empty;
    }
}
