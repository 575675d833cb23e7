/*
 * Runs the resource window: opening it loads a summary of all resources, and a boost button loads
 * one resource's detail, storing each as window params with a "re_pos" flag. Detail-row buttons
 * use, or buy and use, an item. If the item needs confirmation, the request is held in m_Param and
 * the Error dialog is opened with confirm and cancel actions that route back to this controller.
 * Otherwise the request is sent at once. A successful use re-broadcasts the boost action without a
 * button, so m_ShowDetailId, set by the last boost press, picks which detail is reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class ResourceCtl : WindowBaseCtl
{
    // 数据
    private MdNetParam m_Param;  // 网络参数
    /// <summary>
    /// Stays -1 until a boost button is pressed; refreshes that carry no button reuse the last
    /// stored id.
    /// </summary>
    private int m_ShowDetailId = -1;  // 详情操作物品Id

    
    public override IEnumerator action_open(Hashtable p)
    {
        // The base open runs to completion before this window's data is loaded.
        yield return StartCoroutine(base.action_open(p));

        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        // 获得相关数据
        ResourceListBrief brief = new ResourceListBrief();
        brief = ResourceModel.GetTotalResourceListBrief();

        // Defaults to true when the caller omits it; the back button and post-use refreshes pass
        // false.
        bool pos = true;
        if (p.ContainsKey("re_pos")) {
            pos = (bool)p["re_pos"];
        }

        ClearParam();
        AddParam("recource_list_brief", brief);
        AddParam("re_pos", pos);
    }

    public override IEnumerator action_close(Hashtable p)
    {
        yield break;
    }

    // 关闭
    public IEnumerator action_main_resource_close_button(Hashtable p)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    // 点击单个条目按钮.
    public IEnumerator action__d__d_resource_detail_list_item(Hashtable info)
    {
        // 获得按钮Id

        Transform button = (Transform)info["button"];
        // Element 1 of the list parsed from the button name is taken as the resource id; int.Parse
        // throws if it is not numeric.
        List<string> t = Util.GetParamList(button.name);

        // 启动开箱或获得窗口
        Hashtable ht = new Hashtable();
        ht.Add("resource_id", int.Parse(t[1]));
        MsgManager.Broadcast(MsgHelper.Action("ResourceBonus", "action_open"), ht);
        yield break;
    }

    // 加速按钮.
    public IEnumerator action_resource_boost_button(Hashtable p)
    {
        bool pos = true;
        // Refresh broadcasts carry no "button", so the id from the previous press is kept.
        if (p.ContainsKey("button")) {
            Transform trans = (Transform)p["button"];

            // 获得资源Id.
            m_ShowDetailId = int.Parse(Util.GetParamList(
                trans.parent.name)[1]);
        }
        if (p.ContainsKey("re_pos")) {
            pos = (bool)p["re_pos"];
        }

        // 启动资源详情收集
        ResourceTypeDetail dt = ResourceModel.GetResourceTypeDetail(m_ShowDetailId);
        ClearParam();
        AddParam("resource_type_detail", dt);
        AddParam("re_pos", pos);
        yield break;
    }

    // 返回资源主界面
    public IEnumerator action_window_back_button(Hashtable p)
    {
        Hashtable ht = new Hashtable();
        ht.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), ht);
        yield break;
    }



    //
    // 详情事件
    //

    // 物品使用按钮(购买并使用).
    public IEnumerator action_buy_and_use_item_btn(Hashtable p)
    {
        // 获得物品数据.
        Transform btn = (Transform)p["button"];
        // The button's grandparent is the item row; element 1 of its parsed name is the item id
        // and element 2 the count.
        int item_id = int.Parse(Util.GetParamList(
                btn.parent.parent.name)[1]);
        int item_count = int.Parse(Util.GetParamList(
                btn.parent.parent.name)[2]);

        // 取得物品购买使用的网络协议.
        MdNetParam param = ItemModel.ItemBuyUse(item_id, item_count, -1);
        
        string content = string.Empty;
        // When true, content holds the text shown in the dialog.
        if (ItemModel.NeedConfirm(item_id, ref content))
        {
            // Held so that the confirm callback can send the same request later.
            m_Param = param;

            // 启动错误提示界面
            Hashtable ht = new Hashtable();
            ht.Add("status", (int)DialogBoxStatus.CONFORM_AND_CANCEL);
            ht.Add("content", content);
            // The dialog is given these action names so the user's choice comes back to this
            // controller.
            ht.Add("confirm", MsgHelper.Action("Resource", "action_callback_confirm_use"));
            ht.Add("cancel", MsgHelper.Action("Resource", "action_callback_cancel"));

            yield return MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
        }
        else
        {
            yield return StartCoroutine(NetProtocol.SyncRequest(param, true));
            int err = NetProtocol.GetErrCode(param, true);

            // Error code 0 counts as success; the detail view is then rebuilt for the same
            // resource, because no button is passed.
            if (err == 0) {
                // 数据不用重新读取服务器
                Hashtable ht = new Hashtable();
                ht.Add("re_pos", false);
                MsgManager.Broadcast(MsgHelper.Action("Resource", 
                    "action_resource_boost_button"), ht);
            }
        }
    }

    // 使用物品
    public IEnumerator action_use_item_btn(Hashtable p)
    {
        // 获得物品数据.
        Transform btn = (Transform)p["button"];
        int item_id = int.Parse(Util.GetParamList(
                btn.parent.parent.name)[1]);

        // 取得物品使用的网络协议.
        string content = string.Empty;
        MdNetParam param = ItemModel.ItemUse(item_id, -1);
        
        if (ItemModel.NeedConfirm(item_id, ref content))
        {
            // Overwrites any request still waiting from an earlier dialog.
            m_Param = param;

            // 启动错误提示界面
            Hashtable ht = new Hashtable();
            ht.Add("status", (int)DialogBoxStatus.CONFORM_AND_CANCEL);
            ht.Add("content", content);
            ht.Add("confirm", MsgHelper.Action("Resource", "action_callback_confirm_use"));
            ht.Add("cancel", MsgHelper.Action("Resource", "action_callback_cancel"));

            yield return MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
        }
        else
        {
            yield return StartCoroutine(NetProtocol.SyncRequest(param, true));
            int err = NetProtocol.GetErrCode(param, true);

            if (err == 0) {
                // 数据不用重新读取服务器
                Hashtable ht = new Hashtable();
                ht.Add("re_pos", false);
                MsgManager.Broadcast(MsgHelper.Action("Resource",
                    "action_resource_boost_button"), ht);
            }
        }
    }

    // 查看详情按钮
    public IEnumerator action_creat_detail_info_button(Hashtable p)
    {
        Hashtable ht = new Hashtable();
        // Uses the id stored by the last boost press, so it is -1 if no detail view has been
        // opened.
        ht.Add("resource_id", m_ShowDetailId);
        MsgManager.Broadcast(MsgHelper.Action("ResourceBonus", "action_open"), ht);
        yield break;
    }

    //
    // 回调函数
    //

    // 确认使用
    private IEnumerator action_callback_confirm_use(Hashtable i_ht)
    {
        // 发送协议.
        yield return StartCoroutine(NetProtocol.SyncRequest(m_Param, true));
        // Same success check as the direct path; on failure nothing is refreshed.
        int err = NetProtocol.GetErrCode(m_Param, true);

        // 这里需要重拉信息
        if (err == 0)
        {
            Hashtable ht = new Hashtable();
            ht.Add("re_pos", false);
            MsgManager.Broadcast(MsgHelper.Action("Resource", 
                "action_resource_boost_button"), ht);
            yield return null;
        }
    }

    // 取消反馈
    private IEnumerator action_callback_cancel(Hashtable i_ht)
    {
        // Cancelling sends nothing; m_Param stays set until the next use button replaces it.
        yield return null;
    }
}
