/// <summary>
/// 要求条件
/// index = 0 typeName = types , index = 1 typeName = maxLevel 
/// </summary>
public struct Requirement {
	public int progressOffset;			// 0
	public string typeName;				// 1
	public int type;
	public int value;
	public long maxLevel;
	public string content;
	public string name;
	public bool IsImportant;
	//同时达时上一个值是否和该值相等
	public bool IsSameOpen;
	public int id;
	public int num;
	public long current;
	public bool enough;
	public bool waiting;
	public string icon;
	public bool isLacked;
	public Requirement(bool important = false){
		// Zeroing the whole struct first gives the fields not set below (id, num, current, enough,
		// waiting, icon, isLacked) 0, false or null, and satisfies the rule that a struct
		// constructor assigns every field.
		this = default(Requirement);
		progressOffset = -1;
		// typeName, name and content start as empty strings rather than null, while icon stays
		// null.
		typeName = string.Empty;
		type = -1;
		value = -1;
		maxLevel = -1;
		name = string.Empty;
		IsImportant = false;
		IsSameOpen = important;
		content = string.Empty;
	}
}
