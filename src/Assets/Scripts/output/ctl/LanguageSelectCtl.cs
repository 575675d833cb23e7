/// <summary>
/// Controller for a language selection window. Opening runs the base window open and waits for it
/// to finish. The OK handler and action_close return at once, and the cancel and close buttons both
/// broadcast action_close to the current plugin.
/// </summary>
public class LanguageSelectCtl : WindowBaseCtl
{
	public LanguageSelectCtl()
	{

	}

	public override System.Collections.IEnumerator action_open(System.Collections.Hashtable ht)
	{
		yield return StartCoroutine(base.action_open(ht));

	}

	public override System.Collections.IEnumerator action_close(System.Collections.Hashtable ht)
	{
		yield break;
	}

	public System.Collections.IEnumerator action_language_ok_button(System.Collections.Hashtable ht)
	{
		yield break;
	}

	public System.Collections.IEnumerator action_language_cancel_button(System.Collections.Hashtable ht)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	public System.Collections.IEnumerator action_items_close_button(System.Collections.Hashtable ht)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}
}
