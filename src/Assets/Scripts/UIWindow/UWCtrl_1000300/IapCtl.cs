/*
 * Drives the in-app purchase window: it opens the window, picks a product, runs purchases, and
 * reports errors through message broadcasts. `action_open` makes sure the purchase utility is
 * ready, reselects the "best" product unless the open is a refresh, and hands the product list,
 * any promotion and the gem count to the view via `AddParam`. The buy, promotion and retry
 * handlers each await `IapPurchase.Purchase` and then branch on `IapPurchase.GetLastErrorCode`.
 * The shared fields `selected_iap` and `iap_promote_detail` carry state between the open and the
 * button handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class IapCtl:WindowBaseCtl
{	
	/// <summary>
	/// Product id bought by `action_buy_btn` and `action_retry`; set on open or by tapping an item.
	/// </summary>
	private string selected_iap;
	private IapPromoteDetail iap_promote_detail;
	/// <summary>
	/// Promotion availability seen at the last open, used to spot a change on the next open.
	/// </summary>
	private bool has_promote;
	public static void Init()
	{
		// When the data layer broadcasts a sale update, this routes it to this window's
		// `action_refresh_window`.
		MsgManager.AddListener(MsgHelper.Action("data","action_op_iap_sale_update"),MsgHelper.Action("Iap","action_refresh_window"));
	}
	public override IEnumerator action_open(Hashtable param)
	{
		yield return StartCoroutine(base.action_open(param));
		if(!this.gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		ClearParam();
		bool can_purchase = false;
		// Initialises the purchase utility only when it is not ready, then checks readiness again
		// below.
		if(!IapPurchase.CanPurchase())
		{
			yield return StartCoroutine(IapPurchase.InitIapUtil());
		}
		if(IapPurchase.CanPurchase())
		{
			bool is_refresh = false;
			if(param.ContainsKey("is_refresh"))
			{
				is_refresh = (bool)param["is_refresh"];
				
			}
			// If a promotion has appeared or ended since the last open, the refresh flag is
			// dropped so the default product is chosen again for the changed layout.
			if(this.has_promote!=IapPromoteModel.HasIapPromote())
			{
				this.has_promote = IapPromoteModel.HasIapPromote();
				is_refresh = false;
			}
			AddParam("action_open","is_refresh",is_refresh);
			InitGems("action_open");
			List<IapBrief> brief_list = IapModel.GetIapBriefList();
			// On a non-refresh open, each item flagged `isBest` overwrites the selection, so with
			// two best items at index 1 and 3 the one at 3 wins; with none, the previous selection
			// stays.
			for(int i = 0;i < brief_list.Count;i++)
			{
				if(!is_refresh && brief_list[i].isBest)
				{
					this.selected_iap = brief_list[i].id;
				}
			}
			if(IapPromoteModel.HasIapPromote())
			{
				// Cached here because `action_promote_buy_btn` buys this detail's `product_id`
				// later.
				iap_promote_detail = IapPromoteModel.GetIapProme();
				AddParam("action_open","ipd",this.iap_promote_detail);
			}
			AddParam("action_open","brief_lsit",brief_list);
			can_purchase = true;
			AddParam("action_open","can_purchase",can_purchase);
		}
		else
		{
			// The view still receives `can_purchase` = false, and error 10037 is shown.
			AddParam("action_open","can_purchase",can_purchase);
			Hashtable args = new Hashtable();
			args.Add("content",DocmData.GetErrorDesc(10037));
			MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),args);
		}
	}
	public override IEnumerator action_close (Hashtable param)
	{
		yield return null;
		ClearParam();
	}
	
	private  IEnumerator action_close_btn(Hashtable param)
	{
		MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin,"action_close"),null);
		yield break;
	}

	private IEnumerator action_buy_btn(Hashtable param)
	{
		yield return null;
		ClearParam();
		LogUtil.OperateLog("[IAP_TRACK]buy item:"+this.selected_iap);
		yield return StartCoroutine(IapPurchase.Purchase(this.selected_iap));
		int result = IapPurchase.GetLastErrorCode();
		Hashtable args = new Hashtable();
		// Only the listed codes produce feedback; any other code ends the handler silently.
		switch(result)
		{
		case IapParam.ERR_APPLE_UTIL_INIT_FAILED:
		case IapParam.ERR_APPLE_UTIL_INIT_NOT_FINISH:
			args.Add("content",DocmData.GetErrorDesc(10038));
			MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),args);
			LogUtil.OperateLog("[IAP_TRACK]PURCHASE_APPLE_ERROR:"+this.selected_iap);
			break;

		case IapParam.ERR_SERVER_FAILED:
			args.Add("content",DocmData.GetErrorDesc(10014));
			args.Add("status",Const.ERR_OP_TYPE_PURCHASE);
			// A server failure offers retry and mail actions that route back to this window.
			args.Add("retry",MsgHelper.Action("Iap","action_retry"));
			args.Add("mail",MsgHelper.Action("Iap","action_mail"));
			MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),args);
			LogUtil.OperateLog("[IAP_TRACK]PURCHASE_SERVER_ERROR:"+this.selected_iap);
			break;
			
		case IapParam.ERR_NONE:
			// On success the current plugin is asked to redisplay the gem count.
			MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin,"action_RefreshGems"),null);
			LogUtil.OperateLog("[IAP_TRACK]PURCHASE_SUCCESS:"+this.selected_iap);
			break;
		}
	}
	
	private IEnumerator action_promote_buy_btn(Hashtable param)
	{
		yield return null;
		ClearParam();
		// If the promotion ended after the window opened, the window is reopened instead of buying
		// a stale product.
		if(!IapPromoteModel.HasIapPromote())
		{
			MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin,"action_open"),null);
		}else{
			yield return StartCoroutine(IapPurchase.Purchase(this.iap_promote_detail.product_id));
			int result = IapPurchase.GetLastErrorCode();
			Hashtable args = new Hashtable();
			switch(result)
			{
			case IapParam.ERR_APPLE_UTIL_INIT_NOT_FINISH:
				args.Add("content",DocmData.GetErrorDesc(10038));
				MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),args);
				break;
				
			case IapParam.ERR_SERVER_FAILED:
				args.Add("content",DocmData.GetErrorDesc(10014));
				args.Add("status",Const.ERR_OP_TYPE_PURCHASE);
				// Retry and mail here target the `IapPromote` window, not this one.
				args.Add("retry",MsgHelper.Action("IapPromote","action_retry"));
				args.Add("mail",MsgHelper.Action("IapPromote","action_mail"));
				MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),args);
				break;
				
			case IapParam.ERR_NONE:
				MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin,"action_RefreshGems"),null);
				break;
			}
		}
	}
	
	private IEnumerator action_retry(Hashtable param)
	{
		yield return null;
		ClearParam();
		// Re-purchases the last selected product, passing `true` as the second argument unlike
		// `action_buy_btn`.
		yield return StartCoroutine(IapPurchase.Purchase(this.selected_iap,true));
		int result = IapPurchase.GetLastErrorCode();
		Hashtable args = new Hashtable();
		switch(result)
		{
		case IapParam.ERR_APPLE_UTIL_INIT_NOT_FINISH:
			args.Add("content",DocmData.GetErrorDesc(10038));
			MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),args);
			break;
			
		case IapParam.ERR_SERVER_FAILED:
			args.Add("content",DocmData.GetErrorDesc(10014));
			args.Add("status",Const.ERR_OP_TYPE_PURCHASE);
			args.Add("retry",MsgHelper.Action("Iap","action_retry"));
			args.Add("mail",MsgHelper.Action("Iap","action_mail"));
			MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),args);
			break;
			
		case IapParam.ERR_NONE:
			MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin,"action_RefreshGems"),null);
			break;
		}
	}

	private IEnumerator action_mail(Hashtable param)
	{
		string mailaddress = DocmData.GetChargeMailAddress(UserData.GetServerId());
		HelpItem mail_info = DocmData.GetChargeMailInfo();
		BaseBasic bb = UserData.GetCurrentBaseBasic(Const.CURRENT_BASE);
		// Builds a mailto link: subject from the help item's question, body with user name, level,
		// coordinate id, server, user and game-centre ids, the help answer and the recent local
		// purchase.
		string recipentEmail= "mailto:" + mailaddress + "?&subject=" + mail_info.question + "&body=";
		recipentEmail = recipentEmail + UserData.GetUserName() + "    (" + bb.AtlasLevel  + ")    CID:"+  DataUtil.CoordToId(bb.Pos);
		recipentEmail = recipentEmail + ", SID:" + UserData.GetServerId() + ", UID:" + UserData.GetUserId();
		recipentEmail = recipentEmail + ", GID:" + CGameCenter.GetLocalUser(); 
		recipentEmail = recipentEmail + "\n";
		recipentEmail = recipentEmail + mail_info.answer + "\n";
		recipentEmail = recipentEmail + IapPurchase.GetRecentLocalIap();

		// Escaped so spaces, parentheses and newlines survive as URI characters before the OS mail
		// handler opens it.
		Application.OpenURL(System.Uri.EscapeUriString(recipentEmail));
		yield break;
	}

	private IEnumerator action_RefreshGems(Hashtable param)
	{
		yield return null;
		InitGems("action_RefreshGems");
	}
	/// <summary>
	/// Attaches the current gem total under the given action id, so open and refresh feed the same
	/// key.
	/// </summary>
	private void InitGems(string id)
	{
		int cur_gems = UserData.GetGems();
		AddParam(id,"gems",cur_gems);
	}
	//<=========button handle=====>
	private IEnumerator action__d_iap_item(Hashtable param)
	{
		yield return null;
		ClearParam();
		Transform item_button = (Transform)param["button"];
		// The product id is the first parameter encoded in the tapped button's name.
		List<string> paramList = Util.GetParamList(item_button.name);
		this.selected_iap = paramList[0];
		// The button and the new key are handed to the view, which can use them to mark the chosen
		// item.
		AddParam("button",item_button);
		AddParam("last_key",this.selected_iap);
	}
	private IEnumerator action_promote_sale_root_btn(Hashtable param)
	{
		MsgManager.Broadcast(MsgHelper.Action("IapPromote","action_open"),new Hashtable());
		yield break;
	}
	private IEnumerator action_promote(Hashtable param)
	{
		MsgManager.Broadcast(MsgHelper.Action("IapPromote","action_open"),new Hashtable());
		yield break;
	}
	
	/// <summary>
	/// The sale-update target from `Init`; it only clears pending params and does not rebuild the
	/// list.
	/// </summary>
	private IEnumerator action_refresh_window(Hashtable param)
	{
		yield return null;
		ClearParam();
	}
}
