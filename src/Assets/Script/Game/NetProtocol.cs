/*
 * Sends network requests to NetProtoBase unless MaintainModel reports type 2 or 3. While
 * GuideModel.IsGuideing() is true, requests go to GuideModel.HandleRequest instead. The progress
 * and error helpers pass straight through.
 */
using System.Collections;
using UnityEngine;

public class NetProtocol
{
    public static int AsyncRequest(NetParam param)
    {
        MaintainInfo info = MaintainModel.GetMaintain();
        if (info.type != 3 && info.type != 2)
        {
            if (!GuideModel.IsGuideing())
            {
                return NetProtoBase.AsyncRequest(param);
            }
            else
            {
                GuideModel.HandleRequest(param);
                // A request handed to the guide, or blocked by maintenance, returns 0 instead of
                // NetProtoBase's result.
                return 0;
            }            
        }
        else
		{
			// Under type 2, only a param whose param_data is "update" still reaches the network;
			// type 3 blocks everything.
			if (info.type == 2 && param.param_data == "update") 
			{
				return NetProtoBase.AsyncRequest (param);
			}
            else
            {
                return 0;
            }
		}           
    }

    public static IEnumerator SyncRequest(NetParam param, bool showmask = true)
    {
        MaintainInfo info = MaintainModel.GetMaintain();
        // Under types 2 and 3 the coroutine ends at once, with no mask and no request, even for
        // "update".
        if (info.type != 3 && info.type != 2)
        {
            if (showmask)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), new Hashtable());
            }
            // Unlike AsyncRequest, a request made while guiding still goes to the network once
            // GuideModel.IsFinishRequest reports it finished.
            if (GuideModel.IsGuideing() && GuideModel.IsFinishRequest(param) == false)
            {
                GuideModel.HandleRequest(param);
                if (showmask)
                {
                    MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
                }
            }

            else
            {
                yield return NetProtoBase.net_protocol_helper.StartCoroutine(NetProtoBase.SyncRequest(param, true));
            }
        }
    }

    public static float GetProgress(int sum)
    {
        return NetProtoBase.GetProgress(sum);
    }

    public static int GetErrCode(NetParam param, bool show = true)
    {
        return NetProtoBase.GetErrCode(param, show);
    }
}
