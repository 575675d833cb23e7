/*
 * Runs LuaWaitSeconds.CheckWait once every five frames from Update.
 */
using UnityEngine;

public class LuaWaitSecondsHelper : MonoBehaviour
{
	void Update() 
    {
        if (Time.frameCount % 5 == 0)
        {
            LuaWaitSeconds.CheckWait();
        }
    }
}
