/*
 * Logs, with its tag and call count, any real-time gap over 2 ms since construction or the
 * previous LogCost call. Timing restarts after each call.
 */
using UnityEngine;
public class TimeCost
{
    public TimeCost(string tag="")
    {
        start = Time.realtimeSinceStartup;
        m_tag = tag;
        num = 0;
    }
    public void LogCost(string tag="")
    {
        if (Time.realtimeSinceStartup - start > 0.002f)
        {
            Debuger.LogWarning(m_tag+":  "+tag+"  "+num+"  "+(Time.realtimeSinceStartup - start));
        }
        start = Time.realtimeSinceStartup;
        num++;
    }
    string m_tag; 

    float start;
    int num;
}
