/// <summary>
/// 主界面进度条的三个列表：建造（含研究）、训练（含治疗、英雄复活）、行军
/// </summary>
public enum ActionCategory
{
	BUILD = 1,
	TRAIN = 2,
	MARCH = 3,
}
