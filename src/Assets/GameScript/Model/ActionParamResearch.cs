/// <summary>
/// 研究行为的参数
/// </summary>
public class ActionParamResearch
{
	public int researchId;
}
