/*
 * Shows the reinforcement window as two panels: a scrolling list of encamped reinforcements and a
 * detail panel listing one camp's troops. Both scroll lists are bound once in view_init and fill
 * rows through callbacks that index the currently held brief or troop list, so each list must be
 * assigned before its row count is set. Opening shows the list panel, an item click swaps to
 * detail, and back restores the list and broadcasts a reopen to the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ReinforceView : WindowBaseView
{	
	TransContainer m_view_panel { get { return uit; } }
	private UIPlayTween m_tween;
    private string m_item_name = "reinforce_item";
    private string m_troop_item = "embassy_troop_item";

    /// <summary>
    /// Row heights for the troop and reinforcement rows, passed to each scroll list's Init.
    /// </summary>
    private int m_item_troop_height = 132;
    private int m_item_reinforce_height = 145;

    private List<EnCampBrief> m_encampbrief_list;
    private List<TroopSize> m_troop_list;
    private InstantianObjList m_reinforce_item_list = new InstantianObjList();
    private InstantianObjList m_troop_item_list = new InstantianObjList();

    private EnCampDetail m_embassy_detail = new EnCampDetail();

    public ReinforceView()
	{
	}

    override public void view_init( Hashtable ht )
	{
		base.view_init( ht );
		m_tween = this.m_trans.GetComponent<UIPlayTween>();
			

		m_view_panel.Prepare(
			new string[]{"back_btn","close_btn","create_building_title",
                        "embassy_encamped_root","embassy_encamped_list","embassy_encamped_item_list",
                        "empty_encamped_list_desc", "encamp_detail_root","encamp_detail_troop_list", "encamp_detail_troop_item_list", "detail"});

        GameObject obj_item = (GameObject)ResourceManager.Load(prefabPath + m_item_name);
        GameObject obj_troop_item = (GameObject)ResourceManager.Load(prefabPath + m_troop_item);
        // Each list is bound to its scroll root, item container, row prefab and row height, and
        // scrolls vertically.
        m_reinforce_item_list.Init(m_view_panel["embassy_encamped_list"].transform, m_view_panel["embassy_encamped_item_list"].transform, obj_item, m_item_reinforce_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        m_troop_item_list.Init(m_view_panel["encamp_detail_troop_list"].transform, m_view_panel["encamp_detail_troop_item_list"].transform, obj_troop_item, m_item_troop_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        m_reinforce_item_list.SetDynamic(SetReinforceItemValue);
        m_troop_item_list.SetDynamic(SetTroopItemValue);

    }

    private void SetTroopItemValue(Transform trans, int _layerIdx)
    {

        // _layerIdx must stay below m_troop_list.Count; this holds because view__d_reinforce_item
        // assigns the list before passing its Count as the maximum index.
        TroopSize d_item = m_troop_list[_layerIdx];
        m_view_panel[trans]["troop_img"].icon = d_item.icon.ToString();
        m_view_panel[trans]["troop_name"].text = d_item.name;
        m_view_panel[trans]["troop_num"].text = d_item.num.ToString();
    }

    private void SetReinforceItemValue(Transform trans, int _layerIdx)
    {
        EnCampBrief d_item = m_encampbrief_list[_layerIdx];
        string desc_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 13);

        // The brief's key is encoded into the row name, and the controller's
        // action__d_reinforce_item reads the first parameter back from the clicked button's name
        // as the camp id, so both encodings must stay in step.
        trans.name = Util.AddParam(d_item.key) + "reinforce_item";

        m_view_panel[trans]["reinforce_img"].icon = d_item.heroIconId;
        m_view_panel[trans]["item_troop"].text = DocmData.GetEscLabel(40004, d_item.troopSize.ToString() );
        m_view_panel[trans]["item_name"].text = DocmData.GetEscLabel(40002,d_item.player_name);
        // The origin coordinate is joined as x&y, so 12 and 40 become 12&40.
        m_view_panel[trans]["item_from"].text =  DocmData.GetEscLabel(40003, d_item.coord.x+ "&"+d_item.coord.y);

    }

    override public IEnumerator view_open(Hashtable ht)
	{
        
		// The root is activated before the optional tween plays, so the window shows even without
		// a tween.
		m_view_panel[m_trans].active = true;
		if(m_tween != null)
		{
			m_tween.Play( true );
		}
        string name = (string)ht["name"];
        Coord coord = (Coord)ht["coord"];
        m_encampbrief_list = (List<EnCampBrief>)ht["encamped_list"];

        m_view_panel["embassy_encamped_root"].active = true;
        m_view_panel["back_btn"].active = false;
        m_view_panel["encamp_detail_root"].active = false;

        m_view_panel["create_building_title"].text = DocmData.GetEscLabel(54, coord.x + "&" + coord.y);
        // A null or empty list hides the scroll list and shows the empty description; otherwise
        // the row count is set from the same list the row callback indexes.
        if (m_encampbrief_list == null || m_encampbrief_list.Count == 0)
        {
            m_view_panel["embassy_encamped_list"].active = false;
            m_view_panel["empty_encamped_list_desc"].active = true;
        }
        else
        {
            m_view_panel["embassy_encamped_list"].active = true;
            m_view_panel["empty_encamped_list_desc"].active = false;
            m_reinforce_item_list.SetLayerMaxIdx(m_encampbrief_list.Count, false);
        }
        yield return null;
		        
	}

	override public IEnumerator view_close(Hashtable ht)
	{
		// With a tween, only the reverse animation is played; without one, the root is deactivated
		// directly.
		if(m_tween != null)
		{
			m_tween.Play( false );
		}

		else
		{
			m_view_panel[m_trans].active = false;
		}

        yield return null;
    }

    IEnumerator view__d_reinforce_item(Hashtable ht)
    {
        // Entering detail hides the list panel and shows the back button and detail panel;
        // view_back_btn reverses exactly these three flags.
        m_view_panel["embassy_encamped_root"].active = false;
        m_view_panel["back_btn"].active = true;
        m_view_panel["encamp_detail_root"].active = true;

        m_embassy_detail = (EnCampDetail)ht["reinforce_detail"];
        // m_troop_list must be replaced before SetLayerMaxIdx below, since SetTroopItemValue
        // indexes it.
        m_troop_list = m_embassy_detail.troopList;

        m_view_panel["encamp_detail_root"]["item_img"].icon = m_embassy_detail.heroIconId;
        m_view_panel["encamp_detail_root"]["detail_desc"]["target"].text = DocmData.GetEscLabel(23003, UiUtil.ConstrainStringSafe(m_embassy_detail.target_player_name, CONSTRAIN_STRING_SIZE.NAME_LENGTH_CHAR));
        m_view_panel["encamp_detail_root"]["detail_desc"]["Name"].text = DocmData.GetLabel(22000) + " " + m_embassy_detail.heroName;
        m_view_panel["encamp_detail_root"]["detail_desc"]["player_name"].text = DocmData.GetEscLabel(15006, UiUtil.ConstrainStringSafe(m_embassy_detail.player_name, CONSTRAIN_STRING_SIZE.NAME_LENGTH_CHAR));
        m_view_panel["encamp_detail_root"]["detail_desc"]["Lv"].text = DocmData.GetLabel(65) + "  " + m_embassy_detail.heroLv;
        m_view_panel["encamp_detail_root"]["detail_desc"]["Status"].text = DocmData.GetEscLabel(15002, m_embassy_detail.stateName);
        m_troop_item_list.SetLayerMaxIdx(m_troop_list.Count, false);
        yield return null;
    }

    IEnumerator view_back_btn(Hashtable ht)
	{        
        m_view_panel["embassy_encamped_root"].active = true;
        m_view_panel["back_btn"].active = false;
        m_view_panel["encamp_detail_root"].active = false;
        // These values come from the controller's action_back_btn, which resends the name,
        // coordinate and list cached on opening.
        string name = (string)ht["name"];
        Coord coord = (Coord)ht["coord"];
        List<EnCampBrief> encampbrief_list = (List<EnCampBrief>)ht["encamped_list"];

        Hashtable tmp_ht = new Hashtable();
        tmp_ht.Add("name", name);
        tmp_ht.Add("coord", coord);
        tmp_ht.Add("encamped_list", encampbrief_list);
        // Broadcasting the open action runs the controller's action_open again with the same data,
        // so the list is set up as on first opening.
        MsgManager.Broadcast( MsgHelper.Action("Reinforce", "action_open"), tmp_ht );
        yield return null;
    }

    IEnumerator view_close_btn(Hashtable ht)
    {
		// Same closing path as view_close: the reverse tween if present, otherwise direct
		// deactivation.
		if(m_tween != null)
		{
			m_tween.Play( false );
		}

		else
		{
			m_view_panel[m_trans].active = false;
		}
        
        yield return null;
    }
} 
