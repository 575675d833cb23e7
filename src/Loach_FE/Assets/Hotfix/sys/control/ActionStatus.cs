/// <summary>
/// 地图上画箭头的行军状态（ActionDetail.status）
/// </summary>
public static class ActionStatus
{
	/// <summary>
	/// Each equals a raw ActionDetail.status value: 1 running, 2 ended, 3 returning.
	/// </summary>
	public const int ACTION_STATUS_START = ActionDetail.STATUS_RUNNING;		//出发
	public const int ACTION_STATUS_CHANGED = ActionDetail.ACTION_STATE_END;	//到达后驻扎（服务器在basic[3]给的状态）
	public const int ACTION_STATUS_RETURN = ActionDetail.STATUS_RETURN;	//返回
}
