/*
 * Every fifth frame, starts a SendRequest coroutine for each request Net reports ready;
 * StopRequest cancels those coroutines.
 */
using UnityEngine;

public class NetHelper : MonoBehaviour
{
    private NetParam net_param;

    public void StopRequest()
    {
        StopAllCoroutines();
    }
    
    void Update()
    {
        if (Time.frameCount % 5 == 0)
        {
            NetRequest();
        }
    }

    void NetRequest()
    {
        net_param = Net.GetRequest();
        while (net_param != null)
        {
            StartCoroutine(Net.SendRequest(net_param));
            net_param = Net.GetRequest();
        }
    }
}
