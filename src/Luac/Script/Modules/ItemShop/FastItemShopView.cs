/*
 * Shows the quick-shop window from the controller's item, status and require_num parameters.
 * view_open picks one of three button groups: use when status is 0 and the item is owned,
 * buy-and-use when status is 0 and none is owned, and buy when status is 1. It then fills in the
 * item details and colors the owned count against the required count. view_buy_item_btn redraws
 * the buy layout with an item read from its parameters. view_close plays the tween backwards, or
 * hides the window directly when there is no tween.
 */
using System.Collections;

public class FastItemShopView : WindowBaseView
{
    TransContainer m_widgets { get { return uit; } }
    UIPlayTween m_play_tween;
    int m_require_num = 0;

    public FastItemShopView()
    {
    }

    public override void view_init(Hashtable param)
    {
        base.view_init(param);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
    }

    public override IEnumerator view_open(Hashtable param)
    {
        m_widgets[m_trans].active = true;

        // The tween component is optional; without it the window simply becomes active with no
        // animation.
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }

        Item item = (Item)param["item"];
        int status = (int)param["status"];
        // This is kept in a field because view_buy_item_btn recolors the owned count without
        // receiving require_num.
        m_require_num = (int)param["require_num"];

        // Any status other than 0 or 1 leaves all three button roots in their previous state.
        if (status == 0)
        {
            if (item.own_count > 0)
            {
                m_widgets["buy_and_use_root"].active = false;
                m_widgets["use_root"].active = true;
                m_widgets["buy_root"].active = false;

            }
            else
            {
                m_widgets["buy_and_use_root"].active = true;
                m_widgets["use_root"].active = false;
                m_widgets["buy_root"].active = false;

                // Only the root being shown gets its cost text, which is item.gold.
                m_widgets["buy_and_use_root"]["gems_cost"].text = item.gold.ToString();
            }
        }
        else if (status == 1)
        {
            m_widgets["buy_and_use_root"].active = false;
            m_widgets["use_root"].active = false;
            m_widgets["buy_root"].active = true;

            m_widgets["buy_root"]["gems_cost"].text = item.gold.ToString();
        }

        m_widgets["item_icon"].icon = item.icon;
        m_widgets["item_name_label"].text = item.name;
        m_widgets["item_desc_label"].text = item.desc;
        m_widgets["item_own_label"].text = DocmData.GetEscLabel((int)Doc.DLABEL_ID.CHEST_BUY_OWN_NUM, item.own_count.ToString());
        // Owning exactly the required count counts as enough. For example, own 3 with require 3 is
        // green, while own 2 with require 3 is red.
        if (item.own_count >= m_require_num)
        {
            m_widgets["item_own_label"].color = UiUtil.GetEnumColor((int)EnumColor.TurkeyGreen);
        }
        else
        {
            m_widgets["item_own_label"].color = UiUtil.GetEnumColor((int)EnumColor.Red);
        }
        m_widgets["item_require_label"].text = DocmData.GetEscLabel((int)Doc.DLABEL_ID.CHEST_BUY_REQUIRE_NUM, m_require_num.ToString());

        yield break;
    }

    private void view_buy_item_btn(Hashtable param)
    {
        // The controller's action_buy_item_btn republishes the reloaded item under this same key.
        // The icon, texts and color are redrawn here, but the require label is left as it was.
        Item item = (Item)param["item"];

        m_widgets["buy_and_use_root"].active = false;
        m_widgets["use_root"].active = false;
        m_widgets["buy_root"].active = true;

        m_widgets["buy_root"]["gems_cost"].text = item.gold.ToString();
        m_widgets["item_icon"].icon = item.icon;
        m_widgets["item_name_label"].text = item.name;
        m_widgets["item_desc_label"].text = item.desc;
        m_widgets["item_own_label"].text = DocmData.GetEscLabel((int)Doc.DLABEL_ID.CHEST_BUY_OWN_NUM, item.own_count.ToString());
        if (item.own_count >= m_require_num)
        {
            m_widgets["item_own_label"].color = UiUtil.GetEnumColor((int)EnumColor.TurkeyGreen);
        }
        else
        {
            m_widgets["item_own_label"].color = UiUtil.GetEnumColor((int)EnumColor.Red);
        }
    }

    public override IEnumerator view_close(Hashtable param)
    {
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            // Without a tween the window is hidden directly; with a tween, only the reverse play
            // is started here.
            m_widgets[m_trans].active = false;
        }

        yield break;
    }
}
