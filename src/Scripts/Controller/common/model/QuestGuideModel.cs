/*
 * Maps quest targets to quest guides. HasQuestGuide says whether a target type gets a guide, and
 * GetBaseQuestGuide picks the guide id and its parameter, which BaseGuideUtil takes as guideId and
 * guideParam. FakeLoad reads op_quest_guide.json from the protocol path.
 */
using UnityEngine;
// quest gudie , task guide

public class QuestGuideModel : MonoBehaviour {
	// quest target types
	private const int TARGET_BUILD_UPGRADE = 0;
	private const int TARGET_BUILD_CREATE = 1;
	private const int TARGET_RESEARCH_UPGRADE = 2;
	private const int TARGET_GATHER = 3;
	private const int TARGET_TROOP_TRAIN = 5;
	private const int TARGET_NEW_BASE = 8;
	private const int TARGET_PASS = 9;

	// guide ids
	internal const int GUIDE_BUILD_UPGRADE = 100;
	internal const int GUIDE_BUILD_CREATE = 101;
	internal const int GUIDE_RESEARCH_UPGRADE = 102;
	internal const int GUIDE_TROOP_TRAIN = 103;
	internal const int GUIDE_GATHER = 104;
	internal const int GUIDE_PASS_233 = 105;
	internal const int GUIDE_PASS_237 = 107;
	internal const int GUIDE_NEW_BASE = 110;
	internal const int GUIDE_RESEARCH_MAIN_BASE = 111;

	//get data
	public static JSONObject FakeLoad(int id) {
		// Loads and parses the whole file on every call and returns the entry keyed by the id as a
		// string.
		var url = Util.GetProtocolPath() + "op_quest_guide.json";
		var str = CFileUtil.LoadFile(url);
		var resJson = new JSONObject(str);
		return resJson[id.ToString()];
	}


	// find  if has the quest guide
	public static bool HasQuestGuide(int targetType, int targetId) {
		// Pass targets have a guide only for ids 233 and 237; new-base and unknown target types
		// have none.
		var hasGuide = false;
		switch (targetType) {
			case TARGET_BUILD_UPGRADE:
			case TARGET_BUILD_CREATE:
			case TARGET_RESEARCH_UPGRADE:
			case TARGET_GATHER:
			case TARGET_TROOP_TRAIN:
				hasGuide = true;
				break;
			case TARGET_PASS:
				if (targetId == 233 || targetId == 237) {
					hasGuide = true;
				} else {
					hasGuide = false;
				}

				break;
			default:
				hasGuide = false;
				break;
		}

		return hasGuide;
	}

	/// <summary>
	/// Chooses by quest.rewardType. guide.step receives the guide id and guide.quest_id the
	/// parameter, and both stay -1 when nothing matches.
	/// </summary>
	public static BaseQuestGuide GetBaseQuestGuide(QuestDetail quest) {
		var guide = new BaseQuestGuide();
		var guidID = -1;
		var guidParam = -1;
		switch (quest.rewardType) {
			case TARGET_BUILD_UPGRADE:
				guidParam = quest.targetId;
				// An upgrade target with no such building in the online base (-1) becomes a create
				// guide for that building instead.
				var loactiom = BuildingModel.GetMinLevelLocation(guidParam, Const.ONLINE_BASE_INDEX);
				if (loactiom == -1) {
					guidID = GUIDE_BUILD_CREATE;
				} else {
					guidID = GUIDE_BUILD_UPGRADE;
				}

				break;
			case TARGET_BUILD_CREATE:
				guidID = GUIDE_BUILD_CREATE;
				guidParam = quest.targetId;
				break;
			case TARGET_RESEARCH_UPGRADE:
				guidID = GUIDE_RESEARCH_UPGRADE;
				guidParam = quest.targetId;
				break;
			case TARGET_GATHER:
				guidID = GUIDE_GATHER;
				guidParam = quest.targetId;
				break;
			case TARGET_TROOP_TRAIN:
				guidID = GUIDE_TROOP_TRAIN;
				guidParam = quest.targetId;
				break;
			// New-base and pass guides carry no parameter, so quest_id stays -1. Pass quests other
			// than 233 and 237 also leave the guide id at -1.
			case TARGET_NEW_BASE:
				guidID = GUIDE_NEW_BASE;
				break;
			case TARGET_PASS:
				switch (quest.id) {
					case 233:
						guidID = GUIDE_PASS_233;
						break;
					case 237:
						guidID = GUIDE_PASS_237;
						break;
				}

				break;
		}

		guide.step = guidID;
		guide.quest_id = guidParam;
		return guide;
	}
}
