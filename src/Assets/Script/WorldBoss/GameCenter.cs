using System;
#if UNITY_ANDROID
using GooglePlayGames;
#endif
using UnityEngine;


/* GameCenter插件使用方式：
 加载完插件后:如果玩家已登录请求授权
 Social.localUser.Authenticate(result => {});
 */
public class CGameCenter : MonoBehaviour
{
    //request取值：0：排行榜，1：成就 2：授权 3：进度 4：rank 5：未操作
    static int m_gc_request = 5;
    static string m_achieve_id;
    static long m_score = 0;

    static bool g_login_done = false;
    static Action<bool> _callback;

    private static string g_login_id = string.Empty;
    private static bool g_app_starting = true;

    public static string g_leader_id = "YOUR_LEADERBOARD_ID";


    //打开google排行榜
    public static bool OpenLeaderBoard()
    {

        Debug.LogError("Google Game Center OpenLeaderBoard ");
        m_gc_request = 0;
        Social.localUser.Authenticate(GameCenterCallBack);
        return true;
    }

    //登陆
    public static bool LogIn()
    {
        Debug.LogError("Google Game Center LogIn ");

        g_app_starting = true;

        m_gc_request = 2;

        g_login_done = false;

#if UNITY_ANDROID
        PlayGamesPlatform.Activate();
#endif
        if (_callback == null)
        {
            _callback = delegate(bool success)
            {
                g_login_done = true;
                if (success)
                    Debug.LogError("Google Game Center Welcome " + Social.localUser.userName);
                else
                    Debug.LogError("Google Game Center Authentication failed.");
            };
        }
        Social.localUser.Authenticate(_callback);

        return true;
    }

    //判断登陆是否完成
    public static bool IsLogInDone()
    {
        Debug.LogError("Google Game Center IsLogInDone ");
        if (g_login_done)
            return true;
        else
            return false;
    }

    public static string GetLocalUser()
    {
        Debug.LogError("Google Game Center [GetLocalUser]:begin");
        try
        {
#if UNITY_ANDROID
            if (!AndroidSetting.IsGooglePlayServiceEnabled())
            {
                Debug.LogError("Google Game Center [Google Play Service Disabled]");
                return string.Empty;
            }
#endif
        }
        catch (AndroidJavaException ex)
        {
            Debug.LogError("Google Game Center [AndroidJavaException]" + ex.ToString());
        }

        Debug.LogError("Google Game Center [GetLocalUser]:end|" + Social.localUser.id + " |&&| " + Social.localUser.userName);

        return Social.localUser.id;
    }


    public static bool IsUserChanged()
    {
        Debug.LogError("[GameStart]:IsUserChanged");



        if (g_app_starting == true)
        {
            Debug.LogError("[GameStart] m_app_starting is true");
            g_app_starting = false;
            g_login_id = CGameCenter.GetLocalUser();
            return false;
        }

        bool ret = false;
        if (CGameCenter.GetLocalUser() != g_login_id)
        {
            Debug.LogError("[GameStart] ret is true");
            ret = true;
        }

        Debug.LogError("[GameStart]] ret1223" + ret.ToString());

        return ret;

    }
    public static void SetLastUser()
    {
        g_login_id = CGameCenter.GetLocalUser();
    }


    //上传成绩
    public static bool ReportScore(long score)
    {
        Debug.LogError("Google Game Center ReportScore");
        m_gc_request = 4;
        m_score = score;
        Social.ReportScore(m_score, g_leader_id, GameCenterCallBack);
        return true;
    }



    private static void GameCenterCallBack(bool success)
    {
        Debug.LogError("Google Game Center [GameCenterCallBack]");
        switch (m_gc_request)
        {
            case 0:
                {
                    PrintAuthenticate(success);
                    if (success)
                    {
                        Social.ShowLeaderboardUI();
                    }
                }
                break;
            case 1:
                {
                    PrintAuthenticate(success);
                    if (success)
                        Social.ShowAchievementsUI();
                }
                break;
            //授权
            case 2:
                {
                    g_login_done = true;
                    PrintAuthenticate(success);
                    if (success)
                    {
                        Debug.Log("local user id:" + Social.localUser.id);
                    }
                }
                break;
            case 3:
                {
                    if (success)
                        Debug.Log("finish achievement " + m_achieve_id + " ok");
                    else
                        Debug.Log("finish achievement " + m_achieve_id + " fail");
                }
                break;
            case 4:
                {
                    if (success)
                        Debug.Log("report score " + m_score + " of " + g_leader_id + " ok");
                    else
                    {
                        Debug.Log("report score fail");
                        Debug.Log("report score " + m_score + " of " + g_leader_id + " fail");
                    }
                }
                break;
            default: break;
        }

        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        m_gc_request = 5;
    }

    private static void PrintAuthenticate(bool success)
    {
        if (success)
            Debug.Log("Authenticate ok");
        else
            Debug.Log("Authenticate fail");
    }


    //完成成就
    public static bool FinishAchievement(string achi_id)
    {
        Debug.LogError("Google Game Center [FinishAchievement]");
        if (!Social.localUser.authenticated)
            return false;
        m_gc_request = 3;
        m_achieve_id = achi_id;
        Social.ReportProgress(achi_id, 100.0, GameCenterCallBack);
        return true;
    }
}
