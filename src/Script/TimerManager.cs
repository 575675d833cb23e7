/*
 * Runs delayed callbacks against a game clock. SetGameTime anchors the clock to a given value, and
 * GameTime advances it with real time. AddTimer queues TimerInfo entries. A TimerManager component
 * added in Init calls CheckTimer every m_rate seconds, which fires and removes each entry whose
 * deadline has passed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Convinent Tool. Delay Function
public class TimerInfo
{
	/// <summary>
	/// Absolute deadline compared with GameTime, not a relative delay.
	/// </summary>
	public long delay;
	/// <summary>
	/// -1 means untagged; any other value makes AddTimer replace earlier timers with the same id.
	/// </summary>
	public long id;	// tag
	public Callback<Hashtable> func;
	public Hashtable param;
	public long max_delayed_time;	// 最多可以推迟多少秒触发

	public TimerInfo(long dy, Callback<Hashtable> f = null, long num = -1)
	{
		delay = dy;
		func = f;
		id = num;
		param = new Hashtable();
	}
	
	/// <summary>
	/// Replaces an existing key instead of letting Hashtable.Add throw on a duplicate.
	/// </summary>
	public void AddParam(object key, object value)
	{
		if (param.Contains(key))
		{
			param.Remove(key);
		}
		param.Add(key,value);
	}
}

public class TimerManager : Manager {

	private static TimerManager m_mana;
	private static float ControllRate = 1.0f;

	private static BetterList<TimerInfo> m_Timer = new BetterList<TimerInfo>();

	// game time
	private static long m_gameBaseTime = 0;
	private static float m_realBaseTime = 0.0f;

	public static void Init()
	{
		m_Timer.Clear();
		m_mana = Manager.GetManagerObj().AddComponent<TimerManager>();
		m_mana.StartTimer();
	}
	
	public static void UnInit()
	{
		if (m_mana != null)
		{
			m_mana.StopTimer();
		}
		m_Timer.Clear();
	}
	
	public void StartTimer()
	{
		// CancelInvoke comes first so repeated starts do not stack; m_rate is read once here, so
		// later changes apply only after the next StartTimer.
		CancelInvoke();
		InvokeRepeating("RunTimer", 0f, m_rate);
	}
	
	public void StopTimer()
	{
		CancelInvoke("RunTimer");
	}
	
	void RunTimer()
	{
		CheckTimer();
	}
	
	public static float m_rate
	{
		get{ return ControllRate;}
		set{ ControllRate = value;}
	}
	
	public static void AddTimer(TimerInfo info)
	{
		// Remove belong to TimerInfo.id
		if (info.id != -1)
		{
			int i=0;
			while(i < m_Timer.size)
			{
				if (m_Timer[i].id == info.id)
				{
					m_Timer.RemoveAt(i);
				}
				else 
				{
					++i;
				}
			}
		}
		m_Timer.Add(info);
	}
	
	public static TimerInfo GetTimer(int id)
	{
		for(int i=0;i < m_Timer.size;++i)
		{
			if (m_Timer[i].id == id)
			{
				return m_Timer[i];
			}
		}

		return null;
	}
	
	public static void CheckTimer()
	{
		int idx = 0;
		while (idx < m_Timer.size)
		{
			// A due timer is removed before its callback runs, so the callback can add or replace
			// timers without disturbing the walk. idx stays put because the removal shifts the
			// next timer into place.
			if (m_Timer[idx].delay <= GameTime())
			{
				TimerInfo info = m_Timer[idx];
				m_Timer.RemoveAt(idx);
				if (info.func != null)
				{
					info.func(info.param);
				}
			}
			else
			{
				++idx;
			}
		}
	}

	public static void SetGameTime(long gametime)
	{
		m_gameBaseTime = gametime;
		m_realBaseTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Returns 0 until SetGameTime is called, then the base plus whole real seconds since. For
	/// example, SetGameTime(1000) at realtime 5.0 read at 7.9 gives 1000 + (long)2.9 = 1002.
	/// </summary>
	public static long GameTime()
	{
		if(m_gameBaseTime == 0)
		{
			return 0;
		}

		return m_gameBaseTime + (long)(Time.realtimeSinceStartup - m_realBaseTime);
	}
	
	/// <summary>
	/// Real seconds since the last SetGameTime, or since startup if it was never called.
	/// </summary>
	public static float DeltaTime()
	{
		return Time.realtimeSinceStartup - m_realBaseTime;
	}
}
