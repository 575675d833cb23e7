/*
 * Drives the main in-game HUD window, where each view_ method takes a Hashtable payload and
 * repaints named UI nodes fetched through m_Components. view_init registers the node names and the
 * progress tab button group. view_open lays out the city or world-map variant through InitUI, then
 * broadcasts one Main action per HUD area, with names that mirror the view_ handlers here.
 * Countdowns for the promotion box, mystery box, event, clock and resources, and progress rows run
 * on InvokeRepeating, and each stops itself when its node goes inactive or its time runs out. The
 * progress panel works in a fixed order: SetProgressStatus decides open state and which action
 * list to show, HandleProgressStatus turns that into pooled rows through InstanceItem, SortItem
 * and SetActionInfo, and RefreshProgressTimeLeft ticks the rows and rebroadcasts a refresh when an
 * action finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Timer callbacks are started and cancelled through string names in InvokeRepeating, CancelInvoke
/// and StartCoroutine, so renaming RefreshIapPromoteTime, RefreshMysteryBoxTimeLeft,
/// UpdateEventEndTime, RefreshGameTimeAndResource, RefreshProgressTimeLeft or DelayHidePos silently
/// breaks those timers.
/// </summary>
public class MainView:WindowBaseView{
	/// <summary>
	/// Short alias for the inherited uit container; every node lookup in this class goes through
	/// its string, Transform and GameObject indexers, and the lookups can be chained to reach
	/// nested children.
	/// </summary>
	TransContainer m_Components { get { return uit; } }
	/// <summary>
	/// Set true in view_init; InitUI wires the coordinate inputs on the first world-map open and
	/// then clears it, and view_switch_base updates m_CenterCoord only while it is still true.
	/// </summary>
	private bool m_InitWorldMap;
	/// <summary>
	/// Absolute end times in game-clock units, compared against TimerManager.GameTime() by the
	/// matching countdown callbacks.
	/// </summary>
	private long m_IapPromoteEndTime;
	private long m_EventEndTime;
	/// <summary>
	/// Last recommended quest text shown; view_update_resouce_guide plays the change animation only
	/// when this is non-empty and differs from the new text.
	/// </summary>
	private string m_TopQuestDesc;
	/// <summary>
	/// Whether the progress panel is open; SetProgressStatus flips it on unforced calls and forces
	/// it on type change or off on force_close.
	/// </summary>
	private bool m_IsOpen;
	/// <summary>
	/// Set when the player asks for the full list, so later refreshes keep the full list instead of
	/// the peek list; cleared whenever the panel closes or becomes empty.
	/// </summary>
	private bool m_IsClickSeeAll;
	/// <summary>
	/// Action list currently bound to the rows; row m_ItemList[i] always displays entry i, which
	/// RefreshProgressTimeLeft relies on.
	/// </summary>
	private List<ActionDetail> m_ActionDetailList = new List<ActionDetail>();
	/// <summary>
	/// Pool of instantiated progress rows; InstanceItem only appends to it, and surplus rows are
	/// deactivated rather than destroyed.
	/// </summary>
	private List<Transform> m_ItemList = new List<Transform>();
	private ButtonGroup m_BtnGroup = new ButtonGroup();
	/// <summary>
	/// Read by index 0 to 5 in RefreshGameTimeAndResource, so the list supplied by
	/// view_update_resouce_guide needs at least six entries.
	/// </summary>
	private List<Resource> m_ResourceStatusList = new List<Resource>();
	/// <summary>
	/// Seconds a recalled march row shows the confirm tab. For example, an entry stored as 100
	/// shows confirm at realtime 102.5 (elapsed 2.5) and recall again at 103.5 (elapsed 3.5).
	/// </summary>
	private int CONFIRM_TIME = 3;
	/// <summary>
	/// Row count that fits without scrolling; above it the scroll view is enabled and the
	/// background height stops growing.
	/// </summary>
	private int SHOW_MAX_NUM = 7;
	/// <summary>
	/// Vertical spacing between rows and the unit for the background height; LIST_START_Y is the y
	/// of the bottom row before the list offset is cancelled.
	/// </summary>
	private int LIST_ITEM_HEIGHT = 58;
	private float LIST_START_Y = 23f;
	/// <summary>
	/// -1 means no promotion prefab is loaded, so the next shown promotion of any type rebuilds it.
	/// </summary>
	private int m_IapPromoteType = -1;
	private MysteryGift m_MysteryGift = default(MysteryGift);
	/// <summary>
	/// Maps an action id to the realtimeSinceStartup value, truncated to whole seconds, at which a
	/// recall was requested; it decides the confirm versus recall tab.
	/// </summary>
	private Dictionary<long,long> m_ResetTimeDir = new Dictionary<long,long>();
	/// <summary>
	/// Category of the progress list being shown, compared with ActionCategory values;
	/// SetProgressStatus overwrites it on every call.
	/// </summary>
	private int m_Type = 1;
	/// <summary>
	/// List passed to IsChanged last time, used to decide whether rows must be repositioned;
	/// cleared when the panel closes.
	/// </summary>
	private List<ActionDetail> m_LastShowActionDetailList = new List<ActionDetail>();

	/// <summary>
	/// All setup happens in view_init, not here.
	/// </summary>
	public MainView()
	{
	
	}
	
	/// <summary>
	/// Registers node names before any lookup, groups the three progress tab buttons, activates the
	/// window root and arms the first-time world-map setup.
	/// </summary>
	public override void view_init( Hashtable hash)
	{
		// Nodes are later fetched by these exact strings, so a name here must match the prefab
		// hierarchy and each lookup that uses it.
		m_Components.Prepare( new string[]{		"main_ad_btn",
												"main_info_btn",
												"main_resources_btn",
												"main_gem_btn",
												"quest_notification_btn",
												"main_buf_btn",
												"main_income_btn",
												"z-main_progress_btn",
												"main_build_progress_btn",
												"main_march_progress_btn",
												"main_train_progress_btn",
												"main_show_progress_btn",
												"main_progress_panel",
												"main_progress_list",
												"main_help",
												"main_event",
												"main_movement_btn",
												"main_button_list",
												"main_chat_widget",
												"main_base_btn",
												"main_map_btn",
												"main_world_map_root",
												"mystery_box",
												"iap_promote_box",
												"food_label",
												"wood_label",
												"stone_label",
												"orc_label",
												"special_1_label",
												"special_2_label",
												"main_scene_time",
												"main_world_map_root_offset",
												"main_book_mark_btn",
												"main_cur_city_btn",
												"main_map_pos_root",
												"main_seach_pos_btn"
					
											  });
		 
		 
		m_BtnGroup.InitGroup(Color.white, Color.white);
		// The three progress tabs share one group; ClickOnObject later highlights the clicked tab
		// and HandleProgressStatus resets the group when the panel closes.
		m_BtnGroup.AddButtonInGroup(m_Components["main_build_progress_btn"].transform);
		m_BtnGroup.AddButtonInGroup(m_Components["main_march_progress_btn"].transform);
		m_BtnGroup.AddButtonInGroup(m_Components["main_train_progress_btn"].transform);
		
		
		Util.SetActive(m_trans,true);
		 
		m_InitWorldMap = true;
	}

	/// <summary>
	/// Folder for the promotion box animation prefabs; the prefab name picked from the package type
	/// is appended.
	/// </summary>
	private string iap_prefab_path = "prefab/scene/MainScene/IapBoxAni/";
	/// <summary>
	/// Only the screen widths 1024 and 2048 shrink every direct child to 0.9 scale; any other width
	/// keeps the prefab scale. The scene_type entry must be a boxed int, or the cast throws.
	/// </summary>
	public override IEnumerator view_open(Hashtable param)
	{
		switch(Screen.width)
		{
			case 1024:
			case 2048:
				for(int i=0;i<transform.childCount;i++)
				{
					Transform child=transform.GetChild(i);
					child.localScale = new Vector3(0.9f,0.9f,0.9f);
				}
				break;
			default:
				break;
		}
		int scene_type = (int)param["scene_type"];
		// 0 builds the city layout, 1 builds the world-map layout; other values only reset the
		// build button animations.
		InitUI(scene_type);
		
		// Each broadcast carries no payload and names a Main action whose view_ counterpart in
		// this class repaints that HUD area.
		MsgManager.Broadcast(MsgHelper.Action("Main","action_update_sceneinfo"),null);
		MsgManager.Broadcast(MsgHelper.Action("Main","action_iap_promote_update"),null);
		MsgManager.Broadcast(MsgHelper.Action("Main","action_mystery_gift_update"),null);
		MsgManager.Broadcast(MsgHelper.Action("Main","action_chat_update"),null);
		MsgManager.Broadcast(MsgHelper.Action("Main","action_event_inner_update"),null);
		MsgManager.Broadcast(MsgHelper.Action("Main","action_switch_base"),null);
		MsgManager.Broadcast(MsgHelper.Action("Main","action_march_update"),null);
		
		// force_close asks for the progress panel to start closed, with the see-all state reset.
		Hashtable progress_param=new Hashtable();
		progress_param.Add("force_close",true);
		MsgManager.Broadcast(MsgHelper.Action("Main","action_refresh_progress_status"),progress_param);

		// Announces that opening finished, using the window object name with the manager suffix
		// removed as both message prefix and plugin value.
		MsgManager.Broadcast(m_trans.name.Replace(WindowManager.s_name_suffix,string.Empty)+":action_open:end",new Hashtable{{"plugin",m_trans.name.Replace(WindowManager.s_name_suffix,string.Empty)}});

		m_Components["top_quest_ani_root"].active = false;
		yield break;
	}
	
	/// <summary>
	/// Drops the bound action list on close; the row objects in m_ItemList stay pooled.
	/// </summary>
	public override IEnumerator view_close(Hashtable param)
	{
		ClearParam();
		m_ActionDetailList.Clear();
		
		MsgManager.Broadcast(m_trans.name.Replace(WindowManager.s_name_suffix,string.Empty)+":action_close:end",new Hashtable());
		
		yield break;
	}
	
	
	
	/// <summary>
	/// Shows the promotion box only when both flags are true, rebuilding its animation prefab only
	/// when the package type changes, then ticks its countdown every second.
	/// </summary>
	void view_iap_promote_update(Hashtable param)
	{
		bool main_scene = (bool)param["main_scene"];
		bool iap_promote = (bool)param["iap_promote"]; 
		// Cancelled first so repeated updates never stack a second repeating timer.
		CancelInvoke("RefreshIapPromoteTime");  
		if(main_scene && iap_promote)
		{
			IapPromoteDetail detail = (IapPromoteDetail)param["iap_detail"]; 
			m_IapPromoteEndTime = detail.endTime;   
			// A package type not matched by the switch leaves prefab_name empty, so the load path
			// is the bare folder path.
			if(m_IapPromoteType != detail.m_PackageType)
			{  
				string prefab_name = string.Empty;
				switch(detail.m_PackageType)
				{
					case (int)ENUM_IAP_PROMOTE_TYPE.IAP_PROMOTE_FIRST :
						prefab_name="IapNewHandBox";
						break;
					case (int)ENUM_IAP_PROMOTE_TYPE.IAP_PROMOTE_SINGLE :
						prefab_name="IapSingleBox";
						break;
					case (int)ENUM_IAP_PROMOTE_TYPE.IAP_PROMOTE_LIMITE :
						prefab_name="IapLimitBox";
						break;
				}
				
				Transform box_btn = m_Components["iap_promote_box"]["iap_promote_box_btn"].transform;
				
				// DestroyImmediate removes the old node at once; a deferred Destroy would leave it
				// in place for the rest of the frame, and the next lookup by the same name could
				// still find it.
				if(m_Components[box_btn]["dynamic_root"] != null)
				{
					MonoBehaviour.DestroyImmediate(m_Components[box_btn]["dynamic_root"].gameObject);
				}
				
				GameObject dynamic_root=new GameObject("dynamic_root");
				m_Components[dynamic_root].parent=box_btn;
				m_Components[dynamic_root].transform.localPosition=Vector3.zero;
				GameObject box_ani=ResourceManager.LoadInstantiate(iap_prefab_path+prefab_name);
				// On a failed load the method returns before recording the type and before showing
				// the box, so the next update retries the load.
				if(null==box_ani)
				{
					Debuger.LogError("[troop not exist]: "+box_ani);
					return;
				}
				m_Components[box_ani].parent=dynamic_root.transform;
				// Only the root of the loaded prefab is moved onto the button's layer.
				m_Components[box_ani].layer=box_btn.gameObject.layer;
				m_Components[box_ani].transform.localScale=Vector3.one;
				
				m_IapPromoteType = detail.m_PackageType;
			}
			
			m_Components["iap_promote_box"].active = true;

			// Called once now so the label is right immediately, then every second after a
			// one-second delay.
			RefreshIapPromoteTime();
			InvokeRepeating("RefreshIapPromoteTime",1,1);
		}
		else
		{
			m_Components["iap_promote_box"].active = false;
			// Resetting the type forces a rebuild the next time any promotion is shown.
			m_IapPromoteType = -1;
		} 
	}
	
	/// <summary>
	/// The gift is stored for RefreshMysteryBoxTimeLeft, and the box shows only when the gift is
	/// open and the main scene is active.
	/// </summary>
	void view_mystery_gift_update(Hashtable param)
	{
		bool main_scene = (bool)param["main_scene"];
		m_MysteryGift = (MysteryGift)param["gift"];
		CancelInvoke("RefreshMysteryBoxTimeLeft");
		if(m_MysteryGift.openOrNot && main_scene)
		{
			m_Components["mystery_box"].active  = true;    
			RefreshMysteryBoxTimeLeft();	
			// The first repeating call comes after 0.01 s, on top of the direct call above.
			InvokeRepeating("RefreshMysteryBoxTimeLeft",0.01f,1.0f); 			
		}
		else
		{  
			m_Components["mystery_box"].active  = false;
		}
	}
	
	/// <summary>
	/// world_list needs at least two entries, shown in chat1 and chat2. On a world update chat2
	/// ping-pongs alpha 1 to 0.3 in 0.2 s legs; after 0.6 s, three legs ending at 0.3, the
	/// coroutine stops it and snaps alpha back to 1.
	/// </summary>
	void view_chat_update(Hashtable param)
	{
		List<Chat>  world_list =(List<Chat>)param["world_list"];
		bool world_update = (bool)param["world_update"];	
		int alliance_msg_num = (int)param["alliance_msg_num"];
		SetChatItemValue(world_list[0],m_Components["main_chat_widget"]["chat1"].transform);
		SetChatItemValue(world_list[1],m_Components["main_chat_widget"]["chat2"].transform);
		
		if(world_update)
		{
			TweenAlpha tween = m_Components["main_chat_widget"]["chat2"].transform.GetComponent<TweenAlpha>();
			tween.from = 1f;
			tween.to = 0.3f;    
			tween.duration = 0.2f;
			tween.style = UITweener.Style.PingPong;  
			tween.ResetToBeginning();
			tween.enabled =  true;
			StartCoroutine(DelayCancelChatAlpha(tween,0.6f));
		}
		// The alliance badge shows only for a positive unread count.
		if(alliance_msg_num > 0)
		{
			m_Components["main_chat_widget"]["main_chat_alliance_btn"].active = true;
			m_Components["main_chat_widget"]["main_chat_alliance_btn"]["count_num"].text = alliance_msg_num.ToString();
		}
		else
		{
			m_Components["main_chat_widget"]["main_chat_alliance_btn"].active = false;
		}
	}
	
	/// <summary>
	/// A negative timestamp marks an empty slot and blanks the line. Blocked alliance senders are
	/// labelled with their VIP level rather than their name, and non-blocked senders use the same
	/// label whether or not they are in the alliance.
	/// </summary>
	void SetChatItemValue(Chat chat, Transform item)
	{
		if(chat.timestamp < 0)
		{ 
			m_Components[item].text = string.Empty;
		}
		else if(chat.m_InAlliance)
		{
			if(chat.m_Blocked)
			{
				m_Components[item].text = DocmData.GetEscLabel(22026,chat.vip_lvl.ToString())+chat.m_Content;
			}
			else
			{
				m_Components[item].text = DocmData.GetEscLabel(22027,chat.m_PlayerName)+chat.m_Content;
			}
		}
		else if(chat.m_Blocked)
		{
			m_Components[item].text = DocmData.GetEscLabel(22025,chat.m_PlayerName)+chat.m_Content;
		}
		else 
		{
			m_Components[item].text = DocmData.GetEscLabel(22027,chat.m_PlayerName)+chat.m_Content;
		}
	}
	 
	/// <summary>
	/// Stops the pulse after the delay and restores full opacity, since disabling the tween alone
	/// would leave the alpha wherever it paused.
	/// </summary>
	IEnumerator DelayCancelChatAlpha(TweenAlpha tween,float delay)
	{
		yield return new WaitForSeconds(delay);
		tween.enabled =  false;
		tween.alpha = 1f;
	}
	
	void view_event_update(Hashtable param)
	{
		HandleEventUpdate(param);
	}
	/// <summary>
	/// Both entry points share HandleEventUpdate; action_event_inner_update is also rebroadcast by
	/// UpdateEventEndTime when the countdown ends.
	/// </summary>
	void view_event_inner_update(Hashtable param)
	{
		HandleEventUpdate(param);
	}
	/// <summary>
	/// Always shows the event button. The scale tween runs when there are unclaimed rewards or a
	/// new event, and the countdown label shows only while latest_end_time lies in the future.
	/// </summary>
	void HandleEventUpdate(Hashtable param)
	{
		m_Components["main_event"].active = true;  
		bool need_scale = false;
		int reward_num = (int)param["reward_num"];
		if(reward_num == 0)
		{ 
			m_Components["main_event"]["event_num_root"].active = false;
		}
		else
		{
			need_scale = true;
			m_Components["main_event"]["event_num_root"].text = reward_num.ToString();
		}
		
		bool has_new_event = (bool)param["has_new_event"];
		need_scale = has_new_event || need_scale;
		TweenScale tween = m_Components["main_event"]["main_event_scale"].transform.GetComponent<TweenScale>();
		tween.enabled = need_scale;
		m_Components["main_event"].transform.localScale = Vector3.one; 
		
		m_EventEndTime = (long)param["latest_end_time"];
		 // Example: end time 1000 and game time 940 give 60 left, shown through SecToHMS and then
		 // updated every second.
		 long time_left = m_EventEndTime - TimerManager.GameTime(); 
		if(time_left > 0)
		{ 
			m_Components["main_event"]["event_time_root"].active = true;
			m_Components["main_event"]["event_time_root"].text = Util.SecToHMS((int)time_left);
			InvokeRepeating("UpdateEventEndTime",1,1);
		}
		else
		{ 
			m_Components["main_event"]["event_time_root"].active = false;
		} 
	}
	
	/// <summary>
	/// Stops when the event button is hidden. When the countdown reaches zero it asks for a fresh
	/// event update, which re-runs HandleEventUpdate with the next end time.
	/// </summary>
	void UpdateEventEndTime()
	{
		if(!m_Components["main_event"].active)
		{
			CancelInvoke("UpdateEventEndTime");
		}
		else
		{  
			long time_left = m_EventEndTime - TimerManager.GameTime(); 
			m_Components["main_event"]["event_time_root"].text = Util.SecToHMS((int)time_left);
			if(time_left <= 0)
			{
				CancelInvoke("UpdateEventEndTime");
				MsgManager.Broadcast(MsgHelper.Action("Main","action_event_inner_update"),null);
			}
		}
	}
	
 	 
	
	void view_march_update(Hashtable param)
	{
		bool show_icon = (bool)param["show_icon"];
		m_Components["main_movement_btn"].active = show_icon;
	}
	
	/// <summary>
	/// Current world-map focus, set by the city button, the coordinate search, position refreshes
	/// and base switches, and read by InitUI for the inputs and the centre label.
	/// </summary>
	Coord m_CenterCoord;
	/// <summary>
	/// Updates the quest banner and then restarts the one-second clock and resource refresh with
	/// the new resource list; recommend_quest, resource_list and has_guide_arrow must all be
	/// present.
	/// </summary>
	void view_update_resouce_guide(Hashtable param)
	{
		string recommend_quest = (string) param["recommend_quest"];

		if(string.IsNullOrEmpty(recommend_quest))
		{
			m_Components["quest_notification_btn"]["quest_show_title"].active = false;
			m_Components["top_quest_ani_root"].active = false;
		}
		else
		{
			// Example: shown "A", new "B" plays the sprite animation, then the lit tweens, and
			// only when the position tween finishes does the banner show "B". m_TopQuestDesc is
			// set to "B" right away, so another "B" skips the animation.
			if(!string.IsNullOrEmpty(m_TopQuestDesc) && !m_TopQuestDesc.Equals(recommend_quest))
			{
				m_Components["top_quest_ani_root"].active = true;
				m_Components["top_quest_ani_root"]["DG"].active = true;		
				m_Components["top_quest_ani_root"]["lit_ani"].active = false;
				m_TopQuestDesc = recommend_quest;
				MyUIAnimation ani = m_Components["top_quest_ani_root"]["DG"]["ani"].transform.GetComponent<MyUIAnimation>();
				ani.Reset();   
				ani.ResetToFirstSprite();					
				ani.loop = false; 
				// Runs once the non-looping sprite animation ends; it swaps to the lit effect and
				// starts its scale, alpha and position tweens together.
				ani.animationOver = delegate()
				{  
					m_Components["top_quest_ani_root"]["DG"].active = false;		
					m_Components["top_quest_ani_root"]["lit_ani"].active = true;
					TweenScale scale_tween=m_Components["top_quest_ani_root"]["lit_ani"].transform.GetComponent<TweenScale>();
					scale_tween.ResetToBeginning();
					scale_tween.Play();
					TweenAlpha alpha_tween=m_Components["top_quest_ani_root"]["lit_ani"].transform.GetComponent<TweenAlpha>();
					alpha_tween.ResetToBeginning();
					alpha_tween.Play();
					TweenPosition pos_tween=m_Components["top_quest_ani_root"]["lit_ani"].transform.GetComponent<TweenPosition>();
					// The start position is captured so it can be restored after the position
					// tween moves the effect away.
					Vector3 lit_pos=m_Components["top_quest_ani_root"]["lit_ani"].transform.localPosition;
					pos_tween.ResetToBeginning();
					pos_tween.Play();
					pos_tween.SetOnFinished(()=>{
						m_Components["top_quest_ani_root"]["lit_ani"].transform.localPosition = lit_pos;
						m_Components["top_quest_ani_root"].active = false;
						SetQuestNotificationBtn(recommend_quest);
						// The title is hidden here and enabled again by DelayUpdatePanel after the
						// current frame ends.
						m_Components["quest_notification_btn"]["top_quest_title"].active = false;
						StopCoroutine(DelayUpdatePanel());
						StartCoroutine(DelayUpdatePanel());
					});
				};
			}
			else
			{
				SetQuestNotificationBtn(recommend_quest);
				// First quest seen: shown without animation and recorded as the baseline for later
				// comparisons.
				if(string.IsNullOrEmpty(m_TopQuestDesc))
				{
					m_TopQuestDesc = recommend_quest;
				}
			} 
		}
		
		m_ResourceStatusList = (List<Resource>)param["resource_list"];			 
		CancelInvoke("RefreshGameTimeAndResource");
		InvokeRepeating("RefreshGameTimeAndResource",0.01f,1); 
		
		bool has_guide_arrow = (bool)param["has_guide_arrow"];
	}
	
	/// <summary>
	/// Centres the title in the clipped panel when it fits, otherwise enables a scrolling tween.
	/// The label position is treated as its left edge and converted into the clip panel's local x
	/// by subtracting the panel's own x.
	/// </summary>
	void SetQuestNotificationBtn(string quest_desc)
	{
		m_Components["quest_notification_btn"]["quest_show_title"].active = true;
		m_Components["quest_notification_btn"]["top_quest_title"].text = quest_desc;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_Components["quest_notification_btn"]["top_quest_title"].transform);
		float title_width =bounds.size.x;
		UIPanel panel = m_Components["quest_notification_btn"]["quest_show_title"].transform.GetComponent<UIPanel>();
		// Example: panel x 50, clip x 0 and width 200 give left_x -50. A 120-wide title then sits
		// at x (80/2)-50-50 = -60, leaving 40 on each side.
		float left_x = m_Components["quest_notification_btn"]["quest_show_title"].transform.localPosition.x+panel.baseClipRegion.x-panel.width/2;
		Vector3 title_pos = m_Components["quest_notification_btn"]["top_quest_title"].transform.localPosition;
		TweenPosition pos_tween=m_Components["quest_notification_btn"]["top_quest_title"].transform.GetComponent<TweenPosition>();
		if(title_width < panel.width)
		{
			pos_tween.enabled=false;
			title_pos.x = (panel.width-title_width)/2+left_x-m_Components["quest_notification_btn"]["quest_show_title"].transform.localPosition.x;
			m_Components["quest_notification_btn"]["top_quest_title"].transform.localPosition = title_pos;
		}
		else
		{
			pos_tween.enabled=true;
			// The scroll starts with the title fully past the clip's left edge; with the numbers
			// above and a 300-wide title, from.x is -50-300-50 = -400.
			pos_tween.from = new Vector3((left_x-title_width-m_Components["quest_notification_btn"]["quest_show_title"].transform.localPosition.x), 3, 0);
		}
	}
	IEnumerator DelayUpdatePanel()
	{
		yield return new WaitForEndOfFrame();
		m_Components["quest_notification_btn"]["top_quest_title"].active = true;
	}
	 
	
 
	
	/// <summary>
	/// Focuses the world map on the player's city and opens the map tip for that position id.
	/// </summary>
	void view_main_cur_city_btn(Hashtable param)
	{ 
		Coord cur_coord = (Coord)param["cur_coord"];
		m_CenterCoord = new Coord(cur_coord);
		MdUtil.SwitchToWorldMap(cur_coord.x,cur_coord.y,false);
		MdUtil.SelectCenterChild(cur_coord);
		
		Hashtable tip_param = new Hashtable();
		tip_param.Add("position_id",CityModel.CoordToId(cur_coord));
		MsgManager.Broadcast(MsgHelper.Action("MapTip","action_open"),tip_param);
	}
	
	/// <summary>
	/// Jumps to the typed coordinates; text that TryParse rejects yields 0 for that axis.
	/// </summary>
	void view_main_seach_pos_btn(Hashtable param)
	{ 
		int x;
		int.TryParse(m_Components["main_world_map_root_offset"]["main_x_input_label"].text,out x);
		int y;
		int.TryParse(m_Components["main_world_map_root_offset"]["main_y_input_label"].text,out y);
		m_CenterCoord = new Coord(x,y);
		MdUtil.SwitchToWorldMap(x,y,false);
		MdUtil.SelectCenterChild(m_CenterCoord);
		
		Hashtable tip_param = new Hashtable();
		tip_param.Add("position_id",CityModel.CoordToId(m_CenterCoord));
		MsgManager.Broadcast(MsgHelper.Action("MapTip","action_open"),tip_param);
	}
	
	/// <summary>
	/// Shows the centre label and restarts the hide timer.
	/// </summary>
	void view_refresh_cur_pos(Hashtable param)
	{
		Coord cur_pos = (Coord)param["cur_pos"];
		m_CenterCoord = cur_pos;
		m_Components["main_map_pos_root"].active = true;
		m_Components["main_map_pos_root"]["main_scene_map_center"].text = DocmData.GetEscLabel(17,cur_pos.x+"&"+cur_pos.y);
		// Stopped and started by string name, because StopCoroutine with a string only stops
		// coroutines that were started with that string.
		StopCoroutine("DelayHidePos");
		StartCoroutine("DelayHidePos");
		
	}
	 
	/// <summary>
	/// Uses realtimeSinceStartup so the three-second display ignores Time.timeScale; polling every
	/// 0.1 s means it hides 3.0 to 3.1 s after starting.
	/// </summary>
	IEnumerator DelayHidePos()
	{
		float start_time = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup-start_time<3)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		m_Components["main_map_pos_root"].active = false;	
	}
	
	/// <summary>
	/// open true forwards status to the Train window; false shows the error text for its error id
	/// instead. view_start_btn broadcasts a Main action named after this handler.
	/// </summary>
	void view_main_train_btn(Hashtable param)
	{  
		bool open = (bool)param["open"];  
		if(open)
		{
			int status = (int)param["status"];
			Hashtable open_param = new Hashtable();
			open_param.Add("status",status);
			MsgManager.Broadcast(MsgHelper.Action("Train","action_open"),open_param);
		}
		else
		{
			Hashtable error_param = new Hashtable();
			error_param.Add("content",DocmData.GetErrorDesc(10018));
			MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),error_param);
		} 
	}
	
	/// <summary>
	/// Same pattern as the train handler, for the Research window and its own error id.
	/// </summary>
	void view_main_research_btn(Hashtable param)
	{
		bool open = (bool)param["open"];
		if(open)
		{
			int status = (int)param["status"];
			Hashtable open_param = new Hashtable();
			open_param.Add("status",status);
			MsgManager.Broadcast(MsgHelper.Action("Research","action_open"),open_param);
		}
		else
		{
			Hashtable error_param = new Hashtable();
			error_param.Add("content",DocmData.GetErrorDesc(10007));
			MsgManager.Broadcast(MsgHelper.Action("Error","action_open"),error_param);
		} 
	}
	
	/// <summary>
	/// Tab clicks pass force false, so clicking the tab already shown toggles the panel closed and
	/// clicking another tab opens it.
	/// </summary>
	void view_main_build_progress_btn(Hashtable param)
	{ 
		m_BtnGroup.ClickOnObject(m_Components["main_build_progress_btn"].transform,true); 
		Hashtable progress_status = SetProgressStatus((int)ActionCategory.BUILD);
		HandleProgressStatus(progress_status);
	}
	
	void view_main_march_progress_btn(Hashtable param)
	{
		m_BtnGroup.ClickOnObject(m_Components["main_march_progress_btn"].transform,true); 
		Hashtable progress_status = SetProgressStatus((int)ActionCategory.MARCH);
		HandleProgressStatus(progress_status);
	}
	
	void view_main_train_progress_btn(Hashtable param)
	{
		m_BtnGroup.ClickOnObject(m_Components["main_train_progress_btn"].transform,true); 
		Hashtable progress_status = SetProgressStatus((int)ActionCategory.TRAIN);
		HandleProgressStatus(progress_status);
	}
	
	
	/// <summary>
	/// The open_ variants force the panel open on that tab, whatever its earlier state.
	/// </summary>
	void view_open_build_progress(Hashtable param)
	{
		m_BtnGroup.ClickOnObject(m_Components["main_build_progress_btn"].transform,true); 
		m_IsOpen = true;
		Hashtable progress_status = SetProgressStatus((int)ActionCategory.BUILD,true,true);
		HandleProgressStatus(progress_status);
	}
	
	void view_open_march_progress(Hashtable param)
	{
		m_BtnGroup.ClickOnObject(m_Components["main_march_progress_btn"].transform,true); 
		m_IsOpen = true;
		Hashtable progress_status = SetProgressStatus((int)ActionCategory.MARCH,true,true);
		HandleProgressStatus(progress_status);
	}
	
	void view_open_train_progress(Hashtable param)
	{ 
		m_BtnGroup.ClickOnObject(m_Components["main_train_progress_btn"].transform,true); 
		m_IsOpen = true;
		Hashtable progress_status = SetProgressStatus((int)ActionCategory.TRAIN,true,true);
		HandleProgressStatus(progress_status);
	}
	
	/// <summary>
	/// The arrow button re-runs the click of the current tab, which toggles the panel on that same
	/// category.
	/// </summary>
	void view_main_show_progress_btn(Hashtable param)
	{
		switch(m_Type)
		{
			case (int)ActionCategory.BUILD :
				view_main_build_progress_btn(param);
				break;
			case (int)ActionCategory.MARCH :
				view_main_march_progress_btn(param);
				break;
			case (int)ActionCategory.TRAIN :
				view_main_train_progress_btn(param);
				break;
			default:
				break;
		}
		
	}
	
	/// <summary>
	/// cur_base is zero-based, so cur_base 0 selects the icon for base 1; the label shows the base
	/// position as "(x,y)".
	/// </summary>
	void view_switch_base(Hashtable param)
	{
		int base_num = (int)param["cur_base"]+1; 
		m_Components["main_base_btn"]["num_bg"].icon = DataUtil.GetIconName(ICON_TYPE.BASE_ID,base_num);
		BaseBasic basic = (BaseBasic)param["basic"];
		if(m_InitWorldMap)
		{
			m_CenterCoord = basic.Pos;
		} 
		m_Components["main_base_btn"]["base_desc"].text = "("+basic.Pos.x+","+basic.Pos.y+")";
	} 
	  
	/// <summary>
	/// Switches to the full action list, hides the see-all button and rebinds every row, restarting
	/// the one-second row timer.
	/// </summary>
	void view_see_all(Hashtable param)
	{
		m_IsClickSeeAll = true;
		m_Components["main_progress_panel"]["see_all"].active = false;
		m_ActionDetailList = ActionModel.GetFullActionDetailListByCategory(m_Type);
		
		CancelInvoke("RefreshProgressTimeLeft");
		
		int count = m_ActionDetailList.Count;
		InstanceItem(count,true);
		for(int i = 0;i<m_ItemList.Count;i++)
		{
			if(i < count)
			{ 
				m_Components[m_ItemList[i]].active = true;
				SetActionInfo(m_ItemList[i],i);
			}
			else
			{
				m_Components[m_ItemList[i]].active = false;
			} 
		}
		InvokeRepeating("RefreshProgressTimeLeft",1,1); 
	}
	
	/// <summary>
	/// Only BUILD and TRAIN have a start action; for other categories this does nothing.
	/// </summary>
	void view_start_btn(Hashtable param)
	{
		Hashtable open_param = new Hashtable();
		open_param.Add("status",(int)FIRST_ENTER_LIST.FORCE_CLOSE);
		if(m_Type == (int)ActionCategory.BUILD)
		{
			MsgManager.Broadcast(MsgHelper.Action("Main","action_main_research_btn"),open_param);
		}
		else if(m_Type == (int)ActionCategory.TRAIN)
		{
			MsgManager.Broadcast(MsgHelper.Action("Main","action_main_train_btn"),open_param);
		}
	}
	
	/// <summary>
	/// Grows the row pool to count and sets the background height, then positions the rows unless
	/// is_repositioning is false. Example: 3 pooled rows and count 5 instantiate 2 more; with 5
	/// pooled and count 3 none are created and the extras are hidden by the caller.
	/// </summary>
	void InstanceItem(int count, bool is_repositioning = true)
	{
		string item_name = "progress_list_item";
		// The row prefab is loaded from the inherited prefabPath on every call, even when no new
		// rows are needed.
		GameObject prefab = (GameObject)(ResourceManager.Load(prefabPath+item_name));
		
		SetBackgroundHeight(count);//set background height

		if(m_ItemList.Count>=count && is_repositioning)
		{ 
			SortItem(count, prefab);
			return;
		}
		int add_count = count-m_ItemList.Count;
		for(int i=0;i<add_count;i++)
		{
			GameObject item = (GameObject)GameObject.Instantiate(prefab);
			// New rows go under the list node, at unit scale and on its layer, so they render and
			// clip with the list.
			item.transform.parent = m_Components["main_progress_list"].transform;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;   
			Util.SetLayer(item,m_Components["main_progress_list"].transform.gameObject.layer);
			m_Components[item].active = true; 
			m_ItemList.Add(item.transform); 
		}
		if(is_repositioning)
		{
			SortItem(count, prefab);
		}
	}
	
	/// <summary>
	/// Stacks the first count rows bottom-up so entry 0 ends up on top. The scroll view turns on
	/// only above SHOW_MAX_NUM, and the see-all button sits 2 units above the top row.
	/// </summary>
	void SortItem(int count, GameObject prefab)
	{
		Transform list_trans=m_Components["main_progress_list"].transform;
		UIScrollView scroll_view = list_trans.GetComponent<UIScrollView>();
		if(count <= SHOW_MAX_NUM)
		{ 
			scroll_view.enabled = false;
		}
		else
		{
			scroll_view.enabled = true;
		} 
		
		Vector3 pos = m_Components["main_progress_panel"]["start_pos"].transform.localPosition;
		// Both branches equal LIST_START_Y minus the list's own y, which cancels the scroll
		// offset; list y 40 gives -17 and list y -40 gives 63.
		if(m_Components["main_progress_list"].transform.localPosition.y > 0f)
		{
			pos.y = LIST_START_Y - Mathf.Abs(m_Components["main_progress_list"].transform.localPosition.y);
		}
		else
		{
			pos.y = Mathf.Abs(m_Components["main_progress_list"].transform.localPosition.y) + LIST_START_Y;
		}   
		// Example with list y 0 and count 3: row 2 at 23, row 1 at 81, row 0 at 139, and see_all
		// at 197+2 = 199.
		for(int i = count-1;i >= 0;i--)
		{ 
			m_ItemList[i].localPosition = pos;
			pos += Vector3.up*LIST_ITEM_HEIGHT;
		}
		
		if(m_Components["main_progress_panel"]["see_all"].active)
		{
			m_Components["main_progress_panel"]["see_all"].transform.localPosition = pos+Vector3.up*2.0f;
		}
	}
	
	/// <summary>
	/// Sizes the background to one row more than the visible count. Examples: 3 rows give 58*4+2 =
	/// 234, 10 rows are capped at 7 and give 58*8+28 = 492, and 0 hides the background.
	/// </summary>
	void SetBackgroundHeight(int count=0)
	{ 
		UISprite background = m_Components["z-main_progress_btn"]["z-main_progress_bg"].transform.GetComponent<UISprite>();
		if(count > SHOW_MAX_NUM)
		{  
			m_Components["z-main_progress_btn"]["z-main_progress_bg"].active = true;
			count = SHOW_MAX_NUM;
			background.height = LIST_ITEM_HEIGHT*(count+1)+28;
		}
		else if(count != 0)
		{ 
			m_Components["z-main_progress_btn"]["z-main_progress_bg"].active = true; 
			background.height = LIST_ITEM_HEIGHT*(count+1)+2;
		}
		else
		{
			m_Components["z-main_progress_btn"]["z-main_progress_bg"].active = false;  
		}
	}
	
	/// <summary>
	/// Refreshes the badges on the HUD buttons in one pass; every key read here must be present in
	/// param, or its cast throws.
	/// </summary>
	void view_update_icon_status(Hashtable param)
	{
		m_Components["main_income_btn"].active = (bool)param["has_incoming_attack"];
		
		bool has_buff = (bool)param["has_buff"];
		// One of two fixed sprite names is chosen by has_buff.
		if(has_buff)
		{
			m_Components["main_buf_btn"].sprite = "6_7_40";
		}
		else
		{
			m_Components["main_buf_btn"].sprite = "6_7_41";
		}
		
		bool has_join_al = (bool)param["has_join_al"];
		// The help count, request count and gift badges show only for alliance members;
		// non-members see the join notice instead.
		if(has_join_al)
		{
			int al_help_count = (int)param["al_help_count"];
			if(al_help_count > 0)
			{  
				m_Components["main_help"].active = true;
				m_Components["main_help"]["request_count"].text = al_help_count.ToString();
			}
			else
			{	 
				m_Components["main_help"].active = false;
			}
			
			m_Components["main_button_list"]["join_alliance_notice"].active = false;
			int al_count = (int)param["al_count"];
			if(al_count > 0)
			{
				m_Components["main_button_list"]["request_num_root"].active = true; 
				m_Components["main_button_list"]["request_num_root"]["alliance_request_count"].text = al_count.ToString();
			}
			else
			{   
				m_Components["main_button_list"]["request_num_root"].active = false;
			}
			
			bool has_gift = (bool)param["has_gift"];
			m_Components["main_button_list"]["gift_root"].active = has_gift;
		}
		else
		{
			m_Components["main_button_list"]["join_alliance_notice"].active = true;
			m_Components["main_button_list"]["request_num_root"].active = false;
			m_Components["main_button_list"]["gift_root"].active = false;
			m_Components["main_help"].active = false;
		}
		
		IdfaAd idfa_ad = (IdfaAd)param["idfa_ad"];
		// The ad button shows only when a promotion is available, using the icon that comes with
		// it.
		if(idfa_ad.isPromoteAvailable)
		{
			m_Components["main_ad_btn"].active = true;
			m_Components["main_ad_btn"]["bg"].icon =idfa_ad.promoteIcon;
		}
		else
		{
			m_Components["main_ad_btn"].active = false;
		} 
		
		bool has_claimd_quest = (bool)param["has_claimd_quest"];
		m_Components["main_quests_btn"]["quest_finish_root"].active =  has_claimd_quest;
		
		int can_start_quest = (int)param["can_start_quest"];
		if(can_start_quest >0)
		{
			m_Components["main_quests_btn"]["quest_num_root"].active =  true;
			m_Components["main_quests_btn"]["complete_quest_count"].text = can_start_quest.ToString();
		}
		else
		{
			m_Components["main_quests_btn"]["quest_num_root"].active =  false;
		} 
		
		int item_count = (int)param["item_count"];
		if(item_count>0)
		{
			m_Components["main_button_list"]["item_can_use_num_root"].active = true;
			m_Components["main_button_list"]["item_can_use_num_root"]["text"].text = item_count.ToString();
		}
		else
		{
			m_Components["main_button_list"]["item_can_use_num_root"].active = false;
		}
		
	}
	
	/// <summary>
	/// The mail badge is hidden for zero and shows the count otherwise.
	/// </summary>
	void view_refresh_mail_count(Hashtable param)
	{
		int mail_count = (int)param["mail_count"];
		if(mail_count> 0)
		{ 
			m_Components["main_button_list"]["mail_num_root"].active =  true;
			m_Components["main_button_list"]["mail_num_root"]["new_mail_count"].text = mail_count.ToString();
		}
		else
		{
			m_Components["main_button_list"]["mail_num_root"].active =  false;
		}
	} 
	
	/// <summary>
	/// Resets the build tab animations and switches the HUD between its city and world-map layouts.
	/// </summary>
	void InitUI(int scene_type)
	{  
		m_Components["main_build_progress_btn"]["help_anim"].active = false;
		m_Components["main_build_progress_btn"]["free_anim"].active = false;
		UISprite map_btn_bg = m_Components["main_map_btn"]["Background"].transform.GetComponent<UISprite>();
		switch(scene_type)
		{
			case 0 ://city
				m_Components["main_resources_btn"].active = true;
				m_Components["quest_notification_btn"].active = true; 
				m_Components["main_map_btn"]["Background"].sprite = "3_7_38";
				map_btn_bg.MakePixelPerfect(); 
				m_Components["main_world_map_root"].active = false;
				break;
			case 1 ://world map
				// The input callbacks and starting values are set only on the first world-map open
				// after view_init, so later opens keep whatever the player typed.
				if(m_InitWorldMap)
				{
					m_Components["main_x_input"].inputCallBack = InputOverCallBack;
					m_Components["main_y_input"].inputCallBack = InputOverCallBack;
					m_Components["main_x_input"].input.value = m_CenterCoord.x.ToString();
					m_Components["main_y_input"].input.value = m_CenterCoord.y.ToString();
					m_InitWorldMap = false;
				}
				
				m_Components["main_world_map_root"].active = true;
				m_Components["main_map_pos_root"].active = true;
				m_Components["main_map_pos_root"]["main_scene_map_center"].text = DocmData.GetEscLabel(17,m_CenterCoord.x+"&"+m_CenterCoord.y);
				m_Components["main_resources_btn"].active = false;
				m_Components["quest_notification_btn"].active = false;
				m_Components["main_map_btn"]["Background"].sprite = "6_4_1";
				map_btn_bg.MakePixelPerfect();  
				// The centre label shows on entry and hides again after three seconds.
				StopCoroutine("DelayHidePos");
				StartCoroutine("DelayHidePos");
				break;
		} 
	}
	
	/// <summary>
	/// count_list must hold three lists in the order build, train, march, which differs from the
	/// order the buttons were added to the group.
	/// </summary>
	void view_update_progress_count(Hashtable param)
	{  
		List<List<ActionDetail>> count_list = (List<List<ActionDetail>>)param["count_list"]; 
		if(count_list[0].Count > 0)
		{
			m_Components["main_build_progress_btn"]["build_num_root"].active = true; 
			m_Components["main_build_progress_btn"]["building_count"].text = count_list[0].Count.ToString();
		}
		else
		{
			m_Components["main_build_progress_btn"]["build_num_root"].active = false;  
		}
		
		if(count_list[1].Count > 0)
		{
			m_Components["main_train_progress_btn"]["train_num_root"].active = true;
			m_Components["main_train_progress_btn"]["train_count"].text = count_list[1].Count.ToString();
		}
		else
		{
			m_Components["main_train_progress_btn"]["train_num_root"].active = false;  
		}
		
		if(count_list[2].Count > 0)
		{
			m_Components["main_march_progress_btn"]["march_num_root"].active = true;  
			m_Components["main_march_progress_btn"]["march_count"].text = count_list[2].Count.ToString();
		}
		else
		{
			m_Components["main_march_progress_btn"]["march_num_root"].active = false; 
		}
	}
	 
	
	/// <summary>
	/// Stores a fresh recall timestamp; Dictionary.Add throws on an existing key, hence the Remove
	/// first. A press at realtime 12.7 is stored as 12, so elapsed passes 3 at 15.0, only 2.3 s
	/// later.
	/// </summary>
	void view_recall_type(Hashtable param)
	{
		long action_id = (long) param["action_id"];
		if(m_ResetTimeDir.ContainsKey(action_id))
		{
			m_ResetTimeDir.Remove(action_id);
		}
		m_ResetTimeDir.Add(action_id,(long)Time.realtimeSinceStartup);
		MsgManager.Broadcast(MsgHelper.Action("Main","action_refresh_progress_status"),null);
	}
	
	/// <summary>
	/// Returns whether a recall timestamp exists for the id; the loop gives the same result as
	/// ContainsKey.
	/// </summary>
	bool CheckIsConfirmStatus(long action_id)
	{
		bool is_confirm = false;
		foreach(var pair in m_ResetTimeDir)
		{
			if(action_id == pair.Key)
			{
				is_confirm = true;
				break;
			}
		}
		return is_confirm;
	}
	
	/// <summary>
	/// Fills row item from m_ActionDetailList[index] and selects one of its five action tabs. Free
	/// wins when the total time is non-zero and the remaining time is within
	/// GameData.GetFreeInstantTime(). Help is offered outside the guide, in an alliance, with
	/// AlHelp 0.
	/// </summary>
	void SetActionInfo(Transform item, int index)
	{
		ActionDetail info = m_ActionDetailList[index];
		
		// The row's name is built from the action id, so each row object is tied to the action it
		// shows.
		item.name = Util.AddParam(info.m_ActionId)+"progress_list_item";
		
		TabGroup tab_group = new TabGroup();
		tab_group.AddTab(m_Components[item]["free_type"].transform);
		tab_group.AddTab(m_Components[item]["speed_up_type"].transform);
		tab_group.AddTab(m_Components[item]["help_type"].transform);
		tab_group.AddTab(m_Components[item]["recall_type"].transform);
		tab_group.AddTab(m_Components[item]["comfirm_type"].transform);
		
		switch(info.m_ExeType)
		{  
			case (int)ActionType.BUILD :
				// Waiting builds never offer alliance help, only free or speed-up.
				if(info.m_ActionStatus == (int)BUILD_ACTION_STATUS.WAITING)
				{
					if(info.m_TotalTime != 0 && info.m_CompleteTime-TimerManager.GameTime() <=GameData.GetFreeInstantTime())
					{
						tab_group.SetTab(m_Components[item]["free_type"].transform); 
					}
					else
					{
						tab_group.SetTab(m_Components[item]["speed_up_type"].transform);
					}
				}
				else
				{   
					if(info.m_TotalTime != 0 && info.m_CompleteTime-TimerManager.GameTime() <=GameData.GetFreeInstantTime())
					{
						tab_group.SetTab(m_Components[item]["free_type"].transform); 
					}
					else
					{
						if(!GuideModel.IsGuideing() && AllianceModel.HasJoin() && info.AlHelp == 0)
						{
							tab_group.SetTab(m_Components[item]["help_type"].transform);
						}
						else
						{
							tab_group.SetTab(m_Components[item]["speed_up_type"].transform);
						} 
					}  
				} 
				break;
			case (int)ActionType.RESEARCH ://research
				
				if(info.m_TotalTime != 0 && info.m_CompleteTime-TimerManager.GameTime() <=GameData.GetFreeInstantTime())
				{
					tab_group.SetTab(m_Components[item]["free_type"].transform); 
				}
				else
				{ 
					if(!GuideModel.IsGuideing() && AllianceModel.HasJoin() && info.AlHelp == 0)
					{
						tab_group.SetTab(m_Components[item]["help_type"].transform);
					}
					else
					{
						tab_group.SetTab(m_Components[item]["speed_up_type"].transform);
					}  
				
				}
				break;
			case (int)ActionType.MARCH :// troop action
				// A march with a recall request pending shows confirm during its CONFIRM_TIME
				// window and recall before or after it; any other march status shows speed-up.
				if(info.m_ActionStatus == (int)MARCH_ACTION_STATUS.RESET_REQUEST_SENT)
				{ 
					if(CheckIsConfirmStatus(info.m_ActionId))
					{
						float elapsed =Time.realtimeSinceStartup - m_ResetTimeDir[info.m_ActionId];
						if(elapsed>CONFIRM_TIME)
						{
							tab_group.SetTab(m_Components[item]["recall_type"].transform);
						}
						else
						{
							tab_group.SetTab(m_Components[item]["comfirm_type"].transform);
						}  
					}
					else
					{
						tab_group.SetTab(m_Components[item]["recall_type"].transform);
					} 
				}
				else
				{
					tab_group.SetTab(m_Components[item]["speed_up_type"].transform);
				}
				break;
			default:
				tab_group.SetTab(m_Components[item]["speed_up_type"].transform);
				break;
		} 
		
		UITransform number=m_Components[item]["number"];
		number.text = (info.base_id+1).ToString(); 
		m_Components[item]["speed_up_type"].clickable = true;
		// Past-due actions clamp to 0 and disable speed-up. Example: total 600 and 150 left give
		// slider (600-150)/600 = 0.75; a zero total shows a full bar.
		long time_left = info.m_CompleteTime-TimerManager.GameTime();
		if(time_left <= 0)
		{
			time_left = 0;
			m_Components[item]["speed_up_type"].clickable = false;
		}
		
		if(info.m_TotalTime<= 0)
		{
			m_Components[item]["progress"].sliderValue = 1;
		}
		else
		{
			m_Components[item]["progress"].sliderValue = (info.m_TotalTime-time_left)/(float)info.m_TotalTime;
		}
		SetActionDescInfo(item,info); 
	}
	
	/// <summary>
	/// Repaints the panel for the current category without toggling it; close, force_close and
	/// force_repos must all be present in param.
	/// </summary>
	void view_refresh_progress_status(Hashtable param)
	{ 
		bool close = (bool)param["close"];
		bool force_close = (bool)param["force_close"];
		bool force_repos = (bool)param["force_repos"];
		// Marches always pass close, so an empty march list closes the panel instead of showing
		// the empty start view.
		if(m_Type == (int)ActionCategory.MARCH)
		{
			close = true;
		}
		param =SetProgressStatus(m_Type,true,close,force_close,force_repos);
		HandleProgressStatus(param); 
	}
	
	/// <summary>
	/// Builds the panel state Hashtable for HandleProgressStatus. An unforced call flips m_IsOpen,
	/// a category change opens the panel and forces repositioning, and force_close shuts it. It
	/// also recomputes the tab animation flags, stores type in m_Type and requests a count update.
	/// </summary>
	Hashtable SetProgressStatus(int type =  0,bool force = false,bool close = false,bool force_close = false, bool force_refresh=false)
	{
		Hashtable progress_status=new Hashtable();
		if(!force)
		{
			m_IsOpen = !m_IsOpen; 
		}
		
		if(type != m_Type)
		{
			m_IsOpen = true;
			force_refresh = true;
		}
		
		if(force_close)
		{
			m_IsOpen = false;
			m_IsClickSeeAll = false;
		}
		
		if(m_IsOpen)
		{
			List<ActionDetail> full_list = ActionModel.GetFullActionDetailListByCategory(type);
			List<ActionDetail> peek_list = ActionModel.GetPeekActionDetailListByCategory(type);
			// Example: peek 3 of full 5 without see-all gives PEEK with the peek list and re_pos
			// true; with see-all it gives SEE_ALL with the full list. Peek 5 of full 5 gives
			// SEE_ALL with the peek list.
			if(peek_list.Count > 0)
			{   
				if(peek_list.Count < full_list.Count)
				{
					if(m_IsClickSeeAll)
					{
						progress_status.Add("status",(int)FIRST_ENTER_LIST.SEE_ALL);
						progress_status.Add("action_list",full_list);
						// IsChanged also records the list it is given, so it is called at most
						// once per refresh.
						progress_status.Add("re_pos",IsChanged(full_list));
					}
					else
					{
						progress_status.Add("status",(int)FIRST_ENTER_LIST.PEEK);
						progress_status.Add("action_list",peek_list); 
						
						progress_status.Add("re_pos",true);
						
					} 
				}
				else
				{
					progress_status.Add("status",(int)FIRST_ENTER_LIST.SEE_ALL);
					progress_status.Add("action_list",peek_list);
					progress_status.Add("re_pos",IsChanged(peek_list));
				}  
				
				// A forced refresh replaces whatever re_pos was computed with true.
				if(force_refresh)
				{
					if(progress_status.ContainsKey("re_pos"))
					{
						progress_status.Remove("re_pos");
					}
					
					progress_status.Add("re_pos",true);
				}
				
			}
			else
			{ 
				// When the list is empty and the panel closes, no status key is written;
				// HandleProgressStatus reads status only when the panel is open.
				if(close)
				{
					m_IsOpen = false;
				}
				else
				{
					progress_status.Add("status",(int)FIRST_ENTER_LIST.OPEN_EMPTY);
				}
				m_IsClickSeeAll = false;
			}
		}
		else
		{  
			m_IsClickSeeAll = false;
		}
		 
		
		bool has_free_anim = false;
		bool has_help_anim = false;
		List<ActionDetail> action_list = new List<ActionDetail>();
		// Scans categories 1 to 3 but counts only build and research actions. Finding a free
		// candidate ends the scan of that category only, and the strict < here differs from the <=
		// used for the row tab.
		for(int i=1;i<4;i++)
		{
			action_list = ActionModel.GetFullActionDetailListByCategory(i);  
			for(int j = 0;j < action_list.Count;j++)
			{
				if(action_list[j].m_ExeType != (int)ActionType.BUILD)
				{
					if(action_list[j].m_ExeType != (int)ActionType.RESEARCH)
					{
						continue;
					}
				} 
				
				if(action_list[j].m_TotalTime != 0 && action_list[j].m_CompleteTime-TimerManager.GameTime() < GameData.GetFreeInstantTime())
				{
					has_free_anim = true;
					break;
				}
				
				if(!GuideModel.IsGuideing() && AllianceModel.HasJoin())
				{
					if(action_list[j].AlHelp == 0)
					{
						has_help_anim = true;
					} 
				}
			}
		}
		progress_status.Add("has_free_anim",has_free_anim);
		progress_status.Add("has_help_anim",has_help_anim);
		
		m_Type = type;
		progress_status.Add("type",type);
		progress_status.Add("open",m_IsOpen); 
		MsgManager.Broadcast(MsgHelper.Action("Main","action_update_progress_count"),null);
		return progress_status;
	} 
	 
	/// <summary>
	/// Reports a change when the counts differ, or when any index holds a different action id or
	/// completion time. Example: [A@100,B@200] against [A@100,B@250] is a change. The new list
	/// reference becomes the baseline either way.
	/// </summary>
	bool IsChanged(List<ActionDetail> action_list)
	{
		bool changed = false;
		if(m_LastShowActionDetailList.Count != action_list.Count)
		{ 
			changed = true; 
		} 
		else
		{
			for(int i = 0;i < m_LastShowActionDetailList.Count;i ++)
			{
				if(m_LastShowActionDetailList[i].m_ActionId == action_list[i].m_ActionId)
				{
					if(m_LastShowActionDetailList[i].m_CompleteTime == action_list[i].m_CompleteTime)
					{
						continue;
					}
				} 
				changed = true;
				break;
			}
		} 
		m_LastShowActionDetailList = action_list;
		return changed;
	}
	
	/// <summary>
	/// Applies a state from SetProgressStatus. Open: the arrow points up and rows are bound, or the
	/// empty start view appears. Closed: the arrow turns 180 degrees, the panel and background
	/// hide, and the tab selection, recall timestamps and last shown list reset, so the next open
	/// repositions.
	/// </summary>
	void HandleProgressStatus(Hashtable progress_status)
	{
		bool open = false;
		if(progress_status.ContainsKey("open"))
		{
			open = (bool)progress_status["open"];
		}
		
		bool has_free_anim = (bool)progress_status["has_free_anim"];
		bool has_help_anim = (bool)progress_status["has_help_anim"];
		if(open) 
		{ 
			// While the build list itself is open the build tab animations are hidden; other
			// categories keep the build tab animating.
			if(m_Type == (int)ActionCategory.BUILD)
			{
				m_Components["main_build_progress_btn"]["free_anim"].active = false;
				m_Components["main_build_progress_btn"]["help_anim"].active = false;
			}
			else
			{
				CheckProgressAni(has_free_anim,has_help_anim);
			}
			
			m_Components["main_show_progress_btn"]["main_show_progress_bg"].transform.eulerAngles = Vector3.zero;
			m_Components["main_progress_panel"].active = true;
			int status = (int)progress_status["status"];
			if(status != (int)FIRST_ENTER_LIST.OPEN_EMPTY)
			{
				m_Components["main_progress_panel"]["start"].active = false;
				m_Components["main_progress_list"].active = true;
				
				if(status == (int)FIRST_ENTER_LIST.SEE_ALL)
				{
					m_Components["main_progress_panel"]["see_all"].active = false;
				} 
				else if(status == (int)FIRST_ENTER_LIST.PEEK)
				{
					m_Components["main_progress_panel"]["see_all"].active = true;
				} 
				
				
				m_ActionDetailList = (List<ActionDetail>)progress_status["action_list"];
				
				// With re_pos false the rows keep their current positions and only their contents
				// are refreshed.
				bool is_repos = (bool)progress_status["re_pos"];
				
				CancelInvoke("RefreshProgressTimeLeft");
				int count = m_ActionDetailList.Count;
				InstanceItem(count, is_repos);
				for(int i = 0;i<m_ItemList.Count;i++)
				{
					if(i < count)
					{ 
						m_Components[m_ItemList[i]].active = true;
						SetActionInfo(m_ItemList[i],i);
						 
					}
					else
					{
						m_Components[m_ItemList[i]].active = false;
					} 
				}
				InvokeRepeating("RefreshProgressTimeLeft",1,1);
			}
			else
			{ 
				CancelInvoke("RefreshProgressTimeLeft");
				m_Components["main_progress_panel"].active = true;
				m_Components["main_progress_panel"]["start"].active = false;
				m_Components["main_progress_list"].active = false;
				int type = (int)progress_status["type"];
				switch(type)
				{
					case (int)ActionCategory.BUILD:
						m_Components["main_progress_panel"]["see_all"].active = false;
						m_Components["main_progress_panel"]["start"].active = true; 
						m_Components["main_progress_panel"]["label"].text = DocmData.GetLabel(41017);  
						SetBackgroundHeight(1);
						break;
					case (int)ActionCategory.MARCH:
						m_Components["main_progress_panel"]["see_all"].active = false;
						m_Components["main_progress_panel"]["start"].active = false; 
						SetBackgroundHeight(0); 
						break;
					case (int)ActionCategory.TRAIN:
						m_Components["main_progress_panel"]["see_all"].active = false;
						m_Components["main_progress_panel"]["start"].active = true; 
						m_Components["main_progress_panel"]["label"].text = DocmData.GetLabel(41018); 
						SetBackgroundHeight(1);
						break;
					default:
						break;
				} 
			} 
		}
		else
		{
			m_Components["main_show_progress_btn"]["main_show_progress_bg"].transform.eulerAngles = new Vector3(0,0,180);
			m_Components["main_progress_panel"].active = false; 
			SetBackgroundHeight();
			CheckProgressAni(has_free_anim,has_help_anim);
			m_BtnGroup.ResetButton();
			m_ResetTimeDir.Clear();
			m_LastShowActionDetailList.Clear();
		}
		
	}
	
	/// <summary>
	/// The free animation takes priority over help; the inner checks skip the writes when the
	/// wanted animation is already on.
	/// </summary>
	void CheckProgressAni(bool free,bool help)
	{
		if(free)
		{
			if(!m_Components["main_build_progress_btn"]["free_anim"].active)
			{
				m_Components["main_build_progress_btn"]["free_anim"].active = true;
				m_Components["main_build_progress_btn"]["help_anim"].active = false;
				
			}
		}
		else if(help)
		{
			if(!m_Components["main_build_progress_btn"]["help_anim"].active)
			{
				m_Components["main_build_progress_btn"]["free_anim"].active = false;
				m_Components["main_build_progress_btn"]["help_anim"].active = true;
				
			}
		}
		else
		{
			m_Components["main_build_progress_btn"]["free_anim"].active = false;
			m_Components["main_build_progress_btn"]["help_anim"].active = false;
		}
	}
	  
 
	/// <summary>
	/// Per-second tick for the bound rows. It stops when the list is empty or the panel is hidden.
	/// A finished action or an expired confirm window stops the tick and triggers a full refresh. A
	/// build or research row entering the free window swaps its tabs and requests a repositioned
	/// refresh, then the remaining rows are still updated.
	/// </summary>
	void RefreshProgressTimeLeft()
	{
		if(m_ActionDetailList.Count == 0 || !m_Components["main_progress_panel"].active)
		{ 
			CancelInvoke("RefreshProgressTimeLeft");
			return;
		}
		long time_left;   
		for(int i=0;i<m_ActionDetailList.Count;i++)
		{
			ActionDetail info = m_ActionDetailList[i];
			bool confirm_timeout = false;
			if(CheckIsConfirmStatus(info.m_ActionId))
			{
				// An expired confirm entry is removed here, so the refresh it triggers shows the
				// recall tab again.
				confirm_timeout = (Time.realtimeSinceStartup - m_ResetTimeDir[info.m_ActionId]) > CONFIRM_TIME;
				if(confirm_timeout)
				{
					m_ResetTimeDir.Remove(info.m_ActionId); 
				}
			}
			
			
			time_left = info.m_CompleteTime-TimerManager.GameTime();
			if(time_left <= 0 ||confirm_timeout)
			{
				CancelInvoke("RefreshProgressTimeLeft");
				MsgManager.Broadcast(MsgHelper.Action("Main","action_refresh_progress_status"),null);
				return;
			}  
			if(info.m_ExeType == (int)ActionType.BUILD || info.m_ExeType == (int)ActionType.RESEARCH)
			{
				if(!m_Components[m_ItemList[i]]["free_type"].active && time_left <= GameData.GetFreeInstantTime())
				{
					m_Components[m_ItemList[i]]["free_type"].active = true; 
					m_Components[m_ItemList[i]]["speed_up_type"].active = false;
					m_Components[m_ItemList[i]]["help_type"].active = false;
					CancelInvoke("RefreshProgressTimeLeft");
					Hashtable refresh_param = new Hashtable();
					refresh_param.Add("force_repos",true);
					MsgManager.Broadcast(MsgHelper.Action("Main","action_refresh_progress_status"),refresh_param);
				} 
			}
			
			if(info.m_TotalTime<= 0)
			{
				m_Components[m_ItemList[i]]["progress"].sliderValue = 1;
			}
			else
			{ 
				m_Components[m_ItemList[i]]["progress"].sliderValue = (info.m_TotalTime-time_left)/(float)info.m_TotalTime;
			}
			SetActionDescInfo(m_ItemList[i],info);
		}
	}
	
	/// <summary>
	/// Builds the row's status line from a label id and "&amp;"-separated arguments chosen by
	/// action type and status. Types not listed leave the text empty.
	/// </summary>
	void SetActionDescInfo(Transform item,ActionDetail info)
	{
		//set desc
		long time_left = info.m_CompleteTime-TimerManager.GameTime();
		string desc=string.Empty;
		switch (info.m_ExeType)
		{
			case (int)ActionType.BUILD :
				ActionParamBuild build_param = (ActionParamBuild)info.m_ActionParam;
				string building_name = DocmData.GetBuildingName(build_param.buildingType);
				if(info.m_ActionStatus == (int)BUILD_ACTION_STATUS.RUNNING)
				{  
					desc = DocmData.GetEscLabel(41019,building_name+"&"+build_param.level+"&"+Util.SecToString(time_left)) ;
				}
				else
				{  
					desc = DocmData.GetEscLabel(41020,building_name+"&"+Util.SecToString(time_left));
				} 
				break;
			case (int)ActionType.RESEARCH :
				ActionParamResearch research_param = (ActionParamResearch)info.m_ActionParam;
				string research_name = DocmData.GetResearchName(research_param.researchId);
				desc = DocmData.GetEscLabel(41021,research_name+"&"+research_param.m_ToLevel+"&"+Util.SecToString(time_left));
				break;
			case (int)ActionType.INCIDENT :
				Debug.LogError("Don't need to show"); 
				desc = string.Empty;
				break; 
			case (int)ActionType.TRAIN :
				ActionParamTroop train_param = (ActionParamTroop)info.m_ActionParam;
				string train_troop_name = DocmData.GetTroopName(train_param.troopId);
				desc = DocmData.GetEscLabel(41022,train_troop_name+"&"+Util.SecToString(time_left)+"&"+train_param.num);
				break;
			case (int)ActionType.CURE :
				ActionParamTroop cure_param = (ActionParamTroop)info.m_ActionParam;
				string cure_troop_name = DocmData.GetTroopName(cure_param.troopId);
				desc = DocmData.GetEscLabel(41023,cure_troop_name+"&"+Util.SecToString(time_left)+"&"+cure_param.num);
				break;
			case (int)ActionType.HERO_REVIVE :
				ActionParamHeroRevive revive_param = (ActionParamHeroRevive)info.m_ActionParam;
				HeroBrief hero=HeroModel.GetHeroBrief(revive_param.heroId,revive_param.exp);
				desc = DocmData.GetEscLabel(41041,hero.name+"&"+hero.nId+"&"+Util.SecToString(time_left));
				break;
			case (int)ActionType.ATTACK :
			case (int)ActionType.GATHER :
			case (int)ActionType.SCOUT :
			case (int)ActionType.REINFORCE :
			case (int)ActionType.TRADE :
			case (int)ActionType.MARCH :
			case (int)ActionType.RALLY :
			case (int)ActionType.DRAGON_ATTACK :
				// Outgoing marches get a label per action type, with the target coordinates and
				// remaining time.
				if(info.m_ActionStatus == (int)MARCH_ACTION_STATUS.GOING)
				{
					// The initial id is the same as GATHER's; every listed type assigns its own id
					// below.
					int label_id = 41025;
					switch(info.m_ExeType)
					{
						case (int)ActionType.ATTACK :
							label_id = 41024;
							break;
						case (int)ActionType.GATHER :
							label_id = 41025;
							break;
						case (int)ActionType.SCOUT :
							label_id = 41026;
							break;
						case (int)ActionType.REINFORCE :
							label_id = 41028;
							break;
						case (int)ActionType.TRADE :
							label_id = 41031;
							break;
						case (int)ActionType.MARCH :
							label_id = 41029;
							break;
						case (int)ActionType.RALLY :
							label_id = 41030;
							break;
						case (int)ActionType.DRAGON_ATTACK :
							label_id = 41027;
							break;
					}
					desc = DocmData.GetEscLabel(label_id,info.m_Coord.x+"&"+info.m_Coord.y+"&"+Util.SecToString(time_left));
				}
				else if(info.m_ActionStatus == (int)MARCH_ACTION_STATUS.INVALID)
				{
					desc = DocmData.GetLabel(41032);
				}
				else if(info.m_ActionStatus == (int)MARCH_ACTION_STATUS.RESET_REQUEST_SENT)
				{
					int num = ((ActionParamMarch)info.m_ActionParam).m_RefreshTime;
					desc = DocmData.GetEscLabel(41036,info.m_Coord.x+"&"+info.m_Coord.y+"&"+num); 
					// Pending recalls force a full bar, overriding the slider value the caller set
					// just before calling this method.
					m_Components[item]["progress"].sliderValue = 1;
				}
				else
				{
					desc = DocmData.GetEscLabel(41033,Util.SecToString(time_left)+"&"+info.m_Coord.x+"&"+info.m_Coord.y);
				}
				break;
		}
		m_Components[item]["progress_label"].text = desc;
	} 
	
	/// <summary>
	/// NextLevelExp 0 shows a full bar; otherwise, for example, 250 of 1000 gives 0.25. Unless
	/// Const.HIDE_SERVER_ID is set, the name is prefixed with the server id and a dash.
	/// </summary>
	void view_update_user_info(Hashtable param)
	{
		User user= (User)param["user"];
		float exp_rate;
		if(user.NextLevelExp == 0)
		{
			exp_rate = 1;
		}
		else
		{
			exp_rate = user.Exp/(float)user.NextLevelExp;
		}
		m_Components["main_info_btn"]["evel_num"].text = user.Level.ToString();
		string user_name = user.player_name;
		if(!Const.HIDE_SERVER_ID)
		{
			user_name = user.svr_id+"-"+user.player_name;
		}
		m_Components["main_info_btn"]["main_user_name"].text = user_name;
		m_Components["main_info_btn"]["main_might"].text = DocmData.GetEscLabel(41000,user.Force.ToString());
		m_Components["main_info_btn"]["main_exp_scroll"].sliderValue = exp_rate;
	}
	
	void view_update_gems(Hashtable param)
	{
		int gems =(int)param["gems"];
		m_Components["main_gem_btn"]["main_gemNumLabel"].text = gems.ToString();
	}
	
 

 
	/// <summary>
	/// Counts down to the gift's validEndTime. On expiry it hides the banner, switches the button
	/// from waiting to ready and stops ticking.
	/// </summary>
	void RefreshMysteryBoxTimeLeft()
	{     
		if(!m_Components["mystery_box"].active)
		{
			CancelInvoke("RefreshMysteryBoxTimeLeft");
			return;
		}
		long time_left = m_MysteryGift.validEndTime - TimerManager.GameTime();
		if(time_left <=0)
		{
			CancelInvoke("RefreshMysteryBoxTimeLeft");
			m_Components["mystery_box"]["mystery_box_banner"].active =  false;     
			m_Components["mystery_box"]["mystery_box_btn"]["waitting"].active = false;
			m_Components["mystery_box"]["mystery_box_btn"]["ready"].active = true;
			
		}
		else
		{ 
			m_Components["mystery_box"]["mystery_box_btn"]["waitting"].active = true;
			m_Components["mystery_box"]["mystery_box_btn"]["ready"].active = false;
			m_Components["mystery_box"]["mystery_box_time_left"].text = Util.SecToHMS((int)time_left);
		} 
	}
	
	/// <summary>
	/// Every second rewrites the scene clock and the six resource values and icons from
	/// m_ResourceStatusList, indices 0 to 5.
	/// </summary>
	void RefreshGameTimeAndResource()
	{
		if(!m_Components["main_resources"].active)
		{
			CancelInvoke("RefreshGameTimeAndResource"); 
		}  
	
		m_Components["main_scene_time"].text = Util.GetHourTime(TimerManager.GameTime());
		
		m_Components["food_label"].text = Util.LongValueToString(m_ResourceStatusList[0].m_CurValue,1); 
		m_Components["wood_label"].text = Util.LongValueToString(m_ResourceStatusList[1].m_CurValue,1); 
		m_Components["stone_label"].text = Util.LongValueToString(m_ResourceStatusList[2].m_CurValue,1); 
		m_Components["orc_label"].text = Util.LongValueToString(m_ResourceStatusList[3].m_CurValue,1); 
		m_Components["special_1_label"].text = Util.LongValueToString(m_ResourceStatusList[4].m_CurValue,1); 
		m_Components["special_2_label"].text = Util.LongValueToString(m_ResourceStatusList[5].m_CurValue,1); 
		
		m_Components["main_resources_btn"]["food_icon"].icon = m_ResourceStatusList[0].m_Icon;
		m_Components["main_resources_btn"]["food_icon"].MakePixelPerfect();
		m_Components["main_resources_btn"]["wood_icon"].icon = m_ResourceStatusList[1].m_Icon;
		m_Components["main_resources_btn"]["wood_icon"].MakePixelPerfect();
		m_Components["main_resources_btn"]["stone_icon"].icon = m_ResourceStatusList[2].m_Icon;
		m_Components["main_resources_btn"]["stone_icon"].MakePixelPerfect();
		m_Components["main_resources_btn"]["orc_icon"].icon = m_ResourceStatusList[3].m_Icon;
		m_Components["main_resources_btn"]["orc_icon"].MakePixelPerfect();
		m_Components["main_resources_btn"]["special_1_icon"].icon = m_ResourceStatusList[4].m_Icon;
		m_Components["main_resources_btn"]["special_1_icon"].MakePixelPerfect();
		m_Components["main_resources_btn"]["special_2_icon"].icon = m_ResourceStatusList[5].m_Icon; 
		m_Components["main_resources_btn"]["special_2_icon"].MakePixelPerfect(); 
	}
	
	/// <summary>
	/// Updates the promotion countdown and hides the box once time runs out, which also makes later
	/// calls cancel the timer.
	/// </summary>
	void RefreshIapPromoteTime()
	{
		if(!m_Components["iap_promote_box"].active)
		{
			CancelInvoke("RefreshIapPromoteTime");
		}
		long time_left = m_IapPromoteEndTime - TimerManager.GameTime();
		if(time_left <=0)
		{ 
			CancelInvoke("RefreshIapPromoteTime");   
			m_Components["iap_promote_box"].active =  false; 
			return; 
		}
		
		m_Components["iap_promote_box"]["mystery_box_time_left"].text = Util.SecToHMS((int)time_left);
	}
	
	 
	/// <summary>
	/// Clamps the coordinate typed into the active input to 1..800 and writes it back. Example:
	/// "950" becomes 800, and non-numeric text parses to 0 and becomes 1.
	/// </summary>
	void InputOverCallBack()
	{  
		int value; 
		int.TryParse(UIInput.current.value,out value);
		value = Mathf.Clamp(value, 1,800);
		UIInput.current.value = value.ToString();
	} 
}
