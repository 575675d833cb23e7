/*
 * Controls the speed-up window for a timed action. action_open reads the action id and an optional
 * callback message name from param, keeps them in fields, and passes them to the view together
 * with the action's SpeedUp data and a reposition flag. Each button handler sends a request
 * through NetProtocol.SyncRequest, waits for it, and stops silently on any error code. On success
 * it plays a sound and broadcasts the stored callback. The item handlers then reopen the window to
 * refresh it, while the gem and free handlers close it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 加速(建築, 研究, 訓練)
/// </summary>
public class SpeedUpCtl : WindowBaseCtl {
    /// <summary>
    /// Kept between opens: an open whose param lacks "action_id" reuses the previous id, as the
    /// refresh opens after item use do.
    /// </summary>
    private long m_actionID = ActionDetail.ECK_INVALID;
	/// <summary>
	/// Message broadcast after a successful speed-up; an empty string means no message is sent.
	/// </summary>
	private string m_actionCallback = string.Empty;

    /// <summary>
    /// v打開UI
    /// </summary>
    public override IEnumerator action_open(Hashtable param) {
        // The base open runs to completion before this window's parameters are built.
        yield return StartCoroutine(base.action_open(param));

        if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive (true);
		}
		// bool default = true
        bool isRePos = true;
		if (param.ContainsKey("re_pos")) {
			isRePos = (bool) param ["re_pos"];
		}

		// Cleared first so that the view receives only the four values added below.
		ClearParam ();

        if (param.ContainsKey ("action_callback")) {
			m_actionCallback = (string)param ["action_callback"];
		} else {
			m_actionCallback = string.Empty;
		}

        if (param.ContainsKey("action_id")) {
            m_actionID = (long)param["action_id"];
        }

        SpeedUp speedUp = SpeedUpModel.GetSpeedUp(m_actionID);

        // 這裡取得剩餘時間、寶石
        AddParam ("action_id", m_actionID);
		AddParam ("action_callback", m_actionCallback);
		AddParam ("re_pos", isRePos);
		AddParam ("speed_up", speedUp);
    }

	/// <summary>
	/// v關掉UI
	/// </summary>
    public override IEnumerator action_close(Hashtable param) {
        yield break;
    }

    /// <summary>
    /// v關掉按鈕事件
    /// </summary>
    private IEnumerator action_close_btn(Hashtable param) {
        // Closing goes through a broadcast to this window's own action_close rather than a direct
        // call.
        MsgManager.Broadcast (MsgHelper.Action ("SpeedUp", "action_close"), null);
        yield break;
    }

    /// <summary>
    /// v用道具的按鈕
    /// </summary>
    private IEnumerator action_use_item_btn(Hashtable param) {
        UnityEngine.Transform tf = (UnityEngine.Transform)param["button"];
        // The item type id is the second field that Util.GetParamList extracts from the name of
        // the button's grandparent.
        int itemTypeId = int.Parse(Util.GetParamList(tf.parent.parent.name)[1]);

        // 使用物品, 並檢查
        MdNetParam mdNet = ItemModel.ItemUse(itemTypeId, m_actionID);
        // Waits for the server reply; a failure ends the handler with no sound, refresh or
        // callback.
        yield return StartCoroutine(NetProtocol.SyncRequest(mdNet));

        int errCode = NetProtocol.GetErrCode(mdNet);
        if (errCode != (int)ERR_CODE.SUCCESS) {
            yield break;
        }

        MusicManager.Play (Enum_Music.j_speed_up.ToString());

        // Reopens with re_pos false to refresh the remaining time without moving the window,
        // carrying the callback forward.
        Hashtable setting = new Hashtable ();
        setting.Add ("re_pos", false);
		setting.Add ("action_callback", m_actionCallback);
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), setting);
		if (!string.IsNullOrEmpty (m_actionCallback)) {
			MsgManager.Broadcast (m_actionCallback, new Hashtable ());
		}
    }

    /// <summary>
    /// v買買買按鈕
    /// </summary>
    private IEnumerator action_buy_and_use_item_btn(Hashtable param) {
        UnityEngine.Transform tf = (UnityEngine.Transform)param["button"];
        int itemTempID = int.Parse(Util.GetParamList(tf.parent.parent.name)[1]);
        // The third field of the same grandparent name gives how many items to buy and use.
        int count = int.Parse(Util.GetParamList(tf.parent.parent.name)[2]);

        MdNetParam mdNet = ItemModel.ItemBuyUse(itemTempID, count, m_actionID);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdNet));

        int errCode = NetProtocol.GetErrCode(mdNet);
        if (errCode != (int)ERR_CODE.SUCCESS) {
            yield break;
        }

        MusicManager.Play (Enum_Music.g_scout.ToString());

        Hashtable setting = new Hashtable ();
        setting.Add ("re_pos", false);
		setting.Add ("action_callback", m_actionCallback);
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), setting);
		if (!string.IsNullOrEmpty (m_actionCallback)) {
			MsgManager.Broadcast (m_actionCallback, new Hashtable ());
		}
    }

    /// <summary>
    /// v瞬間完成的按鈕
    /// </summary>
    private IEnumerator action_instant_btn(Hashtable param) {
        // Gem balance is checked locally first; when it falls short, the Iap window opens and no
        // request is sent.
        int gems = SpeedUpModel.GetSpeedUpBase(m_actionID).instantCost;
        if (gems > UserData.GetGems()) {
            //不夠錢
            MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), null);
        } else {
            MdNetParam mdNet = ActionModel.RequestGemSpeedUp(m_actionID, SpeedUpModel.GetSpeedUp(m_actionID).speedUpBase.instantCost);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdNet));

            int errCode = NetProtocol.GetErrCode(mdNet);
            if (errCode != (int)ERR_CODE.SUCCESS) {
                yield break;
            } else {
                MusicManager.Play(Enum_Music.g_scout.ToString());

                // The callback is broadcast before the close, so listeners are told even though
                // the window goes away.
                if (!string.IsNullOrEmpty(m_actionCallback)) {
                    MsgManager.Broadcast(m_actionCallback, new Hashtable());
                }

                MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_close"), null);
            }
        }
    }

    /// <summary>
    /// v使用劃數
    /// </summary>
    private IEnumerator action_free_button_root(Hashtable param) {
        // Requests the free speed-up for the current action; success follows the same sound,
        // callback and close order as the gem path.
        MdNetParam mdNet = ActionModel.RequestFreeSpeedUp(m_actionID);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdNet));

        int errCode = NetProtocol.GetErrCode(mdNet);
        if (errCode != (int)ERR_CODE.SUCCESS) {
            yield break;
        } else {
            MusicManager.Play(Enum_Music.g_scout.ToString());

            if (!string.IsNullOrEmpty(m_actionCallback)) {
                MsgManager.Broadcast(m_actionCallback, new Hashtable());
            }

            MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_close"), null);
        }
    }

    /// <summary>
    /// 跳出錯誤訊息窗
    /// </summary>
    private void SetErrorWindow(string strMsg, int errCode = 0) {
        // Opens the Error window, passing the code under "status" and the text under "content";
        // the code defaults to 0.
        Hashtable setting = new Hashtable();
        setting.Add("status", errCode);
        setting.Add("content", strMsg);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), setting);
    }
}
