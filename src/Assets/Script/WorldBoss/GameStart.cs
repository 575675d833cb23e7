/*
 * Boots the game from a scene object. Start initialises push notifications and restarts the
 * StartNow coroutine, which waits one frame and then primes the font, registers the reload
 * handler, sets logging and hosts, initialises managers, logs in and starts a one-second poll for
 * account changes. A reload broadcast after a long background pause, after an account change, or
 * from anywhere else tears the managers down and runs Start again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 游戏启动类
/// 游戏启动入口，负责初始加载GAMECONFIG的一些类
/// </summary>
public class GameStart : MonoBehaviour
{
    public Font m_base_font;

    private void Start()
    {
        JPush.JPushBinding.initJPush(gameObject.name, string.Empty);
        // Stopping by name before starting keeps a reload-triggered Start from running two
        // StartNow coroutines at once; a string StopCoroutine only stops coroutines that were
        // started by name.
        StopCoroutine("StartNow");
        StartCoroutine("StartNow");
    }

    IEnumerator StartNow()
    {
        // Kills all tweens and resets DOTween, so tweens from before a reload do not carry over.
        DOTween.Clear(true);
        yield return new WaitForEndOfFrame();

        SetFontTexture();

        MsgManager.AddListener(MsgHelper.Action("system", "reload"), Reload);
        Debuger.LogWarning("[Game Start].");
        Debuger.s_log_console = true;

        Debuger.s_log_close = Const.s_debug_close;
        Debuger.s_logerror_close = Const.s_debug_close;
        Debuger.s_logerror_close = Const.s_debug_close;

        SetHost();
        DataManager.s_use_ab = Const.USE_ASSET_BUNDLE;
        // This runs after SetHost, so the host choice above used the IS_ENCRYPT value from before
        // this override.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            DataManager.s_use_ab = true;
            Const.IS_ENCRYPT = false;
        }

        Manager.ManagerInit();

        CGameCenter.LogIn();
		// Restarting by name keeps a reload from leaving a second polling loop running.
		StopCoroutine("CheckIsUserChange");
        StartCoroutine("CheckIsUserChange");
    }


    void SetHost()
    {
        if (Const.REGION)
        {
            if (Const.IS_ENCRYPT)
            {
                Const.s_x_request_url = "http://gate.example/maidong_google_hu?";
                Const.s_rank_request_url = "http://gate.example/maidong_rank?";
                Const.s_common_request_url = "http://pro.example/index_android_en.php?";
                Const.s_purchase_url = "http://gate.example/maidong_purchase_check?";
                Const.s_chat_x_request_url = "http://gate.example/maidong_chat_svr?";
            }
            else
                Const.s_common_request_url = "http://pro.example/index_android_de.php?";
        }
        else
        {
            DataManager.s_use_ab = true;
            if (Const.IS_ENCRYPT)
            {
                Const.s_x_request_url = "http://test-server.example:12170/?";//rank_server_config.json
                Const.s_rank_request_url = "http://test-server.example:22200/?";//r_server_config.json
                Const.s_common_request_url = "http://203.0.113.10:9090/op.example/test-pro.example/index_android_en.php?";
                Const.s_purchase_url = "http://receipt-server.example:26010/?";//receipt_server_config.json
                Const.s_chat_x_request_url = "http://test-server.example:16000/?";
            }
            else
            {
                Const.s_x_request_url = "http://test-server.example:12180/?";
                Const.s_rank_request_url = "http://test-server.example:22210/?";
                Const.s_common_request_url = "http://203.0.113.10:9090/op.example/test-pro.example/index_android_de.php?";
                Const.s_purchase_url = "http://receipt-server.example:26010/?";//receipt_server_config.json
                Const.s_chat_x_request_url = "http://test-server.example:16000/?";
            }
        }

        // GAME_SERVER_URL points every host at one server (the server stand-in on this machine).
        string server_url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // An unset or empty variable falls back to a fixed local URL.
        if (string.IsNullOrEmpty(server_url))
        {
            server_url = "http://127.0.0.1:9090/?";
        }
        Const.s_x_request_url = Const.s_rank_request_url = Const.s_common_request_url = server_url;
        Const.s_purchase_url = Const.s_chat_x_request_url = server_url;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause) //切后台
        {
            MsgManager.Broadcast("system:game_background", new System.Collections.Hashtable());
            // Remembered so the resume branch can measure how long the app stayed in the
            // background.
            g_ins_back_time = Time.realtimeSinceStartup;
        }
        else
        {
            MsgManager.Broadcast("system:game_return", new System.Collections.Hashtable());
            // A reload happens only if the absence exceeded Const.INS_BACK_TIME seconds and login
            // had finished; with a limit of 300, for example, a 10-second absence only broadcasts
            // game_return.
            if (Time.realtimeSinceStartup - g_ins_back_time > Const.INS_BACK_TIME && DataManager.m_finish_login == true)
            {
                UserData.SwitchServer(-1);
                MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
            }
        }
    }

    IEnumerator CheckIsUserChange()
    {   
        Debug.LogError("[GameStart CheckIsUserChange]");
        while (true)
        {
              
            // The first call after LogIn returns false and records the current user id as the
            // baseline, so the first pass never reloads.
            if (CGameCenter.IsUserChanged() == true)
            {
                Debug.LogError("[GameStart] :yes");
                // A change seen before login finishes is ignored; because the baseline id is not
                // updated, the change is reported again each second until login completes.
                if (DataManager.m_finish_login == true)
                {
                    Debug.LogError("[GameStart] LoginOver :yes");
                    UserData.SwitchServer(-1);
                    MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
                    // Ending the loop here is safe because Reload runs Start, which starts a fresh
                    // poll.
                    break;
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }

    void Reload()
    {
        Debuger.LogWarning("Reload");
        // Managers are torn down before Start repeats the whole boot, including a new LogIn that
        // resets the user-change baseline.
        Manager.ManagerUnInit();
        Start();
    }

    void SetFontTexture()
    {
        // The font text is read from Resources only once; later reloads reuse the cached string.
        if (m_base_texture == null)
        {
            TextAsset ta = Resources.Load("Config/font_texture") as TextAsset;
            m_base_texture = ta.ToString();
        }

        // Asks Unity to render every character of that text into the font texture in advance.
        m_base_font.RequestCharactersInTexture(m_base_texture);
    }

    private string m_base_texture;

    private int g_request = 0;    //1:X，0:查询

    private float g_ins_back_time;

    void openNotification(string str_parse)
    {
    }
}
