/*
 * Controller for a window that moves the city to a chosen coordinate. action_open stores the
 * message names and callback table given by the opener and puts the default coordinate (1,1), the
 * current city coordinate and an icon under the keys DesignMoveView.view_open reads. Confirm turns
 * the typed x/y into a tile id and sends a synchronous move request. The window closes and the
 * caller's callback message goes out only when the request succeeds. Cancel and close both
 * broadcast the caller's cancel message and close the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class DesignMoveCtl : WindowBaseCtl
{
    System.Collections.Hashtable m_callback_param;
    
    string confirm_name = string.Empty;
    string cancel_name = string.Empty;
    string callback_name = string.Empty;
    
    public override IEnumerator action_init(System.Collections.Hashtable pop_params)
    {
        yield return StartCoroutine(base.action_init(pop_params));
    }
    public override IEnumerator action_open(System.Collections.Hashtable pop_params)
    {
        yield return StartCoroutine(base.action_open(pop_params));

        ClearParam();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        
        confirm_name = (string)pop_params["confirm"];
        cancel_name = (string)pop_params["cancel"];
        callback_name = (string)pop_params["callback"];
        // May be null. On confirm, the callback then gets an empty table instead.
        m_callback_param = (System.Collections.Hashtable)pop_params["callback_param"];
        
        //默认坐标（像素）
        AddParam("default_coord", new Coord(1, 1));
        AddParam("cur_coord",CityModel.GetCurrCoord());
        AddParam("icon", "100-73");
    }

    public IEnumerator action_cancel_btn(System.Collections.Hashtable param)
    {
        ClearParam();
        if (!string.IsNullOrEmpty(cancel_name))
        {
            MsgManager.Broadcast(cancel_name, new System.Collections.Hashtable());
        }
        yield return MsgManager.Broadcast(MsgHelper.Action("DesignMove", "action_close"), null);
    }

    public IEnumerator action_close_button(System.Collections.Hashtable param)
    {
        ClearParam();
        if (!string.IsNullOrEmpty(cancel_name))
        {
            MsgManager.Broadcast(cancel_name, new System.Collections.Hashtable());
        }
        yield return MsgManager.Broadcast(MsgHelper.Action("DesignMove", "action_close"), null);
    }


    public IEnumerator action_confirm_btn(System.Collections.Hashtable param)
    {
        ClearParam();
        
        //确定输入获得坐标，发送通知修改
        int x = 0;
        int y = 0;
        // TryParse leaves 0 when the text does not parse, so an empty field gives coordinate 0.
        // The view clamps typed values to at least 1.
        int.TryParse((string)param["x_input"], out x);
        int.TryParse((string)param["y_input"], out y);
        
        long id = CityModel.CoordToId(new Coord(x, y));
        MdNetParam net_param = ItemModel.GetMoveParam(id);
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param, true));
        int errCode = NetProtocol.GetErrCode(net_param, true);
        // On a non-zero error code the window stays open and no callback is sent, so the player
        // can try again.
        if (errCode != 0)
        {
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action("DesignMove", "action_close"), null);
        if (!string.IsNullOrEmpty(callback_name))
        {
            if (m_callback_param != null)
            {
                MsgManager.Broadcast(callback_name, m_callback_param);
            }
            else
            {
                MsgManager.Broadcast(callback_name, new System.Collections.Hashtable());
            }
        }
        
        yield break;
    }
}
