/// <summary>
/// 界面标题的文字（op_doc_data label的ID）
/// </summary>
public static class LabelEnum
{
	public const int Label_Condition = 46000;	//排行榜
}
