/// <summary>
/// 进度条上行军行为的状态
/// </summary>
public enum MARCH_ACTION_STATUS
{
	GOING,					//前往目标
	RETURN,					//返回
	RESET_REQUEST_SENT,		//已请求召回
	INVALID,				//已结束
}
