/// <summary>
/// 资源建筑的类型，与资源类型一致（0至5）
/// </summary>
public enum BUILDING_TYPE
{
	FARMLAND = 5,	//最后一种资源建筑
}
