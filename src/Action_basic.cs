/// <summary>
/// 行为列表中每个行为的"basic"数组的下标
/// </summary>
public enum Action_basic
{
	Action_id = 0,
	User_id = 1,
	Base_id = 2,
	/// <summary>
	/// Index 3 has no name here; ActionModel.ParseActionDetail reads basic[3] directly as a
	/// server-given status.
	/// </summary>
	Source_coord = 4,
	Target_id = 5,
	Forlog_action_coord = 6,
	Create_time = 7,
	Interval_time = 8,
	Finish_time = 9,
	Category = 10,
	Type = 11,
	Is_pause = 12,
	Per = 13,
	Fb_task_id = 14,
	Accelerating_end_time = 15,
	Tech_lv_up = 16,
}
