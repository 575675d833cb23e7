/// <summary>
/// 进度条上建造、研究、训练行为的状态
/// </summary>
public enum BUILD_ACTION_STATUS
{
	WAITING,			//暂停等待中
	RUNNING,			//进行中
}
