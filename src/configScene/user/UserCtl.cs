/*
 * Opens a window controller: it runs the base open coroutine, makes sure the object is active,
 * then sends a login request through NetProtocol and waits for the reply before putting the
 * outcome in the shared parameter table. The other handlers clear or fill that table, and one of
 * them broadcasts an open action to another window.
 */
using UnityEngine;
using System.Collections;

public class UserCtl : WindowBaseCtl
{
	override public IEnumerator action_open(Hashtable param)
	{
		yield return StartCoroutine(base.action_open(param));

		if (this.gameObject.activeSelf == false)
		{
			this.gameObject.SetActive(true);
		}
		MdNetParam protocal_login_get = new MdNetParam(Const.s_x_request_url, "login_get", 0, false, false);
		protocal_login_get.SetIsLogin();
		
		// Waits for the request to finish, so that the error code read on the next line belongs to
		// this request.
		yield return StartCoroutine(NetProtocol.SyncRequest(protocal_login_get, true));
		int errCode = NetProtocol.GetErrCode(protocal_login_get, true);

		// The table is cleared before the result goes in, so entries from earlier actions do not
		// remain.
		ClearParam();

		if (errCode != 0)
		{
			Debuger.LogError("[action_open err]: " + errCode);
			AddParam("suc", true);
		}
		else
		{
			Debuger.LogError("[action_open suc]");
			AddParam("suc", true);
		}

		yield break;
	}

	override public IEnumerator action_close(Hashtable param)
	{
		yield return null;
	}

	IEnumerator action_change_btn(Hashtable param)
	{
		ClearParam();
		AddParam("name", "player.m_name");
		AddParam("might", "player.m_might.ToString()");
		AddParam("button", param["button"]);
		MsgManager.Broadcast(MsgHelper.Action("User2", "action_open"), new Hashtable());
		yield return false;
	}

	IEnumerator action_Label_dynamic(Hashtable param)
	{
		// 获得当前点击项
		Transform btn = (Transform)param["button"];
		// 获得当前UILabel组件
		UILabel label = Util.GetOneWidget<UILabel>(btn);
		// 获得当前点击URL
		string url = label.GetUrlAtPosition(UICamera.lastHit.point);
		// The URL is looked up at the last UI camera hit point, so it depends on the click that
		// started this action.
		if (!string.IsNullOrEmpty(url))
		{
			Debuger.LogWarning(url);
		}

		yield return false;
	}

	IEnumerator action_close_btn(Hashtable param)
	{
		ClearParam();
		yield return false;
	}
}
