/// <summary>
/// 道具行为（道具带来的buff）的参数
/// </summary>
public class ActionParamItem
{
	public int ItemId;
	public int BuffId;
	public int num;			//buff的数值
	public long LeftTime;
}
