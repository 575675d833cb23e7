/*
 * Controls the base-list window and turns a click on a base row into a base switch. On open it
 * gathers the user's base list and the current base index and stores them as the params
 * "last_base" and "base_list", which are the keys the view reads. A base click reads the base
 * index from the button's name, switches to that base and the main scene unless both already
 * match, and then closes this window and the map tip. A coordinate click opens the world map at
 * the parsed position and closes this window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyBasesCtl : WindowBaseCtl
{
    /// <summary>
    /// Index of the current base: -1 until the first open, then the value compared with each
    /// clicked base.
    /// </summary>
    private int m_eLastBase = -1;

    public MyBasesCtl()
    {
    }


    public override IEnumerator action_open(Hashtable msg)
    {
        yield return StartCoroutine(base.action_open(msg));

        if (false == gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        List<BaseBrief> Bs = UserData.GetBaseList();

        m_eLastBase = CityModel.CurrentBase();
        ClearParam();
        AddParam("last_base", m_eLastBase);
        AddParam("base_list", Bs);
        yield return false;
    }



    public override IEnumerator action_close(Hashtable msg)
    {
        yield return false;
    }


    IEnumerator action_close_btn(Hashtable msg)
    {
        yield return false;
    }



    IEnumerator action__d_Base(Hashtable msg)
    {
        Transform btn = (Transform)msg["button"];
        List<string> param_list = Util.GetParamList(btn.name);
        // Row names come from the view as Util.AddParam(BaseId) + "Base", so the first param is
        // the base id; a non-numeric value makes int.Parse throw.
        int base_idx = int.Parse(param_list[0]);

        // Nothing is switched only when the main scene is showing and the clicked base is already
        // current; for example, clicking base 2 while on base 2 in the world map still switches
        // back to the main scene.
        if (false == (SceneManager.GetCurScene() == "MainScene"
            && base_idx == m_eLastBase))
        {
            m_eLastBase = base_idx;
            CityModel.SwitchBase(m_eLastBase);
            MdUtil.SwitchToMainScene();
            MsgManager.Broadcast(MsgHelper.Action("system", "action_switch_base"), new Hashtable());
        }

        MsgManager.Broadcast(MsgHelper.Action("MyBases", "action_close"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());

        yield return false;
    }


    IEnumerator action_coord_num(Hashtable in_param)
    {
        string coord_num = (string)in_param["coord_num"];
        Coord coord = new Coord();
        // The new Coord is replaced at once by the parsed result.
        coord = Util.StringToCrood(coord_num);
        MdUtil.SwitchToWorldMap(coord.x, coord.y);
        //修改窗口情况
        MsgManager.Broadcast(MsgHelper.Action("MyBases", "action_close"), new Hashtable());

        yield break;
    }
}
