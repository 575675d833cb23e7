/*
 * Drives a quick item-purchase window. action_open records the item from the id parameter, a
 * status, a quest type, a time-quest type and an optional callback message name, then republishes
 * require_num, item and status for the view. The button actions reuse that stored state. Buying
 * reloads the item from ItemModel after its request. Use and buy-and-use first send a time-quest
 * refresh request when the type is FakeTeleport, stopping on a nonzero error code; otherwise they
 * broadcast the callback and close the window.
 */
using System.Collections;

public class FastItemShopCtl : WindowBaseCtl
{
    private Item m_item = new Item();
    private int m_status = 0;
    private int m_type = 0;
    private int m_time_quest_type = 0;
    private string m_action_callback = string.Empty;

    public FastItemShopCtl()
    {
    }

    public override IEnumerator action_open(Hashtable param)
    {
        yield return StartCoroutine(base.action_open(param));

        // The window object is reactivated if it was hidden before any parameters are read.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        //default
        m_item = new Item();
        int id = 0;
        int require_num = 0;
        m_status = 0;
        if (param.ContainsKey("status"))
        {
            m_status = (int)param["status"];
        }
        if (param.ContainsKey("id"))
        {
            id = (int)param["id"];
            m_item = ItemModel.GetItemById(id);
        }
        else
        {
            //没传参数直接返回
            yield break;
        }

        if (param.ContainsKey("require_num"))
        {
            require_num = (int)param["require_num"];
        }

        m_type = 0;
        if (param.ContainsKey("type"))
        {
            m_type = (int)param["type"];
        }

        m_time_quest_type = 0;
        if (param.ContainsKey("time_quest_type"))
        {
            m_time_quest_type = (int)param["time_quest_type"];
        }
        if (param.ContainsKey("action_callback"))
        {
            m_action_callback = (string)param["action_callback"];
        }
        else
        {
            m_action_callback = string.Empty;
        }

        // After ClearParam only these three keys are added; the type, time-quest type and callback
        // stay in fields for the button actions.
        ClearParam();
        AddParam("require_num", require_num);
        AddParam("item", m_item);
        AddParam("status", m_status);
    }

    public override IEnumerator action_close(Hashtable param)
    {
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable param)
    {
        // Closing fires the callback only in status 1, which the view shows as the buy-only
        // layout; in status 0 it just closes.
        if (m_status == 1 && !string.IsNullOrEmpty(m_action_callback))
        {
            MsgManager.Broadcast(m_action_callback, new Hashtable());
        }

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);

        yield break;
    }

    /// <summary>
    /// 快捷购买并使用道具
    /// </summary>
    public IEnumerator action_buy_and_use_item_btn(Hashtable param)
    {
        // m_type is matched against TimeQuestType values; only FakeTeleport sends a request, here
        // passing m_item.gold along with the item's id.
        switch (m_type)
        {
            case (int)QuestModel.TimeQuestType.Normal:
                break;
            case (int)QuestModel.TimeQuestType.FakeTeleport:
                MdNetParam req = QuestModel.RefreshTimeQuest(m_time_quest_type, m_item.gold, m_item.id);
                yield return StartCoroutine(NetProtocol.SyncRequest(req));
                if (NetProtocol.GetErrCode(req) != 0)
                {
                    // A nonzero error code ends the coroutine here, so neither the callback nor
                    // the close message is sent and the window stays open.
                    yield break;
                }
                break;
            default:
                break;
        }

        if(!string.IsNullOrEmpty(m_action_callback))
        {
            MsgManager.Broadcast(m_action_callback, new Hashtable());
        }

        // This closes through the fixed plugin name FastItemShop rather than m_cur_plugin.
        MsgManager.Broadcast(MsgHelper.Action("FastItemShop", "action_close"), null);
    }

    /// <summary>
    /// 快捷购买道具
    /// </summary>
    public IEnumerator action_buy_item_btn(Hashtable param)
    {
        MdNetParam req = ItemModel.ItemBuy(m_item.id);
        yield return StartCoroutine(NetProtocol.SyncRequest(req));

        // The item is reloaded after the request so that any change from the purchase shows. It is
        // republished under item for the view.
        m_item = ItemModel.GetItemById(m_item.id);
        AddParam("item", m_item);
    }

    /// <summary>
    /// 快捷使用道具
    /// </summary>
    public IEnumerator action_use_item_btn(Hashtable param)
    {
        switch (m_type)
        {
            case (int)QuestModel.TimeQuestType.Normal:
                break;
            case (int)QuestModel.TimeQuestType.FakeTeleport:
                // This is the same refresh as buy-and-use, but it passes 0 for the gold argument.
                MdNetParam req = QuestModel.RefreshTimeQuest(m_time_quest_type, 0, m_item.id);
                yield return StartCoroutine(NetProtocol.SyncRequest(req));
                if (NetProtocol.GetErrCode(req) != 0)
                {
                    yield break;
                }
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(m_action_callback))
        {
            MsgManager.Broadcast(m_action_callback, new Hashtable());
        }

        MsgManager.Broadcast(MsgHelper.Action("FastItemShop", "action_close"), null);
    }
}
