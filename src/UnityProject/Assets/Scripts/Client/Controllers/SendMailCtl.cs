/*
 * Mail window controller that reads optional "type", "address", "title" and "status" entries when
 * opened and republishes type, address and title through its param store. The send button later
 * republishes the stored type and status. Because m_type and m_ReportStatus carry state from open
 * to send, a send is expected to follow an open.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SendMailCtl : WindowBaseCtl
{
    private int m_type = 0;
    /// <summary>
    /// Stays -1 until an open supplies "status"; an open without that key keeps the previous value.
    /// </summary>
    private int m_ReportStatus = -1;

    public SendMailCtl()
    {
    }

    public override IEnumerator action_open(Hashtable param)
    {
		// The base open is awaited before the window is activated and its params are filled.
		yield return StartCoroutine(base.action_open(param));
		if (!this.gameObject.activeInHierarchy)
            this.gameObject.SetActive(true);

        string address = string.Empty;
		string title = string.Empty;
        ClearParam();
        // A missing "type" resets m_type to 0 instead of keeping the last value.
        if (param.ContainsKey("type"))
            m_type = (int)param["type"];
        else
            m_type = 0;
        if (param.ContainsKey("address"))
            address = (string)param["address"];
		if (param.ContainsKey("title"))
			title = (string)param["title"];
		if (param.ContainsKey("status"))
			m_ReportStatus = (int)param["status"];



        AddParam("type", m_type);
        AddParam("address", address);
		AddParam("title", title);
        yield return null;
    }

    public override IEnumerator action_close(Hashtable param)
    {
        yield return null;
    }

    private IEnumerator action_items_close_button(Hashtable param)
    {
        yield return null;
    }

    private IEnumerator action_mail_send_button(Hashtable param)
    {
        // The store is cleared, so address and title from the open are not passed on with the
        // send.
        ClearParam();
        AddParam("type", m_type);
		AddParam("status", m_ReportStatus);
		yield return null;
    }
}
