/*
 * Bridges to Android through Unity's AndroidJavaClass and AndroidJavaObject. ServerNotification
 * runs only when GuideModel.IsClaim(1) is true. It attaches a NotiHelper, polls the current
 * activity's GetRegistar every 0.1 s until the result is non-empty, passes that to the callback
 * and then destroys the helper. Send creates the AlarmReceiver object on first use and calls its
 * static startAlarm. Notification and ResetBadgeNumber have empty bodies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotificationUtil
{
    static int badgeNumber = 0;
    private static NotiHelper s_noti_helper = null;

    public static void Notification(long id, string content, string title = "")
    {
    }

    public static void ResetBadgeNumber()
    {
    }

    public static void ResetBadgeCount()
    {
        badgeNumber = 0;
    }

    private static AndroidJavaObject _jo;
    public static void ServerNotification(Action<string> cb)
    {
        if (GuideModel.IsClaim(1) == false)
        {
           
            return;
        }
        if (s_noti_helper == null)
        { 
            s_noti_helper = Manager.GetManagerObj().AddComponent<NotiHelper>();
        }
        s_noti_helper.StartCoroutine(GetAndSendNotiToken(cb));
    }
    static IEnumerator GetAndSendNotiToken(Action<string> cb)
    {
        string regid = string.Empty;

        regid = getResigstarID();

        // If GetRegistar keeps returning an empty string, this loop never ends; a null result ends
        // it, since null does not equal string.Empty.
        while (regid == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
            regid = getResigstarID();
        }
        cb(regid);
        // After Destroy, Unity's overloaded == makes s_noti_helper compare equal to null, so the
        // next ServerNotification adds a fresh component.
        GameObject.Destroy(s_noti_helper);
    }
    public static string getResigstarID()
    {
        string rid = string.Empty;
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject obj = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            rid = obj.Call<string>("GetRegistar");
        }
        Debug.LogError("[regid]" + rid);
        return rid;
    }
    public static void Send(string title, string content, string helper, int loopType)
    {
        if (_jo == null)
        {
            _jo = new AndroidJavaObject("symera.android.notification.AlarmReceiver");
        }
        _jo.CallStatic("startAlarm", title, content, helper, loopType);
    }
    public static void CancelAll()
    {
        // _jo exists only after Send has run once, so before that CancelAll does nothing.
        if (_jo != null)
        {
            _jo.CallStatic("cancelAll");
        }
    }
}
