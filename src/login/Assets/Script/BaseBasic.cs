/// <summary>
/// 通过基础城分类的对应属性
/// </summary>
public struct BaseBasic {
	public int UserId;
	public int BaseId;
	public Coord Pos;
	public string Name;
	public long SumProduction;
	public int BaseType;
	public int AtlasLevel;
	public int Happy;
	public int CenterCoord;
	public int MapStatus;
	public int Shield;
	public int CityStatus;
	public int CurrentState;
	
	public static bool operator != (BaseBasic left, BaseBasic right) {
		if(left.UserId != right.UserId || left.BaseId != right.BaseId || left.Name != right.Name) {
			return true;}
		return false;
	}
	/// <summary>
	/// Equality compares only UserId, BaseId and Name. Pos, SumProduction and every state field are
	/// ignored, so two copies of one base that differ only in Shield or CityStatus compare equal.
	/// The != operator is its exact opposite.
	/// </summary>
	public static bool operator == (BaseBasic left, BaseBasic right) {
		if(left.UserId == right.UserId && left.BaseId == right.BaseId && left.Name == right.Name) {
			return true;}
		return false;
	}
}
