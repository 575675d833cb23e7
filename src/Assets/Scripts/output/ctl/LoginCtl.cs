/*
 * Drives the login screen. Once the game finishes loading, it sends the login request and shows
 * progress through view params. It then opens the MainScene and Main plugins and waits for both to
 * report action_open:end before closing itself. A failed login opens the Error window, whose
 * commit retries the whole open sequence, and a maintenance-over message also reruns it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginCtl : WindowBaseCtl
{
	/// <summary>
	/// Maps each awaited plugin name to whether it has reported its open end; action_open polls
	/// this for false values.
	/// </summary>
	private Hashtable plugin_wait_list = new Hashtable();

	public LoginCtl()
	{
	}

	public static void Init()
	{
		string plugin_name = typeof(LoginCtl).ToString().Replace("Ctl", string.Empty);

        //传入游戏加载完毕的消息
		MsgManager.AddListener("system:game_load", MsgHelper.Action(plugin_name, "action_open"), true);
		MsgManager.AddListener(MsgHelper.Action("system", "action_maintain_over"), MsgHelper.Action(plugin_name, "action_maintain_over"), false);
	}
	
	public override System.Collections.IEnumerator action_init(System.Collections.Hashtable ht)
	{
		// Base init is started but not awaited.
		StartCoroutine(base.action_init(new Hashtable()));

		yield return false;
	}

	public override System.Collections.IEnumerator action_open(System.Collections.Hashtable ht)
	{
		yield return StartCoroutine(base.action_open(ht));
		MusicManager.Play(Enum_Music.start_music.ToString(), true, 1f);

		//聊天、邮件和战报在登录的回答到来之前准备好
		ChatModel.Initialize();
		MailModel.Initialize();
		ReportModel.Initialize();

		//登录请求, 进度条跟着请求走
		MdNetParam login_get = new MdNetParam(Const.s_x_request_url, "login_get", 0, false, false);
		login_get.SetIsLogin();
		// The first stage covers 0 to 0.6 of the bar and is tied to the login request's session
		// id.
		SetProgress(0f, 0.6f, 1, true, login_get.session_id, 0f);
		yield return StartCoroutine(NetProtocol.SyncRequest(login_get, false));
		int err_code = NetProtocol.GetErrCode(login_get, true);
		if (err_code != 0)
		{
			SetErrorWindow(err_code);
			// On failure the main scene is never opened; a retry goes through action_error_commit.
			yield break;
		}
		DataManager.m_finish_login = true;

		//打开主场景和主界面, 等它们加载完毕
		SetProgress(0.6f, 1f, 1, false, 0, 0.5f);
		// Cleared first because AddWaitPlugin uses Hashtable.Add, which throws on a key left over
		// from an earlier run.
		plugin_wait_list.Clear();
		AddWaitPlugin("MainScene");
		AddWaitPlugin("Main");
		MsgManager.Broadcast(MsgHelper.Action("MainScene", "action_open"), new Hashtable());
		MsgManager.Broadcast(MsgHelper.Action("Main", "action_open"), new Hashtable());
		// Checks once per frame until PluginInitCallBack has marked both plugins true.
		while (plugin_wait_list.ContainsValue(false))
		{
			yield return null;
		}
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
	}

	/** 进度条: LoginView.preview_open */
	private void SetProgress(float progress, float max_progress, int step, bool net, int seq_num, float rate)
	{
		AddParam("progress", progress);
		AddParam("max_progress", max_progress);
		AddParam("step", step);
		AddParam("net", net);
		AddParam("seq_num", seq_num);
		AddParam("rate", rate);
		PreRenderView();
	}

	public override System.Collections.IEnumerator action_close(System.Collections.Hashtable ht)
	{
		MusicManager.Stop(Enum_Music.start_music.ToString());
		yield break;
	}

	public System.Collections.IEnumerator action_error_commit(System.Collections.Hashtable ht)
	{
		Debuger.LogWarning("action_error_commit --");

		//重试认证
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), new Hashtable());
		yield return false;
	}

	private void SetErrorWindow(int errorCode)
	{
		Hashtable param = new Hashtable();
		string codeTxt = DocmData.GetErrorDesc(errorCode);
		if (string.IsNullOrEmpty(codeTxt))
		{
			codeTxt = "Network Error! Please check your network.";
		}
		param.Add("content", codeTxt);
		param.Add("commit", MsgHelper.Action(typeof(LoginCtl).ToString().Replace("Ctl", string.Empty), "action_error_commit"));		
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
	}

	/** 加入等待的插件 */
	private void AddWaitPlugin(string plugin_name)
	{
		// The callback is registered for each plugin and removed again once that plugin reports.
		plugin_wait_list.Add(plugin_name, false);
		
		MsgManager.AddListener(plugin_name + ":action_open:end", PluginInitCallBack);
	}
	
	private void PluginInitCallBack(Hashtable ht)
	{
		string plugin_name = (string)ht["plugin"];
		
		Debuger.LogWarning(plugin_name + " init over ");

		if (plugin_wait_list.ContainsKey(plugin_name))
		{
			// Removing and re-adding the key flips the value to true; reports from plugins that
			// are not awaited are ignored.
			plugin_wait_list.Remove(plugin_name);
			plugin_wait_list.Add(plugin_name, true);
			
			MsgManager.RemoveListener(plugin_name + ":action_open:end", PluginInitCallBack);
		}
		
	}


	public void action_maintain_over(Hashtable ht)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), new Hashtable());
	}


}
