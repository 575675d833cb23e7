/// <summary>
/// 客户端自己提示的错误（op_doc_data err_info的ID）
/// </summary>
public static class ErrorCode
{
	public const int Error_Alias_NotExist = 1901;	//搜索的名字不存在
}
