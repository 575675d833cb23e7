/*
 * Draws a march arrow from a start point to a target on the world map and places a troop marker
 * along it by elapsed time. It also picks a direction-specific animation prefab and tweens the
 * marker to the target. Awake wraps the transform in TransContainer, through which the arrow_root,
 * arrow and road children are reached, so SetMapArrow needs Awake to have run. SetMapArrow stores
 * the ActionDetail for ShowTroop, then calls SetArrow, SetTroopPos and SetTroopAni in turn, and
 * SetTroopAni calls SetAnimation.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class WorldMapArrow : MonoBehaviour {

    /// <summary>
    /// Child lookup wrapper around this transform, built in Init; all child access goes through it.
    /// </summary>
    TransContainer trans_c;
    Transform m_trans;
    ActionDetail ad;
    string dynamic_path = "prefab/scene/WorldMap/Prefab/MapTask/";
    /// <summary>
    /// Name of the animation prefab now shown, so SetAnimation can skip reloading it.
    /// </summary>
    string m_road_ani_string = string.Empty;

   

    void Awake()
    {
        Init();
    }
    void Init()
    {
        if (m_trans == null)
        {
            m_trans = transform;
        }
        trans_c = new TransContainer(m_trans);
    }
    

    public void ShowTroop()
    {
        Hashtable goto_data = new Hashtable();
        goto_data.Add("status", 1);
        goto_data.Add("action_detail", ad);
        MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_open"), goto_data);
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="begin_pos">发兵点</param>
    /// <param name="end_pos">目标点</param>
    public void SetMapArrow(Vector3 begin_pos, Vector3 end_pos, ActionDetail ad_in)
    {
        // Kept for ShowTroop, which broadcasts it under the MarchArmy open action.
        this.ad = ad_in;

        m_trans.localPosition = begin_pos;

        // Progress is one minus remaining time (Duration() minus game time) over the total from
        // GetTimeLonggot; 100 remaining of 400 gives 0.75, and values outside 0..1 count as
        // finished.
        float per_ani = 1.0f - (ad_in.Duration() - TimerManager.GameTime()) / (float)ad.GetTimeLonggot(); 
        if ((per_ani > 1.0f)||(per_ani<0.0f))
        {
            per_ani = 1.0f;
        }

        Vector3 out_pos = end_pos - begin_pos;

        float z_angle = 0;
        // A zero-length path hides the arrow and leaves the angle at 0.
        if (out_pos == Vector3.zero)
        {
            trans_c["arrow_root"].active = false;
        }
        else
        {
            trans_c["arrow_root"].active = true;
            // Degrees from Atan2, between -180 and 180.
            z_angle = Mathf.Atan2(out_pos.y, out_pos.x) * Mathf.Rad2Deg;
        }
        SetArrow(out_pos, z_angle, ad_in);
        SetTroopPos(out_pos, per_ani);
        SetTroopAni(out_pos, z_angle, ad_in);


    }

    void SetArrow(Vector3 out_pos, float angle, ActionDetail ad_in)
    {
        // The arrow sprite is turned to the path and its height stretched to the path length.
        trans_c["arrow"].transform.localEulerAngles = new Vector3(0, 0, angle);
        trans_c["arrow"].tex_size = new Vector2(trans_c["arrow"].tex_size.x, out_pos.magnitude);
        // Flow 0 uses icon 2 for attacks on monsters or players and 0 otherwise, flow 1 uses icon
        // 1, and other flows keep the current icon.
        switch (ad_in.Flow())
        {
            case 0:
                if ((ad_in.Type() == ActionType.ATTACK_MONSTER) || (ad_in.Type() == ActionType.ATTACK_PLAYER))
                {
                    trans_c["arrow"].icon = DataUtil.GetIconName(ICON_TYPE.MAP_ARROW, 2);
                }
                else
                {
                    trans_c["arrow"].icon = DataUtil.GetIconName(ICON_TYPE.MAP_ARROW, 0);
                }
                break;
            case 1:
                trans_c["arrow"].icon = DataUtil.GetIconName(ICON_TYPE.MAP_ARROW, 1);
                break;
            default:

                break;
        }
    }

    void SetTroopPos(Vector3 out_pos, float pos_percentage)
    {
        trans_c["road"].transform.localPosition = out_pos * pos_percentage;
        // The marker stays at least 50 units from the start along the path; with a zero path it
        // stays at the start.
        if (trans_c["road"].transform.localPosition.magnitude < 50)
        {
            trans_c["road"].transform.localPosition = out_pos.normalized * 50;
        }
    }

    void SetTroopAni(Vector3 out_pos, float angle, ActionDetail ad_in)
    {
        int pos_flow = 0;
        int pos_status = 0;
        // Exact angles map to the four axis directions and open ranges to the diagonals, numbered
        // 1 to 8 counterclockwise from right; anything else logs and falls back to 8.
        if(angle == 0) 
        {//→
            pos_flow = 1;
        }
        else if(angle > 0 && angle < 90) 
        {//↗
            pos_flow = 2;
        }
        else if(angle == 90) 
        {//↑
            pos_flow = 3;
        }
        else if(angle > 90 && angle < 180) 
        {//↖
            pos_flow = 4;
        }
        else if(angle == 180 || angle == -180) 
        {//←
            pos_flow = 5;
        }
        else if(angle < -90 && angle > -180) 
        {//↙
            pos_flow = 6;
        }
        else if(angle == -90) 
        {//↓
            pos_flow = 7;
        }
        else if(angle < 0 && angle > -90) 
        {//↘
            pos_flow = 8;
        }
        else
        {
            Debug.Log("[special degree]:" + angle);
            pos_flow = 8;
        }

        switch(pos_flow) 
        {
            // Directions 2 to 5, up-right through left, pick the second animation variant.
            case 2:
            case 3:
            case 4:
            case 5:
                pos_status = 1;
                break;
            default:
                pos_status = 0;
                break;
        }

        float scale_flow = 0;
        switch(pos_flow) 
        {
            // Directions 4 to 7, up-left through down, mirror the marker by turning it 180 degrees
            // about Y. For example 135 degrees gives direction 4, variant 1 and a flip, so an
            // attack uses attack2.
            case 4:
            case 5:
            case 6:
            case 7:
                scale_flow = 180;
                break;
            default:
                scale_flow = 0;
                break;
        }
  
        trans_c["road"].transform.localEulerAngles = new Vector3(trans_c["road"].transform.localEulerAngles.x, scale_flow, trans_c["road"].transform.localEulerAngles.z);
        
        string ani_resource_name = string.Empty;
        switch(ad_in.Type())
        {
            case ActionType.REINFORCE:
            case ActionType.REDEPLOY:
                ani_resource_name = (pos_status == 0) ? "reinforce1" : "reinforce2";
                break;
            case ActionType.TRANSLATION:
                ani_resource_name = (pos_status == 0) ? "transport2" : "transport1";
                break;
            case ActionType.DISCOVERY:
                ani_resource_name = (pos_status == 0) ? "scout2" : "scout1";
                break;
            default:
                ani_resource_name = (pos_status == 0) ? "attack1" : "attack2";
                break;
        }
        SetAnimation(ani_resource_name);



        // Stops any running tween on the marker without completing it, then moves it linearly to
        // the target over the remaining time plus 2.
        trans_c["road"].transform.DOKill(false);
        trans_c["road"].transform.DOLocalMove(out_pos, ad_in.Duration() - TimerManager.GameTime() + 2).SetEase(Ease.Linear);
    }

    void SetAnimation(string ani_resource_name)
    {
        // An unchanged animation name keeps the existing instance.
        if (ani_resource_name == m_road_ani_string)
        {
            return;
        }
        
        Transform links = trans_c["road"].transform;
        string path_asset_ani = ani_resource_name;
        // Replaces the previous dynamic_root holder with a new empty one at the marker's origin.
        if (trans_c[links]["dynamic_root"] != null)
        {
            UnityEngine.Object.DestroyImmediate(trans_c[links]["dynamic_root"].gameObject);
        }
        GameObject dynamic_root = new GameObject("dynamic_root");
        trans_c[dynamic_root].parent = links;
        trans_c[dynamic_root].transform.localPosition = UnityEngine.Vector3.zero;
        //path_asset_ani是文件夹的名称（文件的理解层词说法）  animation是prefab必须有的anim控制组件
        GameObject ani_instance = ResourceManager.LoadInstantiate(dynamic_path + path_asset_ani);


        // On a failed load the new holder stays empty and the name is not recorded, so the next
        // call tries again.
        if (ani_instance == null)
        {
            Debuger.LogError("[troop not exist]: " + ani_instance);
            return;
        }
        trans_c[ani_instance].parent = dynamic_root.transform;
        trans_c[ani_instance].transform.localScale = UnityEngine.Vector3.one;

        m_road_ani_string = ani_resource_name;
        

    }

}
