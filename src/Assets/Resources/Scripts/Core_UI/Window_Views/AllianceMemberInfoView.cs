/*
 * A popup view showing one player's details in one of four layouts, chosen by a "type" value in
 * the open data. view_init prepares named child widgets and registers the four layout roots as
 * tabs. view_open shows the view, plays its tween forward, switches to the matching tab and fills
 * it from data["member_detail"], and view_close plays the tween backward. In alliance mode,
 * HandlePosition then sets the management buttons by comparing data["position"] with the member's
 * fix_position. The demote and promote handlers redraw the alliance layout with that same pair of
 * calls.
 */
using System.Collections;

/// <summary>
/// 聯盟信息界面
/// </summary>
public class AllianceMemberInfoView : WindowBaseView
{
	/// <summary>
	/// Aliases the base class's uit; children are reached through the names prepared in view_init.
	/// </summary>
	TransContainer widget_table { get { return uit; } }
	/// <summary>
	/// Assigned in view_init and used by view_open and view_close, so view_init must run before
	/// either of them.
	/// </summary>
	private UIPlayTween ui_plytween = null;
	/// <summary>
	/// Holds the four layout roots; SetTab picks which of them is the current tab.
	/// </summary>
	TabGroup tab_group = new TabGroup();
    public override void view_init(Hashtable data)
    {
        base.view_init(data);

		// Read from the view's own transform; if the component is absent, the later Play calls
		// fail.
		ui_plytween = m_trans.GetComponent<UIPlayTween>();

		string[] childs = new string[]
		{
			"player_name",
			"chat_pop_member_root",
			"alliance_member_root",
            "rank_pop_member_root",
            "chat_alliance_member_root"
		};
		// Only these top-level names are prepared; deeper widgets are reached by chaining indexers
		// from them, e.g. widget_table["alliance_member_root"]["desc_root"]["1_name_desc"].
		widget_table.Prepare(childs);

		// Each layout root is registered here so that view_open can switch among them with SetTab.
		tab_group.AddTab(widget_table["chat_pop_member_root"].transform);
		tab_group.AddTab(widget_table["alliance_member_root"].transform);
        tab_group.AddTab(widget_table["rank_pop_member_root"].transform);
        tab_group.AddTab(widget_table["chat_alliance_member_root"].transform);
    } // end func

    public override IEnumerator view_open(Hashtable data)
    {
		// The view is activated before the tween plays.
		Util.SetActive(m_trans, true);
		ui_plytween.Play(true);

		// The value goes through ToString before int.Parse, so a boxed int or a numeric string
		// both work. A missing key makes the indexer return null and ToString throw, and
		// non-numeric text makes int.Parse throw. A value outside 0 to 3 matches no case: the view
		// opens but no tab is chosen and nothing is filled.
		int type = int.Parse( data["type"].ToString() );// 打開模式(0:聯盟模式 , 1:排名模式, 2:聊窗個人, 3:聊窗全聯盟)
		switch(type)
		{
		    case 0:
                tab_group.SetTab(widget_table["alliance_member_root"].transform);
                SetAllianceMemberInfo(data);
                // Only alliance mode runs HandlePosition. Rank and personal-chat modes set their
                // buttons inside their own setters, and full-alliance chat mode hides its whole
                // button root for the current user.
                HandlePosition(data);
                break;
            case 1:
                tab_group.SetTab(widget_table["rank_pop_member_root"].transform);
                SetRankMemberInfo(data);
                break;
            case 2:
                tab_group.SetTab(widget_table["chat_pop_member_root"].transform);
                SetChatMemberInfo(data);
                break;
            case 3:
                tab_group.SetTab(widget_table["chat_alliance_member_root"].transform);
                SetChatAllianceMemberInfo(data);
                break;
		}

		// Yields once, so the caller's coroutine ends after a single step.
		yield return false;
    } // end func

    public override IEnumerator view_close(Hashtable data)
    {
		// Only the tween is reversed; the transform is not deactivated here.
		ui_plytween.Play(false);
        yield return false;
    } // end func

    #region 私有函數
    /// <summary>
    /// 設置聯盟界面
    /// </summary>
    /// <param name="data"></param>
    private void SetAllianceMemberInfo(Hashtable data)
    {
        // The cast throws if the entry holds another type. A missing entry gives null, which fails
        // on the first member access.
        AllianceMemberDetail member_detail = ( AllianceMemberDetail )data[ "member_detail" ];

		// The header name is shared by all four layouts, so each setter overwrites it.
		widget_table["player_name"].text = member_detail.fix_name;
        
        widget_table["alliance_member_root"]["desc_root"]["1_name_desc"].text = member_detail.fix_name;
        widget_table["alliance_member_root"]["desc_root"]["2_might_desc"].text = member_detail.fix_might.ToString();
        widget_table["alliance_member_root"]["desc_root"]["3_player_level_desc"].text = member_detail.fix_level.ToString();
        widget_table["alliance_member_root"]["desc_root"]["5_position_desc"].text = DocmData.GetAlliancePostDesc(member_detail.fix_position);
        widget_table["alliance_member_root"]["desc_root"]["4_last_online_desc"].text = Util.GetTimeString( (long)member_detail.lastTime ).ToString();
        // Resource and reinforcement amounts go through LongValueToString with 1 as its second
        // argument before GetEscLabel builds the text. Point counts and contribution use plain
        // ToString with label 10107.
        widget_table["alliance_member_root"]["desc_root"]["6_share_resource_desc"]["num_desc"].text = DocmData.GetEscLabel( 10105, Util.LongValueToString( (long)member_detail.resource, 1 ) );
        widget_table["alliance_member_root"]["desc_root"]["6_share_resource_desc"]["point_desc"].text = DocmData.GetEscLabel( 10107, member_detail.cityPoints.ToString() );
        widget_table["alliance_member_root"]["desc_root"]["7_reinforce_troops_desc"]["num_desc"].text = DocmData.GetEscLabel( 10106, Util.LongValueToString( (long)member_detail.reinforcements, 1 ) ); 
        widget_table["alliance_member_root"]["desc_root"]["7_reinforce_troops_desc"]["point_desc"].text = DocmData.GetEscLabel( 10107, member_detail.reinforcePoint.ToString() );
        widget_table["alliance_member_root"]["desc_root"]["8_contribution_desc"]["desc"].text = DocmData.GetEscLabel( 10107, member_detail.contribution.ToString() );

        // The star icon is shown only for contribution levels 1 to 5. For example, 0 or 6 hides
        // the sprite, while 3 loads the CONTRIBUTE_STAR icon for level 3.
        if (member_detail.fix_contribution_level <= 0 || member_detail.fix_contribution_level > 5)
        {
            widget_table["alliance_member_root"]["desc_root"]["8_contribution_desc"]["sprite"].active = false;
        }
        else
        {
            widget_table["alliance_member_root"]["desc_root"]["8_contribution_desc"]["sprite"].icon = DataUtil.GetIconName(ICON_TYPE.CONTRIBUTE_STAR, member_detail.fix_contribution_level);
            widget_table["alliance_member_root"]["desc_root"]["8_contribution_desc"]["sprite"].MakePixelPerfect();
        }

		// Each resource and reinforcement row is arranged here from its num and point labels,
		// after both have received their new text.
		UiUtil.SetWidgetLeftRight( 
			widget_table["alliance_member_root"]["desc_root"]["6_share_resource_desc"]["num_desc"].transform,
			widget_table["alliance_member_root"]["desc_root"]["6_share_resource_desc"]["point_desc"].transform,
			0f,
			true ); 
		
		UiUtil.SetWidgetLeftRight( 
			widget_table["alliance_member_root"]["desc_root"]["7_reinforce_troops_desc"]["num_desc"].transform,
			widget_table["alliance_member_root"]["desc_root"]["7_reinforce_troops_desc"]["point_desc"].transform,
			0f,
			true ); 
	} // end func
    /// <summary>
    /// 設置排名界面
    /// </summary>
    /// <param name="data"></param>
    private void SetRankMemberInfo(Hashtable data)
    {
        // Rank mode reads a RankPlayerInfo, whose fields (name, uforce, ulevel, alname) differ
        // from those of AllianceMemberDetail.
        RankPlayerInfo member_detail = (RankPlayerInfo)data["member_detail"];

        widget_table["player_name"].text = member_detail.name;
        
        widget_table["rank_pop_member_root"]["desc_root"]["1_name_desc"].text = member_detail.name;
        widget_table["rank_pop_member_root"]["desc_root"]["2_might_desc"].text = member_detail.uforce.ToString();
        widget_table["rank_pop_member_root"]["desc_root"]["3_player_level_desc"].text = member_detail.ulevel.ToString();
        // With no alliance name, null or empty, both fields show label 19 and the alliance button
        // is hidden.
        if (member_detail.alname == null || member_detail.alname == string.Empty)
        {
            widget_table["rank_pop_member_root"]["desc_root"]["4_alliance_desc"].text = DocmData.GetLabel(19);
            widget_table["rank_pop_member_root"]["desc_root"]["5_position_desc"].text = DocmData.GetLabel(19);
            widget_table["rank_pop_member_root"]["rank_alliance_button"].active = false;
        }
        else
        {
            widget_table["rank_pop_member_root"]["desc_root"]["4_alliance_desc"].text = member_detail.alname;
            widget_table["rank_pop_member_root"]["desc_root"]["5_position_desc"].text = DocmData.GetAlliancePostDesc(member_detail.alposition);
            widget_table["rank_pop_member_root"]["rank_alliance_button"].active = true;
        }

        // The button is turned on every time and then hidden for the current user, so a state left
        // from an earlier open does not carry over.
        widget_table["rank_pop_member_root"]["rank_mail_button"].active = true;
        if (member_detail.uid == UserData.GetUserId())
        {
            widget_table["rank_pop_member_root"]["rank_mail_button"].active = false;
        }
    } // end func
    /// <summary>
    /// 按職位設置管理按鈕
    /// </summary>
    /// <param name="data"></param>
    private void HandlePosition(Hashtable data)
    {
		AllianceMemberDetail member_detail = ( AllianceMemberDetail )data[ "member_detail" ];
        // Unboxed straight to int, so the entry must hold a boxed int. A long or a string throws
        // InvalidCastException.
        int op_position = (int)data["position"];
        int my_position = member_detail.fix_position;

        // In this branch all three management buttons show, whatever the two position values are.
        if (AllianceModel.IsAllianceChampions())
        {
            widget_table["alliance_member_root"]["button_root"]["alliance_demote_button"].active = true;
            widget_table["alliance_member_root"]["button_root"]["alliance_promote_button"].active = true;
            widget_table["alliance_member_root"]["button_root"]["alliance_remove_button"].active = true;
        }
        else if(AllianceModel.CanManageAlliance())
		{
            // Trace with data["position"] = 4: for a member with fix_position 2, demote and remove
            // show and promote shows (4 > 3). For fix_position 3, demote and remove show but
            // promote does not (4 > 4 is false). For fix_position 5, none of them show.
            widget_table["alliance_member_root"]["button_root"]["alliance_demote_button"].active = op_position > my_position;
            widget_table["alliance_member_root"]["button_root"]["alliance_promote_button"].active = op_position > my_position + 1;
            widget_table["alliance_member_root"]["button_root"]["alliance_remove_button"].active = op_position > my_position;
		}
		else
		{
            widget_table["alliance_member_root"]["button_root"]["alliance_demote_button"].active = false;
            widget_table["alliance_member_root"]["button_root"]["alliance_promote_button"].active = false;
            widget_table["alliance_member_root"]["button_root"]["alliance_remove_button"].active = false;
		} // end if

        // This check runs after all three branches, so a member with fix_position 1 never gets the
        // demote button, even in the champions branch.
        if (my_position == 1)
        {
            widget_table["alliance_member_root"]["button_root"]["alliance_demote_button"].active = false;
        }

		widget_table[ "alliance_member_root" ][ "button_root" ][ "alliance_mail_button" ].active = true;
		// When the member is the current user, mail and all three management buttons are hidden,
		// overriding every earlier decision.
		if( member_detail.fix_uid == UserData.GetUserId() )
		{	
			widget_table[ "alliance_member_root" ][ "button_root" ][ "alliance_mail_button" ].active = false;
			widget_table[ "alliance_member_root" ][ "button_root" ][ "alliance_demote_button" ].active = false;
			widget_table[ "alliance_member_root" ][ "button_root" ][ "alliance_promote_button" ].active = false;
			widget_table[ "alliance_member_root" ][ "button_root" ][ "alliance_remove_button" ].active = false;
		} // end if
    } // end func

    /// <summary>
    /// 設置聊天的界面
    /// </summary>
    /// <param name="data"></param>
    private void SetChatMemberInfo(Hashtable data)
    {
        AllianceMemberDetail member_detail = (AllianceMemberDetail)data["member_detail"];

        widget_table["player_name"].text = member_detail.fix_name;

        widget_table["chat_pop_member_root"]["desc_root"]["1_name_desc"].text = member_detail.fix_name;
        widget_table["chat_pop_member_root"]["desc_root"]["2_might_desc"].text = member_detail.fix_might.ToString();
        widget_table["chat_pop_member_root"]["desc_root"]["3_player_level_desc"].text = member_detail.fix_level.ToString();
        // Same no-alliance handling as rank mode, applied to allianceName with label 19 and the
        // view-alliance button.
        if (string.IsNullOrEmpty(member_detail.allianceName))
        {
            widget_table["chat_pop_member_root"]["desc_root"]["4_alliance_desc"].text = DocmData.GetLabel(19);
            widget_table["chat_pop_member_root"]["desc_root"]["5_position_desc"].text = DocmData.GetLabel(19);
            widget_table["chat_pop_member_root"]["chat_view_alliance_button"].active = false;
        }
        else
        {
            widget_table["chat_pop_member_root"]["desc_root"]["4_alliance_desc"].text = member_detail.allianceName;
            widget_table["chat_pop_member_root"]["desc_root"]["5_position_desc"].text = DocmData.GetAlliancePostDesc(member_detail.fix_position);
            widget_table["chat_pop_member_root"]["chat_view_alliance_button"].active = true;
        }

        // Both buttons are reset to visible first, then hidden when the member is the current
        // user.
        widget_table["chat_pop_member_root"]["chat_wispher_button"].active = true;
        widget_table["chat_pop_member_root"]["chat_mail_button"].active = true;
        if (member_detail.fix_uid == UserData.GetUserId())
        {
            widget_table["chat_pop_member_root"]["chat_wispher_button"].active = false;
            widget_table["chat_pop_member_root"]["chat_mail_button"].active = false;
        }
    } // end func
    /// <summary>
    /// 設置聊天一聯盟的界面
    /// </summary>
    /// <param name="data"></param>
    private void SetChatAllianceMemberInfo(Hashtable data)
    {
        // Fills the same fields as the alliance layout but under chat_alliance_member_root, and
        // does not call HandlePosition.
        AllianceMemberDetail member_detail = (AllianceMemberDetail)data["member_detail"];

        widget_table["player_name"].text = member_detail.fix_name;
        
        widget_table["chat_alliance_member_root"]["desc_root"]["1_name_desc"].text = member_detail.fix_name;
        widget_table["chat_alliance_member_root"]["desc_root"]["2_might_desc"].text = member_detail.fix_might.ToString();
        widget_table["chat_alliance_member_root"]["desc_root"]["3_player_level_desc"].text = member_detail.fix_level.ToString();
        widget_table["chat_alliance_member_root"]["desc_root"]["5_position_desc"].text = DocmData.GetAlliancePostDesc(member_detail.fix_position);
        widget_table["chat_alliance_member_root"]["desc_root"]["4_last_online_desc"].text = Util.GetTimeString((long)member_detail.lastTime).ToString();
        widget_table["chat_alliance_member_root"]["desc_root"]["6_share_resource_desc"]["num_desc"].text = DocmData.GetEscLabel(10105, Util.LongValueToString((long)member_detail.resource, 1));
        widget_table["chat_alliance_member_root"]["desc_root"]["6_share_resource_desc"]["point_desc"].text = DocmData.GetEscLabel(10107, member_detail.cityPoints.ToString());
        widget_table["chat_alliance_member_root"]["desc_root"]["7_reinforce_troops_desc"]["num_desc"].text = DocmData.GetEscLabel(10106, Util.LongValueToString((long)member_detail.reinforcements, 1));
        widget_table["chat_alliance_member_root"]["desc_root"]["7_reinforce_troops_desc"]["point_desc"].text = DocmData.GetEscLabel(10107, member_detail.reinforcePoint.ToString());
        widget_table["chat_alliance_member_root"]["desc_root"]["8_contribution_desc"]["desc"].text = DocmData.GetEscLabel(10107, member_detail.contribution.ToString());

        // Same 1 to 5 rule for the contribution star as in SetAllianceMemberInfo.
        if (member_detail.fix_contribution_level <= 0 || member_detail.fix_contribution_level > 5)
        {
            widget_table["chat_alliance_member_root"]["desc_root"]["8_contribution_desc"]["sprite"].active = false;
        }
        else
        {
            widget_table["chat_alliance_member_root"]["desc_root"]["8_contribution_desc"]["sprite"].icon = DataUtil.GetIconName(ICON_TYPE.CONTRIBUTE_STAR, member_detail.fix_contribution_level);
            widget_table["chat_alliance_member_root"]["desc_root"]["8_contribution_desc"]["sprite"].MakePixelPerfect();
        }

        // Here the whole button_root is toggled instead of single buttons; it is hidden only for
        // the current user.
        widget_table["chat_alliance_member_root"]["button_root"].active = true;
        if (member_detail.fix_uid == UserData.GetUserId())
        {
            widget_table["chat_alliance_member_root"]["button_root"].active = false;
        }

		// Same row arrangement as in SetAllianceMemberInfo, run after the texts are filled.
		UiUtil.SetWidgetLeftRight( 
			widget_table["chat_alliance_member_root"]["desc_root"]["6_share_resource_desc"]["num_desc"].transform,
			widget_table["chat_alliance_member_root"]["desc_root"]["6_share_resource_desc"]["point_desc"].transform,
			0f,
			true ); 
		
		UiUtil.SetWidgetLeftRight( 
			widget_table["chat_alliance_member_root"]["desc_root"]["7_reinforce_troops_desc"]["num_desc"].transform,
			widget_table["chat_alliance_member_root"]["desc_root"]["7_reinforce_troops_desc"]["point_desc"].transform,
			0f,
			true );
    }
    #endregion
    #region 消息回調(未開放)
    /// <summary>
    /// 發送郵件
    /// </summary>
	private void view_alliance_mail_button(Hashtable data)
	{

	} // end func
	/// <summary>
	/// 下降一級
	/// </summary>
	private void view_alliance_demote_button(Hashtable data)
	{
		// This redraws the alliance layout and recomputes its buttons from the given data; it
		// sends no request and changes no position here.
		SetAllianceMemberInfo(data);
		HandlePosition(data);
	} // end func
	/// <summary>
	/// 升級一級
	/// </summary>
	private void view_alliance_promote_button(Hashtable data)
	{
		// Same as the demote handler: the alliance layout and its buttons are rebuilt from the
		// given data.
		SetAllianceMemberInfo(data);
		HandlePosition(data);
	} // end func
	/// <summary>
	/// 移除
	/// </summary>
	private void view_alliance_remove_button(Hashtable data)
	{
	
	} // end func
    #endregion
}
