/*
 * Turns one quest guide's step list from quest_guide_config into BaseGuideStep records, which a
 * caller walks with NextStep until IsFinish. The constructor builds the whole list at once and
 * resolves each step's click target from the current game state. A target can be a literal name, a
 * building's highest-level place, or a target chosen by guide id and button type. Any lookup that
 * returns -1 marks the guide invalid: the build stops after that step, and the next NextStep call
 * clears the list and returns a step with actionType -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// builds the steps of a quest guide from the guide config
internal class BaseGuideUtil {
	/// <summary>
	/// Index of the next step that NextStep hands out; IsFinish compares it with stepList.Count.
	/// </summary>
	private int stepIndex;
	private List<BaseGuideStep> stepList;
	/// <summary>
	/// When true, every step is built with baseId 2 instead of the config value.
	/// </summary>
	private bool useFixedBase;
	private bool isInvalid;
	/// <summary>
	/// 0 makes upgrade guides target the highest-level building; any other value targets the
	/// lowest-level one.
	/// </summary>
	private int levelMode;
	private int stepCount;
	/// <summary>
	/// Key into quest_guide_config and selector for the click-target switches. guideParam carries
	/// the building, research or troop id that those switches look up.
	/// </summary>
	private int guideId = -1;
	private int guideParam = -1;

	/// <summary>
	/// Uses guide id -1, so it reads config key "-1". If there is no such entry, the step list
	/// stays empty and IsFinish is true at once.
	/// </summary>
	public BaseGuideUtil() {
		guideId = -1;
		guideParam = -1;
		stepIndex = 0;
		GetQuestGuide();
	}

	public BaseGuideUtil(int guideId, int guideParam, bool useFixedBase = false, int levelMode = 0) {
		this.guideParam = guideParam;
		this.guideId = guideId;
		this.useFixedBase = useFixedBase;
		this.levelMode = levelMode;
		stepIndex = 0;
		GetQuestGuide();
	}

	/// <summary>
	/// Leaves useFixedBase false and levelMode 0.
	/// </summary>
	public BaseGuideUtil(int type, int guideId, int guideParam) {
		this.guideParam = guideParam;
		this.guideId = guideId;
		stepIndex = 0;
		GetQuestGuide();
	}

	public bool IsFinish() {
		return stepIndex >= stepList.Count;
	}

	public bool IsInvalidGuide() {
		return isInvalid;
	}

	/// <summary>
	/// Past the end it returns a new default step and does not move stepIndex.
	/// </summary>
	public BaseGuideStep NextStep() {
		var step = new BaseGuideStep();
		if (isInvalid) {
			stepIndex = 0;
			stepList.Clear();
			step.actionType = -1;
		} else if (stepIndex < stepList.Count) {
			step = stepList[stepIndex];
			stepIndex++;
		}

		return step;
	}

	private void GetQuestGuide() {
		stepList = new List<BaseGuideStep>();
		var config = OpData.GetQuestGuideConfig();
		var steps = config[guideId.ToString()];
		// A missing entry leaves stepList empty and isInvalid false.
		if (!JSONObject.IsValid(steps)) {
			Debug.Log("invalid jason");
			return;
		}

		var buildingId = -1;
		stepCount = 0;
		// isInvalid is tested before each step, so the step whose target failed is still added and
		// the loop stops after it.
		for (var i = 0; i < steps.list.Count && !isInvalid; i++) {
			var json = steps[i];
			var step = new BaseGuideStep();
			step.actionType = (int) json["actiontype"].number;
			step.sceneType = (int) json["scenetype"].number;
			step.baseId = useFixedBase ? 2 : (int) json["baseid"].number;
			step.clickButtonType = (int) json["click_button_type"].number;

			switch (step.actionType) {
				case 0:
				case 7:
					step.clickObj = json["clickobj"].str;
					break;
				case 1:
				case 3:
					// If clickobj is not a number, TryParse leaves buildingId at 0.
					int.TryParse(json["clickobj"].str, out buildingId);
					step.clickObj = "[" + BuildingModel.GetMaxLevelLocation(buildingId, -1) + "]place";
					break;
				case 2:
					GetClickObjByGuideType(ref step.clickObj, step.clickButtonType);
					break;
				case 4:
					GetTargetbjByGuideType(ref step.clickObj);
					break;
			}

			step.subClickObj = json["subclickobj"].str;
			step.forceCheck = json["forcecheck"].boolean;
			step.camera = json["camera"].str;
			step.scrollCamera = json["scrollcamera"].str;
			step.scrollCameraPos = (float) json["scrollcamerapos"].number;
			step.scrollCameraDirection = (int) json["scrollcameradirection"].number;
			step.blackLayer = json["blacklayer"].boolean;
			step.labelId = (int) json["labelid"].number;
			step.people = json["people"].str;
			step.captionStatus = (int) json["captionstatus"].number;
			step.param = json["param"].str;
			stepList.Add(step);
			stepCount++;
		}
	}

	// marks the guide invalid when the target was not found
	private void CheckTarget(int index) {
		// Every call overwrites isInvalid, so within one step the last check decides.
		isInvalid = index == -1;
		if (isInvalid) {
			Debug.Log("invalid guide here");
		}
	}

	private static string GetPlaceName(int location) {
		return "[" + location + "]place";
	}

	private static void ShowError(int errorId) {
		var table = new Hashtable();
		table.Add("content", DocmData.GetErrorDesc(errorId));
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), table);
	}

	// location of the building to upgrade, by max or min level
	private int GetUpgradeLocation() {
		if (levelMode == 0) {
			return BuildingModel.GetMaxLevelCommonStatusLocation(guideParam);
		}

		return BuildingModel.GetMinLevelLocation(guideParam, -1);
	}

	// building that trains troops in the current base
	private static int GetTrainBuildingId() {
		// Building id 2 in the online base and 117 in any other base.
		return CityModel.CurrentBase() == Const.ONLINE_BASE_INDEX ? 2 : 117;
	}

	private void SelectResearch(ref string clickObj, int buttonType) {
		// Button type 0 selects a research tab, but only for research types 0 to 3. Button type 1
		// points at the research list item named by id and checks that the id is in the list.
		if (buttonType == 0) {
			var researchType = ResearchModel.GetResearchType(guideParam);
			if (researchType >= 0 && researchType <= 3) {
				clickObj = "tab_" + researchType + "_btn";
			}
		} else if (buttonType == 1) {
			CheckTarget(ResearchModel.GetIndexInResearchBriefListByID(guideParam));
			clickObj = "[" + guideParam + "]research_list_item";
		}
	}

	/// <summary>
	/// Click targets for action type 2. Guide ids not listed here leave clickObj unchanged and do
	/// not touch isInvalid.
	/// </summary>
	private void GetClickObjByGuideType(ref string clickObj, int buttonType) {
		int location;
		switch (guideId) {
			case QuestGuideModel.GUIDE_BUILD_UPGRADE:
				location = GetUpgradeLocation();
				CheckTarget(location);
				clickObj = GetPlaceName(location);
				break;
			case QuestGuideModel.GUIDE_BUILD_CREATE:
				// Button 2 points at an empty building space and shows error 10075 if there is
				// none. Button 1 points at the building's entry in the create list.
				if (buttonType == 2) {
					location = CityModel.GetEmptySpaceForBuilding(guideParam);
					CheckTarget(location);
					if (isInvalid) {
						ShowError(10075);
					}

					clickObj = GetPlaceName(location);
				} else if (buttonType == 1) {
					CheckTarget(BuildingModel.GetIndexInBuildingBriefListByID(guideParam));
					clickObj = "[" + guideParam + "]create_building_item";
				}

				break;
			case QuestGuideModel.GUIDE_RESEARCH_UPGRADE:
				if (buttonType == 2) {
					location = BuildingModel.GetMaxLevelLocation(4, -1);
					CheckTarget(location);
					clickObj = GetPlaceName(location);
				} else {
					SelectResearch(ref clickObj, buttonType);
				}

				break;
			case QuestGuideModel.GUIDE_TROOP_TRAIN:
				if (buttonType == 2) {
					location = BuildingModel.GetMaxLevelCommonStatusLocation(GetTrainBuildingId());
					CheckTarget(location);
					clickObj = GetPlaceName(location);
				} else if (buttonType == 1) {
					// Troop items are named by their list index, not by troop id, unlike the
					// building and research items.
					var index = TrainingModel.GetIndexInTroopBriefListByID(guideParam);
					CheckTarget(index);
					clickObj = "[" + index + "]train_troops_item";
				}

				break;
			case QuestGuideModel.GUIDE_RESEARCH_MAIN_BASE:
				// The research building check runs first, but SelectResearch with button type 1
				// checks again and overwrites its result.
				CheckTarget(BuildingModel.GetMaxLevelLocation(4, Const.ONLINE_BASE_INDEX));
				SelectResearch(ref clickObj, buttonType);
				break;
		}
	}

	/// <summary>
	/// Targets for action type 4. Unlike the click targets, research upgrade uses the common-status
	/// lookup for building 4, and troop training shows error 10018 when no training building
	/// exists.
	/// </summary>
	private void GetTargetbjByGuideType(ref string targetObj) {
		int location;
		switch (guideId) {
			case QuestGuideModel.GUIDE_BUILD_CREATE:
				location = CityModel.GetEmptySpaceForBuilding(guideParam);
				CheckTarget(location);
				if (isInvalid) {
					ShowError(10075);
				}

				targetObj = GetPlaceName(location);
				break;
			case QuestGuideModel.GUIDE_BUILD_UPGRADE:
				location = GetUpgradeLocation();
				CheckTarget(location);
				targetObj = GetPlaceName(location);
				break;
			case QuestGuideModel.GUIDE_RESEARCH_UPGRADE:
				location = BuildingModel.GetMaxLevelCommonStatusLocation(4);
				CheckTarget(location);
				targetObj = GetPlaceName(location);
				break;
			case QuestGuideModel.GUIDE_TROOP_TRAIN:
				location = BuildingModel.GetMaxLevelCommonStatusLocation(GetTrainBuildingId());
				CheckTarget(location);
				if (isInvalid) {
					ShowError(10018);
				}

				targetObj = GetPlaceName(location);
				break;
		}
	}
}
