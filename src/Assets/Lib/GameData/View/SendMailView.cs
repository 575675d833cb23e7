/*
 * Runs the mail-writing window. view_init stores the scroll root's starting position and clip
 * offset, and view_open fills the recipient and title from the param table and locks or unlocks
 * the recipient field by mail type. The send handler checks the recipient and the body, builds a
 * SendMail, makes a title from the body when none was typed, and waits for the network request
 * before broadcasting follow-up actions. Closing plays the tween backward, or hides the window
 * when there is no tween.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class SendMailView : WindowBaseView
{
	TransContainer m_ControlManager { get { return uit; } }
	UIPlayTween m_Tweener;

	/// <summary>
	/// Scroll state captured in view_init. SystemMailReset puts both values back, so each opening
	/// starts from this state and not from wherever the last scroll ended.
	/// </summary>
	Vector3 m_ListRootPos = new Vector3();
	Vector2 m_ClipOffset = new Vector2();

	public SendMailView()
	{
	}

	public override void view_init(Hashtable param)
	{
		string[] buttons = {"mail_send_button" , "mail_reciever_insert", "mail_title_insert",
			"mail_article_insert", "mail_scroll_ctl", "items_close_button","content_scroll_view_camera", "mutiply_name_desc"};
		m_ControlManager.Prepare(buttons);

		m_Tweener = m_trans.GetComponent<UIPlayTween>();

		m_ListRootPos = m_ControlManager["mail_scroll_root"].transform.localPosition;
		m_ClipOffset = m_ControlManager["mail_scroll_root"].panel.clipOffset;

		m_ControlManager["mail_reciever_insert"].input.defaultText = string.Empty;
		m_ControlManager["mail_title_insert"].input.defaultText = string.Empty;
		m_ControlManager["mail_scroll_ctl"].input.defaultText = string.Empty;
	}

	public override IEnumerator view_open(Hashtable param)
	{
		m_ControlManager["mail_reciever_insert"].input.defaultText  = string.Empty;
		m_ControlManager["mail_title_insert"].input.defaultText  = string.Empty;
		m_ControlManager["mail_scroll_ctl"].input.defaultText  = string.Empty;

		m_ControlManager[m_trans].active = true;
		if(m_Tweener!= null)
			m_Tweener.Play(true);

		SystemMailReset();

		int type = (int)param["type"];
		// A nonzero type hides mutiply_name_desc and turns off the recipient's BoxCollider, so the
		// prefilled address takes no taps. Type 0 shows the hint and allows typing. The cast
		// throws if "type" is missing or is not a boxed int.
		if(type != 0)
		{
			m_ControlManager["mutiply_name_desc"].active = false;
			m_ControlManager["mail_reciever_insert"].transform.GetComponent<BoxCollider>().enabled = false;
		}else{
			m_ControlManager["mutiply_name_desc"].active = true;
			m_ControlManager["mail_reciever_insert"].transform.GetComponent<BoxCollider>().enabled = true;
		}

		string address = (string)param["address"];
		// The address is written to both the label text and input.value because the send handler
		// reads .text.
		m_ControlManager["mail_reciever_insert"].text  = address;
		m_ControlManager["mail_reciever_insert"].input.value  = address;

		string title = (string)param["title"];
		m_ControlManager["mail_title_insert"].text  = title;
		m_ControlManager["mail_title_insert"].input.value  = title;

		m_ControlManager["mail_article_insert"].text  = string.Empty;
		m_ControlManager["mail_scroll_ctl"].input.value  = string.Empty;

		yield return null;
	}

	public override IEnumerator view_close(Hashtable empty_table)
	{
		m_ControlManager["mail_reciever_insert"].text  = string.Empty;
		m_ControlManager["mail_title_insert"].text  = string.Empty;
		m_ControlManager["mail_article_insert"].text  = string.Empty;

		if (m_Tweener != null)
			m_Tweener.Play(false);
		else
			m_ControlManager[m_trans].active = false;

		yield return null;
	}

	IEnumerator view_items_close_button(Hashtable param)
	{
		if (m_Tweener != null)
			m_Tweener.Play(false);
		else
			m_ControlManager[m_trans].active = false;

		yield return null;
	}

	IEnumerator view_mail_send_button(Hashtable param)
	{
		int type = (int)param["type"];
		string recieverAddress = m_ControlManager["mail_reciever_insert"].text;
		string title = m_ControlManager["mail_title_insert"].text;
		string article = m_ControlManager["mail_article_insert"].text;

		int status = (int)param["status"];

		// Only the body is trimmed. A body of nothing but whitespace becomes empty and fails the
		// check below.
		article = article.Trim();

		if ( string.IsNullOrEmpty(recieverAddress))
		{
			Hashtable errTable = new Hashtable();
			errTable.Add("content", DocmData.GetErrorDesc(10039));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), errTable);
			yield break;
		}
		if(string.IsNullOrEmpty(article))
		{
			Hashtable errTable = new Hashtable();
			errTable.Add("content", DocmData.GetErrorDesc(10020));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), errTable);
			yield break;
		}
		SendMail sendMail = new SendMail();
		sendMail.to = new List<string>();
		sendMail.to_type = type;

		// Type 0 reads the recipient text as a semicolon-separated list: "a;b" gives two names,
		// each checked. One bad name stops the send, and "a;" also puts an empty second entry
		// through the check. Type 1 sends the whole text as an alliance name. Any other type sends
		// with an empty to list.
		if(type == 0)
		{
			string[] aryName = recieverAddress.Split(';');
			for (int i = 0; i < aryName.Length; i++)
			{
				EnumErrType ErrType = Util.CheckInputName(aryName[i], 3);
				if (ErrType != EnumErrType.none)
				{
					Hashtable errTable = new Hashtable();
					errTable.Add("content", DocmData.GetErrorDesc(10039));
					MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), errTable);
					yield break;
				}

				sendMail.to.Add(aryName[i]);
			}
		}
		else if(type == 1)
		{
			sendMail.alliance = recieverAddress;

			EnumErrType ErrType = Util.CheckInputName(recieverAddress, 3);
			if (ErrType != EnumErrType.none)
			{
				Hashtable errTable = new Hashtable();
				errTable.Add("content", DocmData.GetErrorDesc(10039));
				MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), errTable);
				yield break;
			}
		}

		//件名がなかったら、本文の最初の行から最大40文字を件名にする
		if(title.Length == 0)
		{
			// rowCount ends as the index of the first newline, or as the full length when there is
			// none.
			int rowCount = 0;
			for(int i = 0; i < article.Length; i++)
			{
				if(article[i] == '\n')
				{
					break;
				}
				rowCount++;
			}
			// For "Hello\nworld", rowCount is 5, so the title is "Hello". For a 60-character body
			// on one line, the title is the first 40 characters.
			int subTitleLen = (article.Length > 40) ? 40 : article.Length;
			subTitleLen = (subTitleLen > rowCount) ? rowCount : subTitleLen;
			title = article.Substring(0, subTitleLen);
		}

		m_ControlManager["mail_title_insert"].input.value  = title;

		sendMail.title = title;
		sendMail.body = article;

		MdNetParam param1 = MailModel.RequestSendMail(sendMail);
		// The request finishes before the error code is read. Only code 0 saves the mail locally
		// and closes the window, so after a failure the form keeps its contents.
		yield return StartCoroutine(NetProtocol.SyncRequest(param1, true));
		int errCode = NetProtocol.GetErrCode(param1, true);

		if(errCode == 0)
		{
			MailModel.SaveSendMail(sendMail);
			MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_close"), new Hashtable());
		}

		// The report window opens whenever status is not MAIL_DEFAULT, whatever the error code
		// was.
		if(status != (int)EnumMailStatus.MAIL_DEFAULT)
		{
			Hashtable reportTable = new Hashtable();
			reportTable.Add("status", status);
			MsgManager.Broadcast(MsgHelper.Action("ReportMail", "action_open"), reportTable);
		}

		yield return null;
	}

	void SystemMailReset()
	{
		m_ControlManager["mail_scroll_root"].transform.localPosition = m_ListRootPos;
		m_ControlManager["mail_scroll_root"].panel.clipOffset = m_ClipOffset;
	}
}
