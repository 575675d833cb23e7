/// <summary>
/// 行军行为的参数
/// </summary>
public class ActionParamMarch
{
	public int m_RefreshTime;
}
