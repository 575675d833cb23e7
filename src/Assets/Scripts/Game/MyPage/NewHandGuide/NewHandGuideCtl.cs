/*
 * Opens the new-player guide window after a server login update, through the listener that Init
 * registers, so Init must run before that message arrives. While a guide is in progress and it is
 * at step 1 or the current scene is MainScene, CheckGuide tells MainScene the guide begins. It
 * then closes the other windows and opens the guide window. Opening stores the window in a static
 * field, prepares GuideModel and passes a new GuidUtil to the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewHandGuideCtl : WindowBaseCtl
{
    public static void Init()
    {
	MsgManager.AddListener(MsgHelper.Action("data", "action_svr_login_update"), CheckGuide);
    }
    
    /// <summary>
    /// Static so the static CheckGuide can check the guide window; it is set on each open.
    /// </summary>
    static GameObject m_window = null;
    public override IEnumerator action_open(Hashtable ht)
    {
        yield return StartCoroutine(base.action_open(ht));
        m_window = gameObject;
        // Makes sure the object is active, since CheckGuide treats an active m_window as a guide
        // already running and returns early.
        if (gameObject.activeSelf == false)
            gameObject.SetActive(true);
        GuideModel.PrepareGuid();
        GuidUtil guide_util = new GuidUtil();
        AddParam("action_open", "guide_util", guide_util);
    }

    public override IEnumerator action_close(Hashtable ht)
    {
        yield break;
    }

    public static void CheckGuide(Hashtable ht)
    {
        Debuger.LogWarning("[CheckGuide] : " + GuideModel.IsGuideing());
        if (m_window != null && m_window.activeSelf == true)
        {
            Debuger.LogWarning("[Guiding return].");
            return;
        }

        if (GuideModel.IsGuideing() == true)
        {
            if (GuideModel.GetCurGuidStep() == 1 || SceneManager.GetCurScene() == "MainScene")
            {
                MsgManager.Broadcast(MsgHelper.Action("MainScene", "action_guide_begin"), null);
                // The guide window is in the keep list so this close does not shut the guide
                // window it is about to open.
                WindowManager.CloseAllWindow(new List<string>() { "Main_uiwindow", "Login_uiwindow", "NewHandGuide_uiwindow" });
                if (WindowManager.GetAtive("NewHandGuide") == false)
                {
                    MsgManager.Broadcast(MsgHelper.Action("NewHandGuide", "action_open"), new Hashtable());
                }
            }
        }

    }
    public IEnumerator action_close_btn(Hashtable ht)
    {
        yield break;
    }
    public IEnumerator action_ui_mask_layer_hide(Hashtable ht)
    {
        yield break;
    }
    public IEnumerator action_ui_mask_hide_all_event(Hashtable ht)
    {
        yield break;
    }
    public IEnumerator action_fake_click_button(Hashtable ht)
    {
        yield break;
    }
    public IEnumerator action_new_hand_caption_next_button(Hashtable ht)
    {
        yield break;
    }
    public IEnumerator action_continue_button(Hashtable ht)
    {
        yield break;
    }
    public IEnumerator action_new_hand_caption_ok_button(Hashtable ht)
    {
        yield break;
    }
    public IEnumerator action_guide_finish(Hashtable ht)
    {
        yield break;
    }

}
