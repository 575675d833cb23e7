/// <summary>
/// 界面上截断显示的字符串长度
/// </summary>
public static class CONSTRAIN_STRING_SIZE
{
	/// <summary>
	/// Changing this changes where player names are cut on screen.
	/// </summary>
	public const int NAME_LENGTH_CHAR = 10;		//玩家名
}
