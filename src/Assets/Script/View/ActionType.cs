/// <summary>
/// 主界面进度条上的行为类型，前几个与行为类别（ACTION_MAIN、ActionAction.ACT_TYPE_*）同值
/// </summary>
public enum ActionType
{
	BUILD = 0,			//建造
	RESEARCH = 1,		//研究
	TRAIN = 2,			//训练
	MARCH = 3,			//行军
	INCIDENT = 4,		//道具
	HERO_REVIVE = 5,	//英雄复活
	CURE = 6,			//治疗
	ATTACK,
	GATHER,
	SCOUT,
	REINFORCE,
	TRADE,
	RALLY,
	DRAGON_ATTACK,
}
