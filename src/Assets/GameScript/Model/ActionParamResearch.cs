/// <summary>
/// 研究行为的参数
/// </summary>
public class ActionParamResearch
{
	public int researchId;
	public int m_ToLevel { get { return UserData.GetResearchLevel (researchId) + 1; } }		//研究完成后的等级
}
