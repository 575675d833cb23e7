/*
 * Keeps timers for Lua coroutines in a reusable slot list, and AddWaitSeconds returns the slot
 * index as a handle. When the helper's polling finds that a slot's duration has elapsed in real
 * time, the slot is freed and the Lua function CheckCoroutine is called with that index. Init must
 * run first to create the list, add the helper and look up the function.
 */
using UnityEngine;

using LuaInterface;

public static class LuaWaitSeconds
{
    public struct WaitSecondPair
    {
        public float real_time_sinceStartup;
        public float sec;
    }

    public static LuaWaitSecondsHelper m_wait_helper;

	static BetterList<WaitSecondPair> m_secs;
    static string m_func_name = "CheckCoroutine";

    public static LuaFunction m_func = null;

    static object[] args = new object[1];

    /// <summary>
    /// Duration value that marks a free slot; free slots are refilled before the list grows.
    /// </summary>
    const float c_nullsec = -1;

    public static void Init(LuaState l)
    {
        m_wait_helper = Manager.GetManagerObj().AddComponent<LuaWaitSecondsHelper>();
        m_secs = new BetterList<WaitSecondPair>();

        m_func = l.GetFunction(m_func_name);
    }

    public static int AddWaitSeconds(float sec)
    {
        int idx = -1;
        for (int i = 0; i < m_secs.size; ++i)
        {
            if (m_secs[i].sec == c_nullsec)
            {
                idx = i;
                break;
            }
        }

        WaitSecondPair pair;
        pair = new WaitSecondPair();

        // Real time is not affected by changes to Time.timeScale.
        pair.real_time_sinceStartup = Time.realtimeSinceStartup;
        pair.sec = sec;

        if (idx != -1)
        {
            m_secs[idx] = pair;
        }
        else
        {
            m_secs.Add(pair);

            idx = m_secs.size - 1;
        }

        return idx;
    }

    public static void RemoveWait(int idx)
    {
        // Indices past the end are ignored.
        if (idx < m_secs.size)
        {
            WaitSecondPair pair;
            pair = new WaitSecondPair();

            pair.real_time_sinceStartup = 0;
            pair.sec = c_nullsec;

            m_secs[idx] = pair;
        }
    }

    public static void CheckWait()
    {
        if (m_func == null)
        {
            return;
        }

        for (int i = 0; i < m_secs.size; ++i)
        {
            // already remove
            if (m_secs[i].sec == c_nullsec)
            {
                continue;
            }

            // Once a wait has elapsed, its slot is freed before the Lua call, so the callback may
            // start a wait that reuses this same index.
            if (Time.realtimeSinceStartup - m_secs[i].real_time_sinceStartup > m_secs[i].sec)
            {
                // remove info
                RemoveWait(i);

                if (m_func != null)
                {
                    args[0] = i;
                    m_func.Call(args);
                }
            }
        }
    }

}
