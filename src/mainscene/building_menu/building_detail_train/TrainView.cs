/*
 * Drives a building's troop training panel, which has three tabs: the building detail, the list of
 * troops that can be trained, and the queue of trainings. view_init binds the named child paths
 * and builds two scrolling lists whose rows are filled on demand by index callbacks. It also sets
 * up the tab and button groups and ties each slider to its number input. view_open picks the first
 * tab from a status code and broadcasts the matching action; the view_* handlers then receive data
 * in Hashtables and switch the visible parts. The selected troop's detail is kept in
 * m_troop_detail, which the slider and input callbacks use to convert between a fraction and a
 * count. The first queued training runs a countdown once per second until it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TrainView : BuildingDetailBaseView
{
	/// <summary>
	/// Alias for the inherited container; string lookups only resolve after Prepare has run in
	/// view_init.
	/// </summary>
	TransContainer m_view_list { get { return uit; } }
	/// <summary>
	/// Child paths registered with the container; each string key passed directly to m_view_list in
	/// this class is one of these.
	/// </summary>
	static string[] m_tab_path = new string[]
	{
		"create_building_list",
		"in_training_list",
		"in_training_root",
		"empty_training_list_desc",
		"create_building_title",
		"building_detail_content",
		
		"create_building_item_list",
		"in_training_item_list",
		"items_detail",
		"select_train_detail",
		
		"detail_button",
		"train_item_button",
		"training_list_button",
		
		"items_back_button",
		
		"train_troop_building_img",
		"train_detail_level_items",
		"train_detail_kind",
		"train_troop_own_desc",
		"train_troop_building_desc",
		"train_detail_attack",
		"train_detail_upkeep",
		"train_detail_life",
		"train_detail_load",
		"train_detail_speed",
		"train_detail_force",
		"train_detail_boosted_range",
		"train_detail_range",
		
		"train_troop_span_time_desc",
		"train_troop_need_items",
		"train_detail_train_button",
		"train_detail_span_time",
		"train_detail_not_meet",
		"train_detail_need_list",
		"train_detail_cur_num",
		"train_detail_num_slider",
		"train_detail_cur_num_desc",
		
		"train_detail_dismiss_list",
		"train_detail_dismiss_slider",
		"train_detail_dismiss_num_desc",
		"train_detail_dismiss_num",
		
		"create_detail_building_bg2",
		"create_detail_building_line1",
		"create_detail_building_line2",

		"train_item_list_train",
		"train_item_list_dismiss",

		"anchor_top",
	};
	/// <summary>
	/// Row heights handed to the two scrolling lists' Init.
	/// </summary>
	const int m_view_train_item_item_height = 143;
	const int m_view_in_train_item_item_height = 130;

	/// <summary>
	/// Rows of trainable troops; each row is filled by SetTabTrainItemValue with its index.
	/// </summary>
	public InstantianObjList m_train_troops_item_list = new InstantianObjList();
	InstantianObjList m_in_train_troops_item_list = new InstantianObjList();

	ButtonGroup m_group_train_kind_item_list = new ButtonGroup();
	TabGroup m_tab_building_train_group = new TabGroup();
	ButtonGroup m_button_group = new ButtonGroup();

	UIPlayTween m_enter_play_tween;

	InstantianObjList m_need_item_instantian_panel;

	/// <summary>
	/// Set by view_train_item_button; indexed by row index when filling rows and by the parsed
	/// troop_id when a row is chosen.
	/// </summary>
	List<TroopBrief> m_troop_brief_list;
	/// <summary>
	/// Detail of the selected troop; the slider and input callbacks read max_count and
	/// dismiss_count from it, so they assume view_train_item_list_train has already set it.
	/// </summary>
	TroopDetail m_troop_detail;

	/// <summary>
	/// Training queue; element 0 is treated as the one in progress and drives the countdown.
	/// </summary>
	List<TroopTraining> m_training_list = new List<TroopTraining>();
	/// <summary>
	/// Row that shows queue element 0, kept so SetTrainingValue can update its progress bar.
	/// </summary>
	Transform m_in_training_item;

	public override void view_init(Hashtable param)
	{
		base.view_init(param);
		
		// Prepare has to come before every path lookup below.
		m_view_list.Prepare(m_tab_path);
		m_enter_play_tween = m_trans.GetComponent<UIPlayTween>();

		GameObject create_building_item = (GameObject)ResourceManager.Load(prefabPath + "train_troops_item");
		m_train_troops_item_list.Init(m_view_list["create_building_list"].transform, m_view_list["create_building_item_list"].transform,
		                              create_building_item, m_view_train_item_item_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);
		// Registers the per-row fill callback; rows are only built when SetLayerMaxIdx gives a
		// count.
		m_train_troops_item_list.SetDynamic(this.SetTabTrainItemValue);

		GameObject in_train_item = (GameObject)ResourceManager.Load(prefabPath + "in_train_list_item");
		m_in_train_troops_item_list.Init(m_view_list["in_training_list"].transform, m_view_list["in_training_item_list"].transform,
		                                 in_train_item, m_view_in_train_item_item_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);
		m_in_train_troops_item_list.SetDynamic(this.SetTabInTrainItemValue);
		
		m_tab_building_train_group.AddTab(m_view_list["in_training_root"].transform);
		m_tab_building_train_group.AddTab(m_view_list["building_detail_content"].transform);
		m_tab_building_train_group.AddTab(m_view_list["create_building_list"].transform);

		m_button_group.InitGroup();
		m_button_group.AddButtonInGroup(m_view_list["detail_button"].transform);
		m_button_group.AddButtonInGroup(m_view_list["train_item_button"].transform);
		m_button_group.AddButtonInGroup(m_view_list["training_list_button"].transform);

		m_group_train_kind_item_list.InitGroup();
		m_group_train_kind_item_list.AddButtonInGroup(m_view_list["train_item_list_train"].transform);
		m_group_train_kind_item_list.AddButtonInGroup(m_view_list["train_item_list_dismiss"].transform);

		m_need_item_instantian_panel = new InstantianObjList();
		// The same transform serves as both root and content; the requirement rows are 38 high.
		m_need_item_instantian_panel.Init(m_view_list["train_troop_need_items"].transform, m_view_list["train_troop_need_items"].transform,
		                                  (GameObject)ResourceManager.Load(prefabPath + "requirement_list_item"), 38, 0, 1, InstantianObjList.ScrollDirection.Vertical);

		// Inputs and sliders are wired both ways, so editing either one updates the other.
		m_view_list["train_detail_cur_num"].inputCallBack = TrainInputOverCallBack;
		m_view_list["train_detail_dismiss_num"].inputCallBack = DismissInputOverCallBack;

		m_view_list["train_detail_num_slider"].sliderCallBack = OnTrainSliderChange;
		m_view_list["train_detail_dismiss_slider"].sliderCallBack = OnDismissSliderChange;
	}

	public override IEnumerator view_open(Hashtable param)
	{
		// Unchecked casts: param must hold an int status, an int building_level and a string
		// building_name.
		int status = (int)param["status"];
		int building_level = (int)param["building_level"];
		string building_name = (string)param["building_name"];
		Util.SetActive(m_trans, true);
		m_enter_play_tween.Play(true);

		m_button_group.ResetButton();
		
		m_view_list["items_back_button"].active = false;

		// A level above 0 passes "name&level" to label 0 for formatting; at level 0 the plain name
		// is shown.
		if (building_level > 0)
		{
			m_view_list["create_building_title"].text = DocmData.GetEscLabel(0, building_name +"&"+ building_level.ToString());
		}
		else
		{
			m_view_list["create_building_title"].text = building_name;
		}

		// Status 0 opens the detail tab, 1 opens the trainable list, 2 opens the queue, and any
		// other value broadcasts nothing. Case 1 also forwards re_position, so param then needs a
		// bool under that key.
		switch (status)
		{
		case 0:
			MsgManager.Broadcast(MsgHelper.Action("Train", "action_detail_button"), new Hashtable());
			break;
		case 1:
			Hashtable ht = new Hashtable();
			ht.Add("re_position", (bool)param["re_position"]);
			MsgManager.Broadcast(MsgHelper.Action("Train", "action_train_item_button"), ht);
			break;
		case 2:
			MsgManager.Broadcast(MsgHelper.Action("Train", "action_training_list_button"), new Hashtable());
			break;
		default:
			break;
		}

		yield break;
	}

	public override IEnumerator view_close(Hashtable ht)
	{
		m_enter_play_tween.Play(false);
		yield break;
	}

	void view_detail_button(Hashtable ht)
	{
		m_view_list["select_train_detail"].active = false;
		m_view_list["items_detail"].active = true;
		m_view_list["items_back_button"].active = false;

		// The tab group and the button group are moved together, so the highlighted button matches
		// the visible tab.
		m_tab_building_train_group.SetTab(m_view_list["building_detail_content"].transform);
		m_button_group.ClickOnObject(m_view_list["detail_button"].transform, false);

		SetBuildingDetail((BuildingDetail)ht["building_detail"], false);
	}
	
	void view_train_item_button(Hashtable param)
	{
		int create_troop_item_count = 0;

		// Defaults to re-positioning the list when the key is absent.
		bool re_position = true;
		if (param.ContainsKey("re_position"))
		{
			re_position = (bool)param["re_position"];
		}

		m_troop_brief_list = (List<TroopBrief>)param["troop_list"];
		if (m_troop_brief_list != null)
		{
			create_troop_item_count = m_troop_brief_list.Count;
		}

		m_view_list["items_detail"].active = true;
		m_view_list["select_train_detail"].active = false;
		m_view_list["items_back_button"].active = false;

		m_tab_building_train_group.SetTab(m_view_list["create_building_list"].transform);
		m_button_group.ClickOnObject(m_view_list["train_item_button"].transform, false);

		// Sets the row count; a null troop_list gives zero rows.
		m_train_troops_item_list.SetLayerMaxIdx(create_troop_item_count, re_position, false);
	}

	void view_training_list_button(Hashtable param)
	{
		int building_level = (int)param["building_level"];
		string building_name = (string)param["building_name"];

		if (building_level > 0)
		{
			m_view_list["create_building_title"].text = DocmData.GetEscLabel(0, building_name +"&"+ building_level.ToString());
		}
		else
		{
			m_view_list["create_building_title"].text = building_name;
		}

		m_view_list["items_detail"].active = true;
		m_view_list["select_train_detail"].active = false;
		m_view_list["items_back_button"].active = false;

		m_tab_building_train_group.SetTab(m_view_list["in_training_root"].transform);
		m_button_group.ClickOnObject(m_view_list["training_list_button"].transform, false);

		// Count is read without a null check, so param must carry a non-null training_list.
		m_training_list = (List<TroopTraining>)param["training_list"];
		int training_list_count = m_training_list.Count;

		// Stops any running countdown before the rows are rebuilt; filling row 0 starts it again.
		CancelInvoke("SetTrainingValue");

		m_in_train_troops_item_list.SetLayerMaxIdx(training_list_count, true, false);

		if (training_list_count == 0)
		{
			m_view_list["empty_training_list_desc"].active = true;
		}
		else
		{
			m_view_list["empty_training_list_desc"].active = false;
		}
	}

	void view__d_train_troops_item(Hashtable param)
	{
		// troop_id is parsed as an index into m_troop_brief_list.
		string str_troop_id = (string)param["troop_id"];

		m_view_list["items_detail"].active = false;
		m_view_list["items_back_button"].active = true;
		
		Hashtable troop_ht = new Hashtable();
		troop_ht.Add("troop", m_troop_brief_list[int.Parse(str_troop_id)]);

		InitTrainTroopDetail(m_troop_brief_list[int.Parse(str_troop_id)].troopId);
		
		// Broadcasts the train sub-tab action with the chosen brief.
		MsgManager.Broadcast(MsgHelper.Action("Train", "action_train_item_list_train"), troop_ht);
		m_view_list["create_building_list"].active = false;
	}

	void view_train_item_list_train(Hashtable param)
	{
		m_view_list["select_train_detail"].active = true;

		// An empty TroopDetail stands in when the key is missing.
		m_troop_detail = new TroopDetail();
		if (param.ContainsKey("troop_detail"))
		{
			m_troop_detail = (TroopDetail)param["troop_detail"];
		}

		ShowViewTrainItemListTrain();

		List<Transform> t_list = new List<Transform>();

		m_need_item_instantian_panel.GopInstantiate(m_troop_detail.requirement_list.Count, ref t_list, true);

		// The last argument is true only in MainScene.
		if (SceneManager.GetCurScene() != "MainScene")
		{
			DataUtil.SetRequireListValues(t_list, m_troop_detail.requirement_list, false);
		}
		else
		{
			DataUtil.SetRequireListValues(t_list, m_troop_detail.requirement_list, true);
		}

		// The thumb and fill stay hidden unless trainable with a nonzero start count.
		m_view_list["train_detail_num_slider"]["Thumb"].active = false;
		m_view_list["train_detail_num_slider"]["Foreground"].active = false;

		// State 0 enables the training controls; any other state shows the not-met notice with a
		// zero count.
		if (m_troop_detail.troopState == 0)
		{
			float slider_val = 1;

			int count = m_troop_detail.requirement_list.Count;
			// Stops at the first resource requirement that is met. If that requirement is food or
			// coin and its total upkeep exceeds its total production, the slider starts at 0.95
			// instead of 1. Any other met resource requirement ends the loop with the slider still
			// at 1.
			for (int i = 0; i < count; i++)
			{
				Requirement req = m_troop_detail.requirement_list[i];
				if (req.enough == false)
				{
					continue;
				}

				if (req.type != (int)ReqirementType.Resource)
				{
					continue;
				}
				
				if (req.id == (int)ResourceModel.TYPE.FOOD || req.id == (int)ResourceModel.TYPE.COIN)
				{
					if (ResourceModel.GetTotalUpkeep(req.id) > ResourceModel.GetTotalProduction(req.id))
					{
						slider_val = 0.95f;
					}
				}
				break;
			}

			m_view_list["train_detail_num_slider"]["Thumb"].active = true;
			m_view_list["train_detail_num_slider"]["Foreground"].active = true;
			m_view_list["train_detail_num_slider"].sliderValue = slider_val;

			m_view_list["train_detail_train_button"].active = true;
			m_view_list["train_detail_span_time"].active = true;
			m_view_list["train_detail_not_meet"].active = false;

			// The int cast truncates toward zero; at a slider value of 1 the start count equals
			// max_count.
			int init_num = (int)(m_troop_detail.max_count * slider_val);

			m_view_list["train_detail_cur_num"].input.value = init_num.ToString();
			m_view_list["train_detail_span_time"].text = Util.SecToString(TrainingModel.GetRealTrainTime(m_troop_detail.troopId, init_num));
			
			// With max_count 0 the slider is reset to 0, and the start count is 0, so the thumb is
			// hidden below as well.
			if (m_troop_detail.max_count == 0)
			{
				m_view_list["train_detail_num_slider"].sliderValue = 0;
			}

			if (init_num == 0)
			{
				m_view_list["train_detail_num_slider"]["Thumb"].active = false;
				m_view_list["train_detail_num_slider"]["Foreground"].active = false;
			}
		}
		else
		{
			m_view_list["train_detail_num_slider"].sliderValue = 0;
			m_view_list["train_detail_train_button"].active = false;
			m_view_list["train_detail_span_time"].active = false;
			m_view_list["train_detail_not_meet"].active = true;
			m_view_list["train_detail_cur_num_desc"].text = "0";
		}
	}

	void view_train_item_list_dismiss(Hashtable param)
	{
		ShowViewTrainItemListDismiss();

		m_view_list["train_detail_dismiss_num"].input.value = "0";
		m_view_list["train_detail_dismiss_slider"].sliderValue = 0;
		// With nothing to dismiss, the slider stays visible but its thumb and fill are hidden.
		if (m_troop_detail.dismiss_count == 0)
		{
			m_view_list["train_detail_dismiss_slider"].active = true;
			m_view_list["train_detail_dismiss_slider"]["Thumb"].active = false;
			m_view_list["train_detail_dismiss_slider"]["Foreground"].active = false;
		}
		else
		{
			m_view_list["train_detail_dismiss_slider"]["Thumb"].active = true;
			m_view_list["train_detail_dismiss_slider"]["Foreground"].active = true;
		}
	}

	//填充创建部队的界面
	void SetTabTrainItemValue(Transform obj, int idx)
	{
		TroopBrief troop_brief = m_troop_brief_list[idx];

		// Prepends the index, encoded by Util.AddParam, to the row's name.
		obj.name = Util.AddParam(idx) + obj.name;

		m_view_list[obj]["troops_item_img"].icon = troop_brief.icon;
		// Type icon names are built as "10-" followed by the troop type.
		m_view_list[obj]["troops_item_type"].icon = "10-" + troop_brief.troopType;
		m_view_list[obj]["item_name"].text = troop_brief.troopName;
		m_view_list[obj]["item_num"].text = DocmData.GetEscLabel(36006, troop_brief.num.ToString());//部队数
		m_view_list[obj]["item_desc"].text = troop_brief.troopDesc;
		
		// The mask is hidden only for state 0; otherwise it is left as it is.
		if (TrainingModel.GetTroopDetail(troop_brief.troopId).troopState == 0)
		{
			m_view_list[obj]["troops_item_img_mask"].active = false;
		}
	}

	void SetTabInTrainItemValue(Transform obj, int idx)
	{
		// Prepends both the index and the action id to the row name.
		obj.name = Util.AddParam(idx) + Util.AddParam(m_training_list[idx].actionId) + obj.name;
		
		m_view_list[obj]["item_name"].text = m_training_list[idx].troopName;
		m_view_list[obj]["item_num"].text = DocmData.GetEscLabel(36005, m_training_list[idx].trainNum.ToString());
		m_view_list[obj]["item_img"].icon = m_training_list[idx].icon;
		m_view_list[obj]["item_type_img"].icon = "10-" + m_training_list[idx].troopType;
		
		// Row 0 is the training in progress and gets the live progress bar; later rows show only
		// their total time.
		if (idx == 0)
		{
			m_in_training_item = obj;
			
			//本次训练
			m_view_list[obj]["training_progress_bar"].active = true;
			m_view_list[obj]["total_training_time_obj"].active = false;
			m_view_list[obj]["item_warning"].active = false;
			
			// Cancelling first stops timers from stacking when row 0 is filled again.
			CancelInvoke("SetTrainingValue");
			InvokeRepeating("SetTrainingValue", 0.01f, 1);

		}
		else
		{
			//队列训练
			m_view_list[obj]["training_progress_bar"].active = false;
			m_view_list[obj]["total_training_time_obj"].active = true;
			m_view_list[obj]["item_warning"].active = false;
			m_view_list[obj]["Instant_button"].active = false;
			m_view_list[obj]["total_training_time"].text = Util.SecToString(m_training_list[idx].total);
		}
	}
	
	void SetTrainingValue()
	{
		// The countdown stops itself when the queue is empty or the view is inactive.
		if (m_training_list.Count == 0 || !Util.GetActive(m_trans.gameObject))
		{
			CancelInvoke("SetTrainingValue");
			return;
		}
		
		TroopTraining troop_training_value = m_training_list[0];
		
		// When time runs out or the queue tab is hidden, the countdown stops. If the tab is still
		// showing, the queue action is broadcast again to refresh it.
		if (troop_training_value.end_time - TimerManager.GameTime() <= 0 || !m_view_list["in_training_root"].active)
		{
			CancelInvoke("SetTrainingValue");
			
			if (m_view_list["in_training_root"].active)
			{
				MsgManager.Broadcast(MsgHelper.Action("Train", "action_training_list_button"), new Hashtable());
			}
			
			return;
		}
		
		m_view_list[m_in_training_item]["training_progress_bar"].text = Util.SecToString(troop_training_value.end_time - TimerManager.GameTime());
		// Progress is (total - remaining) / total. For example, total 600 with 150 seconds left
		// gives 450 / 600 = 0.75.
		m_view_list[m_in_training_item]["training_progress_bar"].sliderValue = (float)((long)troop_training_value.total - (troop_training_value.end_time - TimerManager.GameTime())) / (float)troop_training_value.total;
	}

	void ShowViewTrainItemListTrain()
	{
		m_view_list["train_detail_need_list"].active = true;
		m_view_list["create_detail_building_bg2"].active = true;
		m_view_list["create_detail_building_line1"].active = true;
		m_view_list["create_detail_building_line2"].active = true;
		m_view_list["train_detail_dismiss_list"].active = false;
		
		m_group_train_kind_item_list.ClickOnObject(m_view_list["train_item_list_train"].transform, false);
	}

	void ShowViewTrainItemListDismiss()
	{
		m_view_list["train_detail_need_list"].active = false;
		m_view_list["create_detail_building_bg2"].active = false;
		m_view_list["create_detail_building_line1"].active = false;
		m_view_list["create_detail_building_line2"].active = false;
		m_view_list["train_detail_dismiss_list"].active = true;
		
		m_group_train_kind_item_list.ClickOnObject(m_view_list["train_item_list_dismiss"].transform, false);
	}

	public void OnTrainSliderChange()
	{
		// Rounds up: max_count 10 at a slider value of 0.31 gives 3.1, which becomes 4.
		int count = Mathf.CeilToInt(m_troop_detail.max_count * m_view_list["train_detail_num_slider"].sliderValue);
		m_view_list["train_detail_cur_num"].input.value = count.ToString();
		m_view_list["train_detail_span_time"].text = Util.SecToString(TrainingModel.GetRealTrainTime(m_troop_detail.troopId, count));
	}

	public void OnDismissSliderChange()
	{
		// Also rounds up, so any slider value above 0 yields at least 1 when dismiss_count is
		// positive.
		int count = Mathf.CeilToInt(m_troop_detail.dismiss_count * m_view_list["train_detail_dismiss_slider"].sliderValue);
		m_view_list["train_detail_dismiss_num"].input.value = count.ToString();
	}

	public void TrainInputOverCallBack()
	{
		// Empty text counts as 0, unparsable text counts as max_count, and the result is then
		// clamped to 0..max_count. For example, with max_count 50 an entry of 80 becomes 50 and
		// the slider goes to 1.
		string number_str = m_view_list["train_detail_cur_num_desc"].text;
		int number = 0;

		if (string.IsNullOrEmpty(number_str))
		{
			number_str = "0";
		}

		if (!int.TryParse(number_str, out number))
		{
			number = m_troop_detail.max_count;
		}

		if (number < 0)
		{
			number = 0;
		}
		else if (number > m_troop_detail.max_count)
		{
			number = m_troop_detail.max_count;
		}

		float val = 0;
		// Guards the division; a max_count of 0 leaves the slider at 0.
		if (m_troop_detail.max_count > 0)
		{
			val = (float)number / m_troop_detail.max_count;
		}

		m_view_list["train_detail_num_slider"].sliderValue = val;
		// Writes the clamped number back into the input that fired this callback.
		UIInput.current.value = number.ToString();

		m_view_list["train_detail_span_time"].text = Util.SecToString(TrainingModel.GetRealTrainTime(m_troop_detail.troopId, number));
	}

	public void DismissInputOverCallBack()
	{
		// Same rules as the train input, with dismiss_count as the limit.
		string number_str = m_view_list["train_detail_dismiss_num_desc"].text;
		int number = 0;
		
		if (string.IsNullOrEmpty(number_str))
		{
			number_str = "0";
		}
		
		if (!int.TryParse(number_str, out number))
		{
			number = m_troop_detail.dismiss_count;
		}
		
		if (number < 0)
		{
			number = 0;
		}
		else if (number > m_troop_detail.dismiss_count)
		{
			number = m_troop_detail.dismiss_count;
		}
		
		float val = 0;
		if (m_troop_detail.dismiss_count > 0)
		{
			val = (float)number / m_troop_detail.dismiss_count;
		}
		
		m_view_list["train_detail_dismiss_slider"].sliderValue = val;
		UIInput.current.value = number.ToString();
	}

	/// <summary>
	/// Fills the detail panel for the troop id given by the caller; each stat is formatted through
	/// DocmData.GetEscLabel with its own label id.
	/// </summary>
	void InitTrainTroopDetail(int chief_id)
	{
		TroopDetail troop_detail = TrainingModel.GetTroopDetail(chief_id);

		m_view_list["create_building_title"].text = troop_detail.troopName;

		m_view_list["train_troop_building_img"].icon = troop_detail.troopIcon;
		m_view_list["train_detail_kind"].icon = "10-" + troop_detail.attribute.excIron;

		m_view_list["train_troop_building_desc"].text = troop_detail.troopDesc;
		m_view_list["train_troop_own_desc"].text = DocmData.GetEscLabel(36007, troop_detail.dismiss_count.ToString());

		m_view_list["train_detail_force"].text = DocmData.GetEscLabel(36008, troop_detail.attribute.force.ToString());
		m_view_list["train_detail_attack"].text = DocmData.GetEscLabel(36010, troop_detail.attribute.attack.ToString());
		m_view_list["train_detail_upkeep"].text = DocmData.GetEscLabel(36009, troop_detail.attribute.food.ToString());
		m_view_list["train_detail_life"].text = DocmData.GetEscLabel(36011, troop_detail.attribute.speed.ToString());
		m_view_list["train_detail_load"].text = DocmData.GetEscLabel(36013, troop_detail.attribute.soldier.ToString());
		m_view_list["train_detail_speed"].text = DocmData.GetEscLabel(36012, troop_detail.attribute.unitSpeed.ToString());
		m_view_list["train_detail_range"].text = DocmData.GetEscLabel(36014, troop_detail.attribute.defend.ToString());
		m_view_list["train_detail_boosted_range"].text = DocmData.GetEscLabel(36015, troop_detail.attribute.load.ToString());
	}
}
