/*
 * Drives a hospital building panel that shows building details, a list of wounded troops, a list
 * of troops being healed, and a per-troop heal or abandon form. view_init builds the scrolling
 * lists, tab and button groups once and wires the slider and input callbacks. view_open sets the
 * title and broadcasts one of three hospital actions, and the view_* handlers that take a
 * Hashtable switch tabs and fill them. The wounded and healing brief lists and the selected
 * TroopDetail are stored in fields, so the item fillers, the one-second healing timer and the
 * count callbacks all read whatever the last handler loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HospitalView : BuildingDetailBaseView
{
	/// <summary>
	/// Shorthand for the base view's control container, indexed by control name or by item
	/// transform.
	/// </summary>
	TransContainer ctrls { get { return uit; } }
	private UIPlayTween m_tween;
    
	private InstantianObjList m_requireListPanel;
    
	/// <summary>
	/// Row transform whose progress bar SetHealingValue updates; set by SetTabHealingItemValue when
	/// a row is in progress.
	/// </summary>
	private Transform m_bindingTraningProgressBar;

	/// <summary>
	/// Row height passed to the wounded-troops list.
	/// </summary>
	private int m_batComDefaultWidgetHeight = 130;

	/// <summary>
	/// Row height passed to the healing list.
	/// </summary>
	private int m_btDefaultWidgetHeight = 130;

	private InstantianObjList m_isInjuredObjList = new InstantianObjList();

	private InstantianObjList m_isBeingTreatedObjList = new InstantianObjList();

	private ButtonGroup m_detailOpPart = new ButtonGroup();

	private TabGroup m_infoTabGroup = new TabGroup();

	private ButtonGroup m_infoButtonGroup = new ButtonGroup();

	private List<TroopWoundedBrief> m_troopWoundedBriefs = new List<TroopWoundedBrief>();

	private List<TroopHealingBrief> m_troopHealingBriefs = new List<TroopHealingBrief>();

	/// <summary>
	/// Troop shown in the heal and abandon forms; the slider and input callbacks clamp and scale
	/// against its m_leftAmount and m_woundedAmount.
	/// </summary>
	private TroopDetail m_troopDetail = default(TroopDetail);

	private static string[] m_prepareNames = new string[0];

	public override void view_init(Hashtable parameters)
	{
		base.view_init(parameters);
		ctrls.Prepare(m_prepareNames);
		this.m_tween = m_trans.GetComponent<UIPlayTween>();
		GameObject batComListItem = ResourceManager.Load(prefabPath + "wounded_troops_item") as GameObject;
		// Both troop lists are vertical, one column, and fill rows on demand through the callbacks
		// passed to SetDynamic.
		this.m_isInjuredObjList.Init(ctrls["create_building_list"].transform, ctrls["create_building_item_list"].transform, batComListItem, (float)this.m_batComDefaultWidgetHeight, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
		this.m_isInjuredObjList.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetTabWoundedItemValue));
		GameObject trainingItem = ResourceManager.Load(prefabPath + "in_train_list_item") as GameObject;
		this.m_isBeingTreatedObjList.Init(ctrls["in_training_list"].transform, ctrls["in_training_item_list"].transform, trainingItem, (float)this.m_btDefaultWidgetHeight, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
		this.m_isBeingTreatedObjList.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetTabHealingItemValue));
		// Tab order and button order match: details, wounded, healing.
		this.m_infoTabGroup.AddTab(ctrls["building_detail_content"].transform);
		this.m_infoTabGroup.AddTab(ctrls["wounded_content"].transform);
		this.m_infoTabGroup.AddTab(ctrls["healing_content"].transform);
		this.m_infoButtonGroup.InitGroup();
		this.m_infoButtonGroup.AddButtonInGroup(ctrls["detail_button"].transform);
		this.m_infoButtonGroup.AddButtonInGroup(ctrls["wounded_item_button"].transform);
		this.m_infoButtonGroup.AddButtonInGroup(ctrls["healing_list_button"].transform);
		this.m_detailOpPart.InitGroup();
		this.m_detailOpPart.AddButtonInGroup(ctrls["abandon_tap_btn"].transform);
		this.m_detailOpPart.AddButtonInGroup(ctrls["heal_tap_btn"].transform);
		this.m_requireListPanel = new InstantianObjList();
		// Requirement rows are 38 units high and use the same transform as scroll area and item
		// parent.
		this.m_requireListPanel.Init(ctrls["heal_troop_need_items"].transform, ctrls["heal_troop_need_items"].transform, ResourceManager.Load(prefabPath + "requirement_list_item") as GameObject, 38f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
		// The count inputs and sliders each report back to handlers that keep input and slider in
		// step.
		this.ctrls["heal_detail_cur_num"].inputCallBack = new EventDelegate.Callback(this.TrainInputOverCallBack);
		this.ctrls["abandon_detail_cur_num"].inputCallBack = new EventDelegate.Callback(this.AbandonInputOverCallBack);
		this.ctrls["heal_detail_num_slider"].sliderCallBack = new EventDelegate.Callback(this.OnHealSliderChange);
		this.ctrls["abandon_detail_num_slider"].sliderCallBack = new EventDelegate.Callback(this.OnAbandonSliderChange);
	}

	public override IEnumerator view_open(Hashtable parameters)
	{
		// status, building_level and building_name must be present; the casts throw if one is
		// missing or of another type.
		int status = (int)parameters["status"];
		int buildingLevel = (int)parameters["building_level"];
		string buildingName = (string)parameters["building_name"];
		Util.SetActive(m_trans, true);
		this.m_tween.Play(true);
		this.m_detailOpPart.ResetButton();
		this.m_infoButtonGroup.ResetButton();
		ctrls["items_back_button"].active = false;
		// A positive level is folded into label 0 as name and level joined by '&'; level 0 or
		// below shows the bare name.
		if (buildingLevel > 0)
		{
			ctrls["create_building_title"].text = DocmData.GetEscLabel(0, buildingName + "&" + buildingLevel.ToString());
		}
		else
		{
			ctrls["create_building_title"].text = buildingName;
		}
		// status picks the opening tab; a value other than 0, 1 or 2 opens the panel without
		// broadcasting any action.
		switch (status)
		{
		case 0:
			MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_detail_button"), new Hashtable());
			break;
		case 1:
			Hashtable hashtable = new Hashtable();
			// re_position must be present when status is 1, or unboxing the null value throws.
			hashtable.Add("re_position", (bool)parameters["re_position"]);
			MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_wounded_item_button"), hashtable);
			break;
		case 2:
			MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_healing_list_button"), new Hashtable());
			break;
		}
		yield break;
	}

	public override IEnumerator view_close(Hashtable parameters)
	{
		// Closing only plays the open tween in reverse.
		this.m_tween.Play(false);
		yield break;
	}

	private void view_detail_button(Hashtable parameters)
	{
		ctrls["select_train_detail"].active = false;
		ctrls["items_detail"].active = true;
		this.m_infoTabGroup.SetTab(ctrls["building_detail_content"].transform);
		// Marks the details button as selected so the button group matches the shown tab.
		this.m_infoButtonGroup.ClickOnObject(ctrls["detail_button"].transform, false);
		base.SetBuildingDetail((BuildingDetail)parameters["building_detail"], false);
	}

	private void view_wounded_item_button(Hashtable parameters)
	{
		// If the building's highest level for this base is below 1, the handler returns before
		// touching any control, leaving the panel as it was.
		int maxLevel = BuildingModel.GetMaxLevel(7, CityModel.CurrentBase());
		if (maxLevel < 1)
		{
			return;
		}
		int num = 0;
		bool flag = true;
		TroopWoundedPeek troopWoundedPeek = (TroopWoundedPeek)parameters["troop_wounded_peek"];
		ctrls["total_num_label"].text = DocmData.GetEscLabel(38007, troopWoundedPeek.injuryCountMax.ToString());
		ctrls["used_num_label"].text = DocmData.GetEscLabel(38008, troopWoundedPeek.injuryCount.ToString());
		ctrls["left_num_label"].text = DocmData.GetEscLabel(38009, troopWoundedPeek.nTrueSpare.ToString());
		// Only the presence of re_position counts, not its value; any call that carries it leaves
		// the flag false and passes that to SetLayerMaxIdx.
		if (parameters.ContainsKey("re_position"))
		{
			flag = false;
		}
		// Replaces the stored wounded list; SetTabWoundedItemValue and the item handler below
		// index into this list.
		this.m_troopWoundedBriefs = (List<TroopWoundedBrief>)parameters["wounded_list"];
		num = this.m_troopWoundedBriefs.Count;
		ctrls["items_detail"].active = true;
		ctrls["select_train_detail"].active = false;
		this.m_infoTabGroup.SetTab(ctrls["wounded_content"].transform);
		this.m_infoButtonGroup.ClickOnObject(ctrls["wounded_item_button"].transform, false);
		// An empty list shows the empty-state text instead of the scroll list.
		if (num == 0)
		{
			ctrls["empty_wounded_list_desc"].active = true;
			ctrls["create_building_list"].active = false;
		}
		else
		{
			ctrls["empty_wounded_list_desc"].active = false;
			ctrls["create_building_list"].active = true;
			this.m_isInjuredObjList.SetLayerMaxIdx(num, flag, false);
		}
	}

	private void view_healing_list_button(Hashtable parameters)
	{
		int num = 0;
		this.m_troopHealingBriefs = (List<TroopHealingBrief>)parameters["healing_list"];
		num = this.m_troopHealingBriefs.Count;
		ctrls["items_detail"].active = true;
		ctrls["select_train_detail"].active = false;
		ctrls["items_back_button"].active = false;
		this.m_infoTabGroup.SetTab(ctrls["healing_content"].transform);
		this.m_infoButtonGroup.ClickOnObject(ctrls["healing_list_button"].transform, false);
		if (num == 0)
		{
			ctrls["empty_training_list_desc"].active = true;
			ctrls["in_training_list"].active = false;
		}
		else
		{
			ctrls["empty_training_list_desc"].active = false;
			ctrls["in_training_list"].active = true;
			// Unlike the wounded tab, the healing list always passes true here.
			this.m_isBeingTreatedObjList.SetLayerMaxIdx(num, true, false);
		}
	}

	private void view__d__d_wounded_troops_item(Hashtable parameters)
	{
		TroopDetail troopDetail = default(TroopDetail);
		troopDetail = new TroopDetail();
		// The two earlier assignments are overwritten; only the troop_detail value from the
		// parameters is used.
		troopDetail = (TroopDetail)parameters["troop_detail"];
		this.ctrls["create_building_title"].text = troopDetail.troopName;
		// index must be a valid position in the wounded list loaded by the last
		// view_wounded_item_button call.
		int num = (int)parameters["index"];
		ctrls["items_detail"].active = false;
		ctrls["wounded_content"].active = false;
		ctrls["items_back_button"].active = true;
		this.InitTrainTroopDetail(troopDetail);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("troop", this.m_troopWoundedBriefs[num]);
		// Opens the heal form for the chosen troop, passing its brief under the key troop.
		MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_heal_tap_btn"), hashtable);
	}

	private void view_heal_tap_btn(Hashtable parameters)
	{
		ctrls["select_train_detail"].active = true;
		// Without troop_detail, the form reuses the TroopDetail already held in m_troopDetail.
		if (parameters.ContainsKey("troop_detail"))
		{
			this.m_troopDetail = (TroopDetail)parameters["troop_detail"];
		}
		this.ShowViewTrainItemListHeal();
		List<Transform> objs = new List<Transform>();
		// Creates one requirement row per requirement and fills them from the same list.
		this.m_requireListPanel.GopInstantiate(this.m_troopDetail.m_requires.Count, ref objs, true);
		DataUtil.SetRequireListValues(objs, this.m_troopDetail.m_requires, true);
		// The slider thumb and fill start hidden and are shown again only in the troopState 0
		// branch.
		ctrls["heal_detail_num_slider"]["Thumb"].active = false;
		ctrls["heal_detail_num_slider"]["Foreground"].active = false;
		// troopState 0 enables healing; any other value shows the not-met state with a zero slider
		// and no heal button or time.
		if (this.m_troopDetail.troopState == 0)
		{
			// The slider starts full, at 1.
			float num = 1f;
			// Only the first requirement that is enough and of type 3 is checked, and the loop
			// breaks there; if its id is 0 or 3 and that id's total upkeep exceeds total
			// production, the start value drops to 0.95.
			for (int i = 0; i < this.m_troopDetail.m_requires.Count; i++)
			{
				Requirement requirement = this.m_troopDetail.m_requires[i];
				if (requirement.enough && requirement.type == 3)
				{
					if (requirement.id == 0 || requirement.id == 3)
					{
						if (ResourceModel.GetTotalUpkeep(requirement.id) > ResourceModel.GetTotalProduction(requirement.id))
						{
							num = 0.95f;
						}
					}
					break;
				}
			}
			ctrls["heal_detail_num_slider"]["Thumb"].active = true;
			ctrls["heal_detail_num_slider"]["Foreground"].active = true;
			ctrls["heal_detail_num_slider"].sliderValue = num;
			ctrls["heal_detail_heal_button"].active = true;
			ctrls["heal_detail_span_time"].active = true;
			ctrls["heal_detail_not_meet"].active = false;
			// The start count truncates: with m_leftAmount 7 and factor 0.95, 6.65 gives 6, while
			// OnHealSliderChange rounds the same product up to 7.
			int num2 = (int)((float)this.m_troopDetail.m_leftAmount * num);
			ctrls["heal_detail_cur_num"].input.value = num2.ToString();
			ctrls["heal_detail_span_time"].text = Util.SecToString((long)HospitalModel.GetRealTrainTime(this.m_troopDetail.troopId, num2));
			if (this.m_troopDetail.m_leftAmount == 0)
			{
				ctrls["heal_detail_num_slider"].sliderValue = 0f;
			}
			// A count of zero hides the thumb and fill again, for example when m_leftAmount is 0.
			if (num2 == 0)
			{
				ctrls["heal_detail_num_slider"]["Thumb"].active = false;
				ctrls["heal_detail_num_slider"]["Foreground"].active = false;
			}
		}
		else
		{
			ctrls["heal_detail_num_slider"].sliderValue = 0f;
			ctrls["heal_detail_heal_button"].active = false;
			ctrls["heal_detail_span_time"].active = false;
			ctrls["heal_detail_not_meet"].active = true;
			ctrls["heal_detail_cur_num_desc"].text = "0";
		}
	}

	/// <summary>
	/// Opens the abandon form at a count of zero; the Hashtable is not read.
	/// </summary>
	private void view_abandon_tap_btn(Hashtable require_list)
	{
		this.ShowViewTrainItemListAbandon();
		ctrls["abandon_detail_cur_num"].text = "0";
		ctrls["abandon_detail_num_slider"].sliderValue = 0f;
		if (this.m_troopDetail.m_woundedAmount == 0)
		{
			ctrls["abandon_detail_num_slider"].active = true;
		}
	}

	private void SetTabWoundedItemValue(Transform item, int index)
	{
		TroopWoundedBrief troopWoundedBrief = this.m_troopWoundedBriefs[index];
		// Prefixes the row's name with its index and troop id through Util.AddParam.
		item.name = Util.AddParam(index) + Util.AddParam(troopWoundedBrief.nId) + item.name;
		ctrls[item]["troops_item_img"].icon = troopWoundedBrief.sIconName;
		ctrls[item]["item_name"].text = troopWoundedBrief.sName;
		ctrls[item]["item_num"].text = DocmData.GetEscLabel(38014, troopWoundedBrief.nInjury.ToString());
		ctrls[item]["item_desc"].text = troopWoundedBrief.sNote;
		// The mask image shows for a troop whose wounded detail has a troopState other than 0,
		// matching the not-met state in the heal form.
		if (HospitalModel.GetWoundedDetail(troopWoundedBrief.nId).troopState == 0)
		{
			ctrls[item]["troops_item_uimask_img"].active = false;
		}
		else
		{
			ctrls[item]["troops_item_uimask_img"].active = true;
		}
	}

	private void SetTabHealingItemValue(Transform item, int index)
	{
		// Prefixes the row's name with its index and action id.
		item.name = Util.AddParam(index) + Util.AddParam(this.m_troopHealingBriefs[index].actionId) + item.name;
		TroopHealingBrief troopHealingBrief = this.m_troopHealingBriefs[index];
		ctrls[item]["item_name"].text = troopHealingBrief.sTroopName;
		ctrls[item]["notifi_desc"].text = DocmData.GetLabel(38013);
		ctrls[item]["item_num"].text = DocmData.GetEscLabel(38005, troopHealingBrief.injuryCount.ToString());
		ctrls[item]["item_img"].icon = troopHealingBrief.sIconName;
		// A row in progress binds the progress bar and restarts the repeating timer; other rows
		// show the total time and no progress bar.
		if (troopHealingBrief.isUpping)
		{
			this.m_bindingTraningProgressBar = item;
			ctrls[item]["notifi_desc"].active = false;
			ctrls[item]["training_progress_bar"].active = true;
			ctrls[item]["total_training_time_obj"].active = false;
			ctrls[item]["item_warning"].active = false;
			// Cancelling first keeps a single schedule even when several rows are filled, and the
			// last in-progress row filled stays bound.
			base.CancelInvoke("SetHealingValue");
			// Runs SetHealingValue after 0.01 seconds and then once per second.
			base.InvokeRepeating("SetHealingValue", 0.01f, 1f);
		}
		else
		{
			ctrls[item]["notifi_desc"].active = true;
			ctrls[item]["training_progress_bar"].active = false;
			ctrls[item]["total_training_time_obj"].active = true;
			ctrls[item]["item_warning"].active = false;
			ctrls[item]["Instant_button"].active = false;
			ctrls[item]["total_training_time"].text = Util.SecToString(troopHealingBrief.total);
		}
	}

	/// <summary>
	/// Updates the bound progress bar from the first healing brief each second, and stops itself
	/// when the list is empty, the view is hidden, the time is up, or the healing tab is hidden.
	/// </summary>
	private void SetHealingValue()
	{
		if (this.m_troopHealingBriefs.Count == 0 || !Util.GetActive(m_trans.gameObject))
		{
			base.CancelInvoke("SetHealingValue");
			return;
		}
		TroopHealingBrief troopHealingBrief = this.m_troopHealingBriefs[0];
		// When the time runs out while the tab is still shown, the healing tab is reopened through
		// a broadcast; if the tab was hidden it just stops.
		if (troopHealingBrief.m_timeLeft - TimerManager.GameTime() <= 0L || !ctrls["healing_content"].active)
		{
			base.CancelInvoke("SetHealingValue");
			if (ctrls["healing_content"].active)
			{
				MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_healing_list_button"), new Hashtable());
			}
			return;
		}
		ctrls[this.m_bindingTraningProgressBar]["training_progress_bar"].text = Util.SecToString(troopHealingBrief.m_timeLeft - TimerManager.GameTime());
		// Progress is elapsed over total: with total 600 and 150 seconds left, (600 - 150) / 600
		// gives 0.75.
		ctrls[this.m_bindingTraningProgressBar]["training_progress_bar"].sliderValue = (float)(troopHealingBrief.total - (troopHealingBrief.m_timeLeft - TimerManager.GameTime())) / (float)troopHealingBrief.total;
	}

	/// <summary>
	/// Shows the heal section and its requirement list, hides the abandon section and selects the
	/// heal tab button.
	/// </summary>
	private void ShowViewTrainItemListHeal()
	{
		ctrls["heal_detail_need_list"].active = true;
		ctrls["create_detail_building_line1"].active = true;
		ctrls["create_detail_building_line2"].active = true;
		ctrls["create_detail_building_bg2"].active = true;
		ctrls["abandon_detail"].active = false;
		this.m_detailOpPart.ClickOnObject(ctrls["heal_tap_btn"].transform, false);
	}

	/// <summary>
	/// Mirror of ShowViewTrainItemListHeal for the abandon section.
	/// </summary>
	private void ShowViewTrainItemListAbandon()
	{
		ctrls["heal_detail_need_list"].active = false;
		ctrls["create_detail_building_line1"].active = false;
		ctrls["create_detail_building_line2"].active = false;
		ctrls["create_detail_building_bg2"].active = false;
		ctrls["abandon_detail"].active = true;
		this.m_detailOpPart.ClickOnObject(ctrls["abandon_tap_btn"].transform, false);
	}

	private void InitTrainTroopDetail(TroopDetail troopDetail)
    {
		ctrls["train_troop_building_img"].icon = troopDetail.troopIcon;
		ctrls["train_troop_building_desc"].text = troopDetail.troopDesc;
		ctrls["train_troop_own_desc"].text = DocmData.GetEscLabel(38010, troopDetail.m_woundedAmount.ToString());
		ctrls["train_detail_force"].text = DocmData.GetEscLabel(38017, troopDetail.attribute.defense.ToString());
		ctrls["train_detail_attack"].text = DocmData.GetEscLabel(38018, troopDetail.attribute.attack.ToString());
		ctrls["train_detail_life"].text = DocmData.GetEscLabel(38022, troopDetail.attribute.health.ToString());
		ctrls["train_detail_load"].text = DocmData.GetEscLabel(38023, troopDetail.attribute.loadWeight.ToString());
		ctrls["train_detail_speed"].text = DocmData.GetEscLabel(38019, troopDetail.attribute.speed.ToString());
		// The range field is filled from minAttack and the boosted range field from sight.
		ctrls["train_detail_range"].text = DocmData.GetEscLabel(38020, troopDetail.attribute.minAttack.ToString());
		ctrls["train_detail_boosted_range"].text = DocmData.GetEscLabel(38024, troopDetail.attribute.sight.ToString());
	}

	private void OnHealSliderChange()
	{
		// Rounds up: with m_leftAmount 7 at slider 0.95 the count is 7; the heal time is
		// recomputed for that count.
		int num = Mathf.CeilToInt((float)this.m_troopDetail.m_leftAmount * ctrls["heal_detail_num_slider"].sliderValue);
		ctrls["heal_detail_cur_num"].input.value = num.ToString();
		ctrls["heal_detail_span_time"].text = Util.SecToString((long)HospitalModel.GetRealTrainTime(this.m_troopDetail.troopId, num));
	}

	private void TrainInputOverCallBack()
	{
		string text = ctrls["heal_detail_cur_num"].text;
		
		// This start value is overwritten by TryParse, which sets 0 when it fails, so the maximum
		// is restored below.
		int num = this.m_troopDetail.m_leftAmount;
		
		// Empty text counts as 0, while text that does not parse counts as the full m_leftAmount.
		if (string.IsNullOrEmpty(text))
		{
			text = "0";
		}
		if (!int.TryParse(text, out num))
		{
			num = this.m_troopDetail.m_leftAmount;
		}
		// Clamps to the range 0 to m_leftAmount; with m_leftAmount 20, "-5" gives 0, "50" gives
		// 20, "abc" gives 20.
		if (num < 0)
		{
			num = 0;
		}
		else if (num > this.m_troopDetail.m_leftAmount)
		{
			num = this.m_troopDetail.m_leftAmount;
		}
		ctrls["heal_detail_num_slider"].sliderValue = (float)num / (float)this.m_troopDetail.m_leftAmount;
		// Writes the clamped value back to the input that raised the callback.
		UIInput.current.value = num.ToString();
		int realTrainTime = HospitalModel.GetRealTrainTime(this.m_troopDetail.troopId, num);
		ctrls["heal_detail_span_time"].text = Util.SecToString((long)realTrainTime);
	}

	private void OnAbandonSliderChange()
	{
		// Rounds up in the same way as the heal slider but against m_woundedAmount, and does not
		// compute a time.
		int num = Mathf.CeilToInt((float)this.m_troopDetail.m_woundedAmount * ctrls["abandon_detail_num_slider"].sliderValue);
		ctrls["abandon_detail_cur_num"].input.value = num.ToString();
	}

	private void AbandonInputOverCallBack()
	{
		string text = ctrls["abandon_detail_cur_num"].text;
		
		// As in TrainInputOverCallBack, empty text becomes 0, failed parsing becomes
		// m_woundedAmount, and the result is clamped to 0 through m_woundedAmount.
		int num = this.m_troopDetail.m_woundedAmount;
		
		if (string.IsNullOrEmpty(text))
		{
			text = "0";
		}
		if (!int.TryParse(text, out num))
		{
			num = this.m_troopDetail.m_woundedAmount;
		}
		if (num < 0)
		{
			num = 0;
		}
		else if (num > this.m_troopDetail.m_woundedAmount)
		{
			num = this.m_troopDetail.m_woundedAmount;
		}
		// Moves the slider to match the clamped count; with m_woundedAmount 40 and count 10 it is
		// set to 0.25.
		this.ctrls["abandon_detail_num_slider"].sliderValue = (float)num / (float)this.m_troopDetail.m_woundedAmount;
		UIInput.current.value = num.ToString();
	}

}
