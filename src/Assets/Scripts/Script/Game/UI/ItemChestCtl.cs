/*
 * Runs the chest window. action_open reads the chest id and an optional callback action from the
 * message, then publishes the chest's reward data under "chest". The buy and use buttons wait on
 * NetProtocol.SyncRequest and then republish "chest". Both the ok and close buttons broadcast
 * ItemChest's close and then the stored callback. m_chestObj is set only in action_open, which
 * must run before any button handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class ItemChestCtl : WindowBaseCtl
{
    Chest m_chestObj;

    string m_call_back = string.Empty;
    public override IEnumerator action_open(Hashtable res)
    {
        yield return StartCoroutine(base.action_open(res));
        ClearParam();
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }

        // Unboxing a missing "chest_id" (null) throws, so callers must supply it as an int.
        int ch_id = (int)res["chest_id"];
        m_chestObj = ItemModel.GetChestById(ch_id);

        // Hashtable returns null for an absent key, so the callback is optional and stays empty
        // when not given.
        m_call_back = res["call_back"] == null ? string.Empty : (string)res["call_back"];

        AddParam("chest", ItemModel.GetUseChestReward(m_chestObj.ch_id));
    }

    public override IEnumerator action_close(Hashtable res)
    {
        ClearParam();
         yield break;
    }

    IEnumerator action_buy_btn(Hashtable res)
    {
        MdNetParam param = ItemModel.ItemBuyUse(m_chestObj.ch_id, m_chestObj.NowPrice, -1);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));

        // m_chestObj is replaced by the refreshed reward object, so later buy or use calls take
        // ch_id from it.
        m_chestObj = ItemModel.GetUseChestReward(m_chestObj.ch_id);
        AddParam("chest", m_chestObj);
    }

    IEnumerator action_use_btn(Hashtable res)
    {
        MdNetParam param = ItemModel.ItemUse(m_chestObj.ch_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(param));

        m_chestObj = ItemModel.GetUseChestReward(m_chestObj.ch_id);
        AddParam("chest", m_chestObj);
    }

    IEnumerator action_ok_btn(Hashtable res)
    {
        MsgManager.Broadcast(MsgHelper.Action("ItemChest", "action_close"), new Hashtable());
        // An empty callback means closing only hides the window.
        if (string.IsNullOrEmpty(m_call_back) == false)
        {
            MsgManager.Broadcast(m_call_back, new Hashtable());
        }

        yield break;
    }

    IEnumerator action_items_close_button(Hashtable res)
    {
        MsgManager.Broadcast(MsgHelper.Action("ItemChest", "action_close"), new Hashtable());
        if (string.IsNullOrEmpty(m_call_back) == false)
        {
            MsgManager.Broadcast(m_call_back, new Hashtable());
        }

        yield break;
    }
}
