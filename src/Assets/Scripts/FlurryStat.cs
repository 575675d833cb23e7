/*
 * Wraps the Facebook Android initialization and event-logging calls. Both act only when
 * Const.ANDROID is true, and they log an exception's message instead of letting it propagate.
 */
using UnityEngine;


/// <summary>
/// 统计
/// </summary>
public class FlurryStat : MonoBehaviour
{
	static public void InitFacebook()
	{
		if (Const.ANDROID)
		{
			try
			{
				FacebookAndroid.init(true);
			}
			catch (System.Exception e)
			{
				Debug.Log(e.Message);
			}
		}
	}
	static public void TrackFacebookEvent(string eventName)
	{
		if (Const.ANDROID)
		{
			Debug.Log("track fb event:"+eventName);
			try
			{
				FacebookAndroid.logEvent(eventName, null);
			}
			catch (System.Exception e)
			{
				Debug.Log(e.Message);
			}
		}
	}
}
