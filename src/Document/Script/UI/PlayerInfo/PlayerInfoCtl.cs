/*
 * Drives a player-info window in which each action_ coroutine handles one button or event.
 * Handlers rebuild the controller's parameter set with ClearParam and AddParam, publishing user
 * info, the base list or the server list, or else broadcast an "action_open" message to another
 * window. Several handlers take a base or server id from the first entry parsed out of the pressed
 * button's parent transform name. Network handlers wait on NetProtocol.SyncRequest before reading
 * the error code, and treat 0 as success.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerInfoCtl : WindowBaseCtl {

    /// <summary>
    /// Runs the base open first, then makes sure the object is active, and calls UserData.Clear
    /// before GetUserInfo so the user info is read after the clear.
    /// </summary>
    public override IEnumerator action_open(Hashtable param) {
        yield return StartCoroutine(base.action_open(param));
        if(this.gameObject.activeInHierarchy == false) {
            this.gameObject.SetActive(true);
        }
        ClearParam();
        UserData.Clear();
        User user_info = UserData.GetUserInfo();
        AddParam("user_info", user_info);
        yield return false;
    }

	// 閉じる/デフォルト
	public override IEnumerator action_close(Hashtable param) {
		return base.action_close(param);
	}

    // 詳細ボタン
    IEnumerator action_detail_button(Hashtable param) {
        // The new User is replaced at once by the value from GetUserInfo.
        User user_info = new User();
        user_info = UserData.GetUserInfo();
        ClearParam();
        AddParam("user_info", user_info);
        yield return false;
    }

    IEnumerator action_base_button(Hashtable param) {
        List<BaseBrief> base_list = UserData.GetBaseList();
        ClearParam();
        AddParam("base_list", base_list);
        yield return false;
    }

    IEnumerator action_world_button(Hashtable param) {
        // The request must finish before GetErrCode is read, hence the yield on SyncRequest.
        MdNetParam net_svr_list = SvrModel.Request();
		yield return StartCoroutine(NetProtocol.SyncRequest(net_svr_list));

        // On a non-zero result the list stays empty, so "server_list" is published whether or not
        // the request succeeded.
        List<Server> server_list = new List<Server>();
        int result = NetProtocol.GetErrCode(net_svr_list);
        if(result == 0) {
            server_list = SvrModel.GetSvrList();
        }

        ClearParam();
        AddParam("server_list", server_list);
        yield return false;
    }

    //ユーザ名を変えるボタン
    IEnumerator action_info_buy_use_user_name_button(Hashtable param) {
        // Like the next two handlers, this only clears the parameter set.
        ClearParam();
        yield return false;
    }

    //ユーザ名ボタン
    IEnumerator action_info_use_user_name_button(Hashtable param) {
        ClearParam();
        yield return false;
    }

    //ユーザ名/閉じるボタン
    IEnumerator action_close_btn(Hashtable param) {
        ClearParam();
        yield return false;
    }

    //設定
    IEnumerator action_setting_button(Hashtable param) {
        ClearParam();
        // Opens the Setting window with an empty parameter table.
        MsgManager.Broadcast(MsgHelper.Action("Setting", "action_open"), new Hashtable());
        yield return false;
    }

    IEnumerator action_help_button(Hashtable param) {
        Hashtable param_help = new Hashtable();
        param_help.Add("help_id", 100);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), param_help);
        yield return false;
    }

    //GameCenter表示
    IEnumerator action_gamecenter_button(Hashtable param) {
        ClearParam();
        // The parameters are already cleared, so a user who is not logged in gets an empty set and
        // no leaderboard.
        if (!CGameCenter.IsLogInDone()) {
            yield break;
        }

        CGameCenter.OpenLeaderBoard();
        yield return false;
    }

    IEnumerator action_reassign_btn(Hashtable param) {
        #region 内政変更
        // Expects param["button"] to be a Transform. The first entry from its parent's name is the
        // base id, and int.Parse throws if that entry is not numeric.
        UnityEngine.Transform transform = (UnityEngine.Transform)param["button"];
        UnityEngine.Transform transform_parent = transform.parent;
        List<string> param_list = Util.GetParamList(transform_parent.name);
        // 現在の拠点IDを取る
        int base_id = int.Parse(param_list[0]);
        // マーチ選択ウィンドウを開
        int type = (int)MARCH_TYPE.REASSIGN;
        // The current base's position and the REASSIGN type tell MarchSelect where and why to
        // open.
        Coord coord = UserData.GetCurrentBaseBasic(base_id).Pos;
        Hashtable param_march = new Hashtable();
        param_march.Add("type", type);
        param_march.Add("coord", coord);
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), param_march);
        #endregion 内政変更

        yield return false;
    }

    IEnumerator action_change_name_btn(Hashtable param) {
        UnityEngine.Transform transform = (UnityEngine.Transform)param["button"];
        UnityEngine.Transform transform_parent = transform.parent;
        List<string> param_list = Util.GetParamList(transform_parent.name);
        // 現在の拠点IDを取る
        int base_id = int.Parse(param_list[0]);

        // PopChangeName receives both the base id and the rename item id.
        int item_id = (int)ITEM_ID.CHANGE_BASE_NAME;

        Hashtable arg = new Hashtable();
        arg.Add("id", base_id);
        arg.Add("item_id", item_id);
        MsgManager.Broadcast(MsgHelper.Action("PopChangeName", "action_open"), arg);
        yield return false;
    }

    IEnumerator action_change_player_name(Hashtable param) {
        string name = (string)param["name"];
        // A short name and a name with special characters both show the special-character message.
        // Any other error value shows nothing and sends no request.
        EnumErrType ret = Util.CheckInputName(name, 3);
        if(ret == EnumErrType.name_short_err || ret == EnumErrType.name_sp_char_err) {
            SetErrorWindow(DocmData.GetErrorDesc((int)EnumErrType.name_sp_char_err), 0);
        }
        else if(ret == EnumErrType.none) {
            // ユーザ名変更を行う
            MdNetParam net_create = UserData.ChangePlayerName(name);
            yield return StartCoroutine(NetProtocol.SyncRequest(net_create));
            int result = NetProtocol.GetErrCode(net_create);
            if(result == 0) {
                // On success this re-broadcasts PlayerInfo action_open, which re-runs action_open
                // and reloads user info.
                MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), new Hashtable());
            }
        }

        yield return false;
    }

    /// <summary>
    /// Status defaults to 0 and is passed to the Error window along with the message text.
    /// </summary>
    private void SetErrorWindow(string param1, int param2 = 0) {
        Hashtable arg2 = new Hashtable();
        arg2.Add("status", param2);
        arg2.Add("content", param1);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), arg2);
    }

    /// <summary>
    /// Does nothing but yield.
    /// </summary>
    IEnumerator action_protect_btn(Hashtable param) {
        yield return false;
    }

    //決定
    IEnumerator action_create_btn(Hashtable param) {
        #region パーツが見つかった場合
        UnityEngine.Transform transform = (UnityEngine.Transform)param["button"];
        List<string> param_list = Util.GetParamList(transform.parent.name);
        // A parent name that yields no entries ends the handler without switching servers.
        if(param_list.Count == 0) {
            yield break;
        }

        // The server switch happens before the system reload broadcast, which carries a null
        // parameter table.
        UserData.SwitchServer(int.Parse(param_list[0]));
        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
        yield return false;
        #endregion パーツが見つかった場合
    }

    //戻る
    IEnumerator action_return_btn(Hashtable param) {
        #region パーツが見つかった場合
        // Same steps as action_create_btn: parse the server id from the parent name, switch, then
        // reload.
        UnityEngine.Transform transform = (UnityEngine.Transform)param["button"];
        List<string> param_list = Util.GetParamList(transform.parent.name);
        if(param_list.Count == 0) {
            yield break;
        }

        UserData.SwitchServer(int.Parse(param_list[0]));
        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
        yield return false;
        #endregion パーツが見つかった場合
    }
}
