/*
 * Registers the device for push notifications. After Init, the load_over and regist_user messages
 * ask NotificationUtil for a token, and TokenCallback sends it to the server with the push flag
 * and user id. A failed send waits 5 seconds on a NotiHelper coroutine and resends, and
 * game_return resets the badge count.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;

public class NotificationCtl
{
    /// <summary>
    /// Created on the first failed send and reused after that; it exists only to host the retry
    /// coroutine.
    /// </summary>
    private static NotiHelper NotiHelperScript; 

    /// <summary>
    /// Nothing here runs until Init has added these listeners.
    /// </summary>
    public static void Init()
    {
        //訂閱訊息
        MsgManager.AddListener(MsgHelper.Action("system", "load_over"), ServerNotification);
        MsgManager.AddListener(MsgHelper.Action("system", "regist_user"), ServerNotification);
        MsgManager.AddListener(MsgHelper.Action("system", "game_return"), ResetNotification);
    }
    //取得server notification token
    private static void ServerNotification(Hashtable ver)
    {
        NotificationUtil.ServerNotification(TokenCallback);
    }
    //TokenCallback
    static void TokenCallback(string token)
    {
        string apToken = token;

        MdNetParam param = new MdNetParam(Const.s_x_request_url, "apns_update", 11, false, false);
        param.AddParam("key0", apToken);
        param.AddParam("key1", UserData.GetPushNotificationFlag());
        param.AddParam("key2", UserData.GetUserId());
        //連線失敗再次傳送
        param.over_callback = delegate(NetParam param0)
        {
            if (NotiHelperScript == null)
            {
                NotiHelperScript = Manager.GetManagerObj().AddComponent<NotiHelper>();
            }
            NotiHelperScript.StartCoroutine(FailSendNotiToken(apToken));
        };

       

        NetProtocol.AsyncRequest(param);

    }
    /// <summary>
    /// 連線失敗時 過一段時間再重傳
    /// </summary>
    static IEnumerator FailSendNotiToken(string token)
    {
        // Waits 5 seconds before resending the same token with the current push flag and user id.
        yield return new WaitForSeconds(5);

        TokenCallback(token);
    }

    //重置通知的badge
    static void ResetNotification(Hashtable ver)
    {
        NotificationUtil.ResetBadgeNumber();
    }
}
