/*
 * Reads the mystery gift from UserData and passes it to the view as the "gift" parameter, both
 * when the window opens and on refresh. Collecting sends a network request and closes the window,
 * as does the close button.
 */
using System.Collections;

public class MysteryGiftCtl : WindowBaseCtl
{
    MysteryGift m_mystery_gift;
    public override IEnumerator action_open(Hashtable ht)
    {
        yield return StartCoroutine(base.action_open(ht));

        m_mystery_gift = UserData.GetMysteryGift();
        AddParam("gift", m_mystery_gift);
    }

    public IEnumerator action_collect_btn(Hashtable ht)
    {
        // Broadcasts this plugin's action_close only on a zero error code, so a failed request
        // leaves the window open.
        MdNetParam pm = UserData.RequestGetMystery();
        yield return StartCoroutine(NetProtocol.SyncRequest(pm));
        int err_code = NetProtocol.GetErrCode(pm);

        if (err_code == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        }
    }

    IEnumerator action_refresh_gift(Hashtable ht)
    {
        // Re-reads the gift so the view gets current data, and closes the window itself once
        // openOrNot has turned false.
        m_mystery_gift = UserData.GetMysteryGift();
        AddParam("gift", m_mystery_gift);

        if (m_mystery_gift.openOrNot == false)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        }
        yield break;
    }

    public override IEnumerator action_close(Hashtable ht)
    {
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable ht)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }
}
