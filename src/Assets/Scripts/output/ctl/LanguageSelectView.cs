/*
 * View for the language selection window. view_init caches the root's UIPlayTween and prepares no
 * named objects. Opening activates the root and plays the tween forward, and closing plays it in
 * reverse.
 */
using UnityEngine;

public class LanguageSelectView : WindowBaseView
{
	TransContainer ref_objs { get { return uit; } }
	private UIPlayTween anima;

	public LanguageSelectView()
	{

	}
	
	public override void view_init(System.Collections.Hashtable ht)
	{
		base.view_init(ht);
		
		// view_open and view_close use anima without a null check, so this must run before either
		// of them.
		anima = m_trans.GetComponent<UIPlayTween>();
		
		ref_objs.Prepare(new string[] {});
	}
	
	public override System.Collections.IEnumerator view_open(System.Collections.Hashtable ht)
	{	
		Util.SetActive(m_trans, true);
		anima.Play(true);
		yield break;
	}
	
	public void view_language_ok_button(System.Collections.Hashtable ht)
	{

	}
	
	public void view_language_cancel_button(System.Collections.Hashtable ht)
	{
	}

	public override System.Collections.IEnumerator view_close(System.Collections.Hashtable ht)
	{
		anima.Play(false);
		yield break;
	}
	
}
