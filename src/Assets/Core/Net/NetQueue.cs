/*
 * Pending requests for one protocol, plus a busy flag that allows only one to be dispatched until
 * SetCanRequest clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetQueue
{
    private bool mRequestFlag;
    private BetterList<NetParam> mRequestList = new BetterList<NetParam>();
    
    /// <summary>
    /// The i-- re-checks the item shifted into slot i after a removal.
    /// </summary>
    public void RemoveTypeOfRequest(int netIndex)
    {
        for(int i = 0;i<mRequestList.size;i++)
        {
            if (mRequestList[i].protocol_id == netIndex)
            {
                mRequestList.RemoveAt(i);
                i--;
            }
        }
    }

    public bool AddRequest(NetParam param)
    {
        // Non-abandonable requests are always accepted; abandonable ones only into an idle, empty
        // queue.
        if (mRequestList.size > 0 || mRequestFlag)
        {
            if (param.abandon_request)
            {
                return false;
            }
        }
        mRequestList.Add(param);
        return true;
    }

    /// <summary>
    /// Assumes the list is non-empty; callers check CanRequest first.
    /// </summary>
    public NetParam GetRequest()
    {
        mRequestFlag = true;
        NetParam param = mRequestList[0];
        mRequestList.RemoveAt(0);
        return param;
    }

    public bool CanRequest()
    {
        if (!mRequestFlag && mRequestList.size > 0)
        {
            return true;
        }
        return false;
    }

    public List<NetParam> ClearRequest()
    {
        List<NetParam> params_ = new List<NetParam>();
        for (int i = 0; i < mRequestList.size; i++) 
        {
            params_.Add(mRequestList[i]);
        }
        mRequestList.Clear();
        mRequestFlag = false;
        return params_;
    }

    public List<NetParam> ClearAbandonRequest()
    {
        List<NetParam> params_ = new List<NetParam>();
        // The index advances only when an item is kept, because RemoveAt shifts the rest left.
        for (int i = 0;i<mRequestList.size;)
        {
            if(mRequestList[i].abandon_request)
            {
                params_.Add(mRequestList[i]);
                mRequestList.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        return params_;
    }

    public BetterList<NetParam> GetAllRequest()
    {
        return mRequestList;
    }

    public void SetCanRequest()
    {
        mRequestFlag = false;
    }

    public int RequestNum()
    {
        return mRequestList.size;
    }
}
