/// <summary>
/// 建造行为的参数
/// </summary>
public class ActionParamBuild
{
	public int baseId;			//车位
	public int buildingType;
	public int level;
	public int building_type { get { return buildingType; } }
}
