/*
 * After login, every fifth frame checks whether more than two real-time seconds have passed since
 * the last tip, then broadcasts the front queued tip to the Tip view and dequeues it.
 */
using UnityEngine;
using System.Collections;

public class TipHelper : MonoBehaviour {

	float m_last_show_time = 2.0f;
	static public float s_last_show_time = 0f;
	
	// Update is called once per frame
	void Update () {
		if (Time.frameCount % 5 == 0 && DataManager.m_finish_login && Time.realtimeSinceStartup - s_last_show_time > m_last_show_time) {
			PopTips();
		}
	}

	void PopTips()
	{
		TipDetail td = TipModel.GetTopTips();
		if (td == null)
			return;
		
		Hashtable ht = new Hashtable();
		ht.Add("tip_detail", td);
		
		MsgManager.Broadcast (MsgHelper.Action ("Tip", "action_open"), ht);
		
		TipModel.RemoveTopTips ();
		
		s_last_show_time = Time.realtimeSinceStartup;
	}
}
