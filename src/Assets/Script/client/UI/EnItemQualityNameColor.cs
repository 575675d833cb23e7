/// <summary>
/// 条件是否满足时名字的颜色（UiUtil.GetEnumColor的值）
/// </summary>
public static class EnItemQualityNameColor
{
	public const int ITEM_COMPLETE = (int)EnumColor.TurkeyGreen;	//已满足
	public const int ITEM_UNCOMPLETE = (int)EnumColor.Red;			//未满足
}
