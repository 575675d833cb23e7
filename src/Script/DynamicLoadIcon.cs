/*
 * SetIcon stores a name and schedules CheckLoadIcon every 0.1 seconds, and CheckLoadIcon cancels
 * that repeat on its first run.
 */
using UnityEngine;

// CAUTION： try to load once.
public class DynamicLoadIcon : MonoBehaviour
{
	private string m_strIconName;
	
	public static string dyn_msg_uplaod = "dyn_resource_icon";

	public void SetIcon(string name)
	{
		m_strIconName = name;
		CancelInvoke();
		InvokeRepeating("CheckLoadIcon", 0f, 0.1f);	
	}

	public void StopSetIcon()
	{
		CancelInvoke();
	}

	void CheckLoadIcon()
	{
		CancelInvoke();
	}
}
