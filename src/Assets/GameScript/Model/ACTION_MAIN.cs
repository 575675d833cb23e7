/// <summary>
/// 行为的类别（行为列表"basic"中的Category）
/// </summary>
public enum ACTION_MAIN
{
	BUILD = 0,		//建造
	SCIENCE = 1,	//研究
	TRAIN = 2,		//训练
	MARCH = 3,		//行军
	ITEM = 4,		//道具
}
