/*
 * Controller for a window that lists experience items for one hero and lets the player either use
 * an owned item or buy one and use it at once. action_open stores the hero id and an optional
 * close callback, then hands the hero's item list to the view. Both button handlers send a
 * synchronous request. Only when the error code is zero do they broadcast this plugin's
 * action_close, which in turn notifies the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// ♀   补充药水
public class ExpUseCtl : WindowBaseCtl
{
	private int hero_id = 0;
	private string close_callback;
	private bool keep;
	
	public override IEnumerator action_open(Hashtable param)
	{
		//基础处理
		yield return StartCoroutine( base.action_open( param ) );
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		//清除参数
		ClearParam();

		hero_id = (int)param ["hero_id"];
		// A missing close_callback becomes empty, which makes action_close skip the broadcast;
		// hero_id has no such default.
		close_callback = param.ContainsKey("close_callback")?((string)param["close_callback"]):string.Empty;
		keep = param.ContainsKey ("keep") ? (bool)param ["keep"] : false;

		var list = HeroModel.GetExpItemList ( hero_id );
		AddParam ("item_list", list);
	}
	
	public override IEnumerator action_close(Hashtable param)
	{
		//基础处理
		ClearParam ();
		if(!string.IsNullOrEmpty(close_callback)){
			Hashtable ht = new Hashtable();
			ht.Add("re_pos", false);
			if(keep){
				// keep is added only when true, so the receiver sees it absent rather than false.
				ht.Add("keep", keep);
			}
			MsgManager.Broadcast(close_callback, ht);
		}

		yield break;
	}
	
	private IEnumerator action_close_btn(Hashtable param)
	{
		ClearParam();
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	private IEnumerator action_buy_use_button(Hashtable param)
	{
		//清除参数
		ClearParam();

		var trans = param["button"] as Transform;
		trans = trans.parent;
		// The row's name carries the item id that ExpUseView.SetExpItemInfo prefixes onto it; the
		// first encoded parameter is read back here.
		var param_list = Util.GetParamList(trans.name);
		int num;
		if (!int.TryParse(param_list[0], out num)) {
			Debuger.LogError("Parse error");
		}

		var totalPrice = ItemModel.GetItemNowPrice(num);
		var press = ItemModel.ItemBuyUse(num, totalPrice, hero_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(press));
		
		int error_code = NetProtocol.GetErrCode(press);
		if (error_code != 0) {
			yield break;
		}

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
	}

	private IEnumerator action_use_button(Hashtable param)
	{
		//清除参数
		ClearParam();
		
		var trans = param["button"] as Transform;
		trans = trans.parent;
		var param_list = Util.GetParamList(trans.name);
		int num;
		if (!int.TryParse(param_list[0], out num)) {
			Debuger.LogError("Parse error");
		}

		var press = ItemModel.ItemUse(num, hero_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(press));
		
		int error_code = NetProtocol.GetErrCode(press);
		if (error_code != 0) {
			yield break;
		}

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
	}
}
