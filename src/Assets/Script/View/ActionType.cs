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
	DISCOVERY = 1,		//侦查（MarchModel的行军类型）
	ATTACK_PLAYER = 3,	//进攻
	TRANSLATION = 4,	//运输
	REDEPLOY = 6,		//调遣
	ATTACK_MONSTER = 7,	//进攻特殊地块
}
