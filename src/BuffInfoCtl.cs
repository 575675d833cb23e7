/*
 * Drives the buff information window. It publishes the brief buff list on open and on back, and
 * publishes the selected buff's detail when a row is tapped. The use and buy buttons build an item
 * request into mNetParam. If ItemModel.NeedConfirm returns a message, an Error dialog opens and
 * its confirm action sends the stored request later; otherwise the request is sent at once. Each
 * sent request is followed by a refresh that republishes the detail for mDetailId, the last
 * selected buff.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BuffInfoCtl : WindowBaseCtl {
    /// <summary>
    /// Request built by the use or buy button and kept so action_confirm_use can send it after the
    /// dialog; a second button press before confirming replaces it.
    /// </summary>
    private MdNetParam mNetParam = null;
    /// <summary>
    /// Buff id of the open detail, reused by action_refresh_buff_detail; it is set to 0 if the row
    /// name does not parse.
    /// </summary>
    private int mDetailId = 0;
    public BuffInfoCtl() 
    {
    }
    public override IEnumerator action_open(Hashtable ht)
    {
        yield return StartCoroutine(base.action_open (ht));

        AddParam("brief_list", BuffInfoModel.GetBuffBriefList());
    }

    public override IEnumerator action_close(Hashtable ht)
    {
        ClearParam();
        yield return null;
    }

    IEnumerator action__d_buff_info_item(Hashtable ht)
    {
        Transform Button = (Transform)ht["button"];        
        // The view names each row Util.AddParam(buffID) followed by the prefab name, so parameter
        // 0 is read back as the buff id.
        List<string> tParamList = Util.GetParamList(Button.name);
        int.TryParse(tParamList[0],out mDetailId);
        AddParam("detail",BuffInfoModel.GetBuffDetail(mDetailId));
        yield return null;
    }

    IEnumerator action_back_btn(Hashtable ht)
    {
        AddParam("brief_list", BuffInfoModel.GetBuffBriefList());

        yield return null;
    }

    IEnumerator action_use_btn(Hashtable ht)
    {
        Transform use_item = (Transform)ht["button"];
        // The button sits two levels below the item row, and the view starts that row's name with
        // the item id.
        List<string> paramList = Util.GetParamList(use_item.parent.parent.name);
        int itemId = int.Parse(paramList[0]);
        string c_info = string.Empty;
        mNetParam = ItemModel.ItemUse(itemId, -1);
        if (ItemModel.NeedConfirm(itemId, ref c_info))
        {
            Hashtable errorHt = new Hashtable();
            errorHt.Add("status",         1);
            errorHt.Add("content",        c_info);
            errorHt.Add("confirm",        MsgHelper.Action("BuffInfo", "action_confirm_use"));
            errorHt.Add("cancel",         MsgHelper.Action("BuffInfo", "action_cancel"));    
            // Returns without sending; the request goes out only if the dialog's confirm routes to
            // action_confirm_use, while cancel does nothing.
            yield return MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), errorHt);
            yield break;
        }
        yield return StartCoroutine(NetProtocol.SyncRequest(mNetParam, true));
        MsgManager.Broadcast(MsgHelper.Action("BuffInfo", "action_refresh_buff_detail"), null);
        yield break;
    }

    IEnumerator action_buy_btn(Hashtable ht)
    {        
        Transform buy_item = (Transform)ht["button"];
        List<string> paramList = Util.GetParamList(buy_item.parent.parent.name);
        int itemId = int.Parse(paramList[0]);
        // Unlike use, buying passes the item's current price from ItemModel.
        mNetParam = ItemModel.ItemBuyUse(itemId, ItemModel.GetItemNowPrice(itemId), -1);
        string c_info = string.Empty;
        if (ItemModel.NeedConfirm(itemId, ref c_info))
        {
            Hashtable errorHt = new Hashtable();
            errorHt.Add("status",         1);
            errorHt.Add("content",        c_info);
            errorHt.Add("confirm",        MsgHelper.Action("BuffInfo", "action_confirm_use"));
            errorHt.Add("cancel",         MsgHelper.Action("BuffInfo", "action_cancel"));          
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), errorHt);
        }
        else
        {
            yield return StartCoroutine(NetProtocol.SyncRequest(mNetParam, true));
            MsgManager.Broadcast(MsgHelper.Action("BuffInfo", "action_refresh_buff_detail"), null);
        }

    }

    IEnumerator action_refresh_buff_detail(Hashtable ht)
    {
        AddParam("detail", BuffInfoModel.GetBuffDetail(mDetailId));

        yield return null;
    }
    #region PopUp
    IEnumerator action_close_btn(Hashtable ht)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield return null;
    }
    IEnumerator action_confirm_use(Hashtable ht)
    {
        yield return StartCoroutine(NetProtocol.SyncRequest(mNetParam, true));
        MsgManager.Broadcast(MsgHelper.Action("BuffInfo", "action_refresh_buff_detail"), null);
        yield break;
    }
    IEnumerator action_cancel(Hashtable ht)
    {
        yield return null;
    }

    #endregion
}
