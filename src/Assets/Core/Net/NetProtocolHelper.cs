/*
 * Hosts sync request coroutines; Stop cancels all of them.
 */
using UnityEngine;

public class NetProtocolHelper : MonoBehaviour
{
    public void Stop()
    {
        StopAllCoroutines();
    }
}
