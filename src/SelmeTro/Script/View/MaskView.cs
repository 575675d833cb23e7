/*
 * Locks the screen behind a mask while a synced request runs. MaskCtl.Init sends both the success
 * and the error message of a sync request to the mask's close action. MaskView counts opens
 * against closes, so nested opens keep the mask shown until the last close. Without a "status"
 * param the mask starts at 0.01 alpha and turns fully opaque after half a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/******
 * 其他操作锁定
 * ******/

public class MaskCtl : WindowBaseCtl
{
    public MaskCtl()
    {

    }

    /// <summary>
    /// Hides the base Init with its own static one and needs to be called before the first sync
    /// request can close the mask.
    /// </summary>
    public new static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("system", "action_sync_request_err"), MsgHelper.Action("Mask", "action_close"));
        MsgManager.AddListener(MsgHelper.Action("system", "action_sync_request_suc"), MsgHelper.Action("Mask", "action_close"));
    }

    public override IEnumerator action_close(Hashtable msg)
    {
        yield break;
    }

}




public class MaskView : WindowBaseView
{
    private int m_count = 0;

    public MaskView()
    {

    }


    public override void view_init(Hashtable winParam)
    {
        m_CameraType = 92;
    }

    public override IEnumerator view_open(Hashtable msg)
    {
        Hashtable param = (Hashtable)msg["action_param"];
        if (param.Contains("status"))
        {
            // Status 1 keeps the mask almost transparent with no fade-in, while any other status
            // leaves the alpha unchanged.
            int status = (int)param["status"];
            if (1 == status)
            {
                UiUtil.SetAlpha(m_trans, 0.01f);
            }
        }
        else
        {
            UiUtil.SetAlpha(m_trans, 0.01f);
            StartCoroutine("SetAlpha");
        }
        m_count++;

        Util.SetActive(m_trans, true);
        yield return false;
    }

    IEnumerator SetAlpha()
    {
        yield return new WaitForSeconds(0.5f);
        UiUtil.SetAlpha(m_trans, 1.0f);
    }


    public override IEnumerator view_close(Hashtable msg)
    {
        // Clamped at zero so extra closes can't push the count negative and leave later opens out
        // of step.
        m_count--;
        Debuger.LogWarning("view_close m_count: " + m_count);
        if (m_count <= 0)
        {
            m_count = 0;
            Util.SetActive(m_trans, false);
        }
        yield return false;
    }

}
