/// <summary>
/// Timed quest state: the remaining time plus its quest list, with Init resetting both.
/// </summary>
public struct TimeQuest {
	public long remainTime;
	public TimeQuestList timeQuestData;
	public TimeQuestList list { get { return timeQuestData; } }

	public void Init() {
		remainTime = 0;
		timeQuestData = default(TimeQuestList);
		timeQuestData.Init();
	}
}
