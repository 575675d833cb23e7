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

	public void NewList() {
		mainlineList = new List<Quest>();
		marchList = new List<Quest>();
		teachingMain = new List<Quest>();
		teachingOpen = new List<Quest>();
		teachingItem = new List<Quest>();
		teaching3 = new List<Quest>();
		teaching4 = new List<Quest>();
	}
}
