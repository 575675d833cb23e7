/*
 * Container for categorised quest lists, the current chapter quest and an optional recommended
 * quest.
 */
using System.Collections.Generic;

// this is local categroy data
public struct QuestList {
	public bool isBeginner;
	public Quest chapterData;
	public List<Quest> mainlineList;
	public List<Quest> marchList;
	public List<Quest> teachingMain;
	public List<Quest> teachingOpen;
	public List<Quest> teachingItem;
	public List<Quest> teaching3;

	public List<Quest> teaching4;
	public List<Quest> economicList;
	public List<Quest> militaryList;
	public List<Quest> researchList;
	public List<Quest> allianceList;
	public List<Quest> buildingList;
	public List<Quest> finishedList;
	public List<Quest> claimableList;
	public Quest recommendedQuest;
	public bool hasRecommended;
	public List<Quest> war_list;
	public List<Quest> other_list;
	/// <summary>
	/// Alias for claimableList, not a separate list.
	/// </summary>
	public List<Quest> top_quest_list { get { return claimableList; } }

	/// <summary>
	/// Allocates every list field and leaves chapterData, recommendedQuest, hasRecommended and
	/// isBeginner as they are. Because this is a struct, call it on the stored variable; calling it
	/// on a copy leaves the original unchanged.
	/// </summary>
	public void NewList() {
		mainlineList = new List<Quest>();
		marchList = new List<Quest>();
		teachingMain = new List<Quest>();
		teachingOpen = new List<Quest>();
		teachingItem = new List<Quest>();
		teaching3 = new List<Quest>();
		teaching4 = new List<Quest>();
		economicList = new List<Quest>();
		militaryList = new List<Quest>();
		researchList = new List<Quest>();
		allianceList = new List<Quest>();
		buildingList = new List<Quest>();
		finishedList = new List<Quest>();
		claimableList = new List<Quest>();
		war_list = new List<Quest>();
		other_list = new List<Quest>();
	}
}
