/*
 * Runs the promotional-purchase window's actions as coroutines. action_open makes sure the
 * purchase utility is ready, loads the current promotion from IapPromoteModel and passes it on as
 * parameters; if purchasing is still unavailable it opens the Error dialog instead. The buy and
 * retry actions run IapPurchase.Purchase with m_abandon_close raised, then pick a follow-up from
 * the last error code. action_close reports that flag, so a close that comes in during a purchase
 * is marked. action_mail opens a prefilled support email.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class IapPromoteCtl : WindowBaseCtl
{
    /// <summary>
    /// True only while a Purchase coroutine is running; action_close reports it as "abandon_close".
    /// </summary>
    private bool m_abandon_close = false;
    /// <summary>
    /// Cached promotion; only a successful action_open sets it, and the buy and retry actions read
    /// its product_id.
    /// </summary>
    private IapPromoteDetail m_iap_promote;
    public override IEnumerator action_open(Hashtable ht)
    {
        // The base open runs to completion before this window clears and fills its own parameters.
        yield return StartCoroutine(base.action_open(ht));
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        ClearParam();
        bool can_purchase = false;
        // Initialisation is tried only once per open; if CanPurchase is still false afterwards,
        // the else branch reports the failure.
        if (IapPurchase.CanPurchase() == false)
        {
            yield return StartCoroutine(IapPurchase.InitIapUtil());
        }
        if (IapPurchase.CanPurchase())
        {
            m_iap_promote = IapPromoteModel.GetIapProme();
            AddParam("iap_promote", m_iap_promote);
            can_purchase = true;
            AddParam("can_purchase", can_purchase);
        }
        else
        {
            // "can_purchase" is always added, so a view reading it finds it on both branches.
            AddParam("can_purchase", can_purchase);

            Hashtable error_ht = new Hashtable();
            error_ht.Add("content", DocmData.GetErrorDesc(10037));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error_ht);
        }
        // Clears any flag left behind by an unfinished purchase.
        m_abandon_close = false;
    }


    public override IEnumerator action_close(Hashtable ht)
    {
        ClearParam();
        // Tells listeners whether the close arrived while a purchase was still in progress.
        AddParam("abandon_close", m_abandon_close);
        yield return null;
    }

    private IEnumerator action_close_btn(Hashtable ht)
    {

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield return null;
    }

    private IEnumerator action_chest_detail_btn(Hashtable ht)
    {
        ClearParam();
        Hashtable param = new Hashtable();
        // Reads the promotion again from the model rather than from m_iap_promote.
        param.Add("iap_promote", IapPromoteModel.GetIapProme());
        MsgManager.Broadcast(MsgHelper.Action("IapPromoteDetail", "action_open"), param);
        yield return null;
    }

    private IEnumerator action_buy_btn(Hashtable ht)
    {
        ClearParam();
        // If the promotion has ended, the window closes and no purchase is started.
        if (IapPromoteModel.HasIapPromote() == false)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
            yield break;
        }
        m_abandon_close = true;
        yield return StartCoroutine(IapPurchase.Purchase(m_iap_promote.product_id, false));
        // Cleared as soon as the purchase coroutine returns, whatever its result.
        m_abandon_close = false;
        int error_code = IapPurchase.GetLastErrorCode();
        Hashtable param = new Hashtable();
        // Any code other than 10104, 10105 or 0 broadcasts nothing and leaves the window open.
        switch (error_code)
        {
            case 10104:
                {
                    param.Add("content", DocmData.GetErrorDesc(10038));
                    MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
                    break;
                }
            case 10105:
                {
                    param.Add("content", DocmData.GetErrorDesc(10014));
                    param.Add("status", 2);
                    // The Error dialog gets this controller's retry and mail actions as callbacks,
                    // so one of them can run next.
                    param.Add("retry", MsgHelper.Action("IapPromote", "action_retry"));
                    param.Add("mail", MsgHelper.Action("IapPromote", "action_mail"));
                    MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
                    break;
                }
            case 0:
                {
                    MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
                    break;
                }
        }
    }

    /// <summary>
    /// Same flow as action_buy_btn, but it passes true to Purchase, does not re-check
    /// HasIapPromote, and relies on m_iap_promote from an earlier open.
    /// </summary>
    private IEnumerator action_retry(Hashtable ht)
    {
        ClearParam();
        m_abandon_close = true;
        yield return StartCoroutine(IapPurchase.Purchase(m_iap_promote.product_id, true));
        m_abandon_close = false;
        int error_code = IapPurchase.GetLastErrorCode();
        Hashtable param = new Hashtable();
        switch (error_code)
        {
            case 10104:
                {
                    param.Add("content", DocmData.GetErrorDesc(10038));
                    MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
                    break;
                }
            case 10105:
                {
                    param.Add("content", DocmData.GetErrorDesc(10014));
                    param.Add("status", 2);
                    param.Add("retry", MsgHelper.Action("IapPromote", "action_retry"));
                    param.Add("mail", MsgHelper.Action("IapPromote", "action_mail"));
                    MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
                    break;
                }
            case 0:
                {
                    MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
                    break;
                }
        }
    }
    private IEnumerator action_mail(Hashtable ht)
    {
        string address = DocmData.GetChargeMailAddress(UserData.GetServerId());
        HelpItem info = DocmData.GetChargeMailInfo();
        BaseBasic user_data = UserData.GetCurrentBaseBasic(Const.CURRENT_BASE);
        // The subject comes from the help item's question. The body holds user name, level,
        // coordinate id, server, user and Game Center ids, the help answer and the recent local
        // purchase record.
        string url = "mailto:" + address + "?&subject=" + info.question + "&body=";
        url += UserData.GetUserName() + "    (" + user_data.AtlasLevel + ")    CID:" + DataUtil.CoordToId(user_data.Pos);
        url += ", SID:" + UserData.GetServerId() + ", UID:" + UserData.GetUserId();
        url += ", GID:" + CGameCenter.GetLocalUser() + "\n";
        url += info.answer + "\n";
        url += IapPurchase.GetRecentLocalIap();
        // The whole URL, newlines included, is escaped in one pass before it is handed to the OS.
        Application.OpenURL(Uri.EscapeUriString(url));
        yield return null;
    }
}
