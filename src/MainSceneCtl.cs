/*
 * Controls the main city scene. It relays data and guide messages to its own actions, plays a
 * click tween on a tapped building, then opens the panel that matches that plot's status and type.
 * action__d_place stores the tapped transform in clickTrans and opens a mask. The tween's finish
 * callback, OnTweenColorCallBack, reads clickTrans, looks up the plot through CityModel,
 * broadcasts the chosen panel's open action and closes the mask. action_open starts a repeating
 * CheckMusic timer that alternates two background tracks, and action_close stops whichever track
 * bgMusicName holds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class MainSceneCtl : SceneBaseCtl
{
    //当前trans信息
    private Transform clickTrans;
    /// <summary>
    /// Name of the background track last chosen by CheckMusic; action_close stops by this name, so
    /// it has to match the track that was played.
    /// </summary>
    private string bgMusicName;
    public string m_plugin_path = "prefab/scene/MainScene/";
    
    public MainSceneCtl()
    {

    }
    /// <summary>
    /// Static registration, separate from the per-instance actions; each AddListener pairs a "data"
    /// or "system" message with the matching MainScene action.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_city_list_update"), MsgHelper.Action("MainScene", "action_svr_city_list_update"));
        MsgManager.AddListener(MsgHelper.Action("system", "guide_begin"), MsgHelper.Action("MainScene", "action_guide_begin"));

    }
    #region action

    public override IEnumerator action_init(Hashtable ht)
    {

        //调用父类
        StartCoroutine(base.action_init(new Hashtable()));

        m_trans = this.transform;
        ClearParam();
        AddParam("trans", m_trans);
        Debug.LogWarning(m_trans.name + " action_init");
        yield break;
    }

    public override IEnumerator action_uninit(Hashtable ht)
    {
        Debug.LogWarning(m_trans.name + " action_uninit");
        yield return null;
    }

    public override IEnumerator action_open(Hashtable ht)
    {
        // Polls after 0.1 seconds and then every 2 seconds; CheckMusic cancels itself once the
        // scene object is inactive.
        InvokeRepeating("CheckMusic",0.1f,2f);
        Debug.LogWarning(m_trans.name + " action_open");
        // The current plot list is published as a param next to the "trans" param set during init.
        List<SpaceInfo> _space_info_list = CityModel.GetSpaceInfo();
        AddParam("space_info_list", _space_info_list);
        bool end = false;
        yield return end;
        yield break;

    }

    public override IEnumerator action_close(Hashtable ht)
    {
        MusicManager.Stop(bgMusicName);
        yield return null;

    }

    /// <summary>
    /// 第一张底图
    /// </summary>
    /// <param name="ht"></param>
    /// <returns></returns>
    IEnumerator action_MainSceneMap1(Hashtable ht)
    {

        bool end = false;
        yield return end;
        yield break;
    }

    /// <summary>
    /// 新手引导开始
    /// </summary>
    /// <param name="ht"></param>
    /// <returns></returns>
    IEnumerator action_guide_begin(Hashtable ht)
    {
        yield break;

    }

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="ht"></param>
    /// <returns></returns>
    IEnumerator action_svr_city_list_update(Hashtable ht)
    {
        bool end = false;
        yield return end;
        yield break;

    }

    /// <summary>
    /// 为view更新数据
    /// </summary>
    /// <param name="ht"></param>
    /// <returns></returns>
    IEnumerator view_svr_city_list_update(Hashtable ht)
    {
        yield break;
    }

    /// <summary>
    /// 建筑被点击
    /// </summary>
    /// <param name="ht"></param>
    /// <returns></returns>
    IEnumerator action__d_place(Hashtable ht)
    {
        MusicManager.Play(Enum_Music.a_normal_click.ToString());

        Transform _trans = (Transform)ht["button"];
        // Kept for OnTweenColorCallBack, which runs only when the tween ends; a second tap before
        // then overwrites it.
        clickTrans =_trans;
       
        TweenColor _tween_color = Util.GetOneWidget<TweenColor>(_trans);
        _tween_color.ClearCache();
        _tween_color.ResetToBeginning();
        // The callback is attached before Play so that the end of this tween triggers the panel
        // routing.
        _tween_color.SetOnFinished(OnTweenColorCallBack);

        Hashtable _ht = new Hashtable();
        _ht.Add("status", 1);
        // Opens the Mask view with status 1 while the tween runs; OnTweenColorCallBack broadcasts
        // its close after routing.
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), _ht);

        _tween_color.Play(true);

        bool end = false;
        yield return end;
        yield break;

    }

    #endregion

    /// <summary>
    /// 点击动作结束
    /// </summary>
    void OnTweenColorCallBack()
    {
        List<string> _list = Util.GetParamList(clickTrans.name);
        if (_list.Count < 1)
        {

            Debuger.LogWarning("OnTweenColorCallBack last trans error: "+clickTrans.name);
            return;
        }
        Debuger.LogWarning("click: " + clickTrans.name+" , "+_list[0]);

        // The first param taken from the button's name is the plot position; int.Parse throws if
        // it is not a number.
        int _building_pos = int.Parse(_list[0]);
        SpaceInfo _space_info = CityModel.GetOneSpaceInfo(_building_pos);


        Hashtable _ht = new Hashtable();
        _ht.Add("building_pos", _building_pos);
        string _tmp_str = string.Empty;
        // Status 1 opens CreateBuilding, while statuses 2 to 4 route by building type. For
        // example, status 3 with type 117 gives "Train", so the "Train" action_open is broadcast
        // with building_pos.
        switch (_space_info.status)
        {
            case 1:
                _tmp_str = "CreateBuilding";
                break;
            case 2:
            case 3:
            case 4:
                switch (_space_info.type)
                {
                    case 4://研究
                        _tmp_str = "Research";
                        break;
                    case 2:
                    case 117://训练
                        _tmp_str = "Train";
                        break;
                    case 0:
                    case 1:
                        _tmp_str = "Castle";
                        break;
                    case 7:
                        _tmp_str = "Hospital";
                        break;
                    case 16:
                        _tmp_str = "Altar";
                        break;
                    case 5:
                        _tmp_str = "WatchTower";
                        break;
                    case 6:
                        _tmp_str = "Embassy";
                        break;
                    case 18:
                        _tmp_str = "HeroHall";
                        break;
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 119:
                    case 120:
                    case 121:
                    case 122:
                    case 123:
                    case 124: //资源建筑
                        _tmp_str = "ResourceBuilding";
                        break;
                    default:
                        _tmp_str = "CommonBuilding";
                        break;
                }
                break;
                
        }


        MsgManager.Broadcast(MsgHelper.Action(_tmp_str, "action_open"), _ht);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());


    }


    private void CheckMusic()
    {
        if (this.m_trans.gameObject.activeSelf == false)
        {

            // Once stopped here, the timer runs again only if action_open is called again.
            CancelInvoke("CheckMusic");
            return;
        }

        if (MusicManager.IsPlaying(bgMusicName)==false)
        {
            // Switches to the other track each time the current one has stopped. When the first
            // check reaches this branch, the unset name differs from main_scene1, so main_scene1
            // is chosen.
            if (bgMusicName == Enum_Music.main_scene1.ToString())
            {
                bgMusicName = Enum_Music.main_scene2.ToString();
            }else
            {
                bgMusicName = Enum_Music.main_scene1.ToString();
            }
            MusicManager.Play(bgMusicName,false);
        }
        
    }


}
