/// <summary>
/// 主界面进度条列表打开时的状态
/// </summary>
public enum FIRST_ENTER_LIST
{
	FORCE_CLOSE,		//关闭列表
	OPEN_EMPTY,			//打开，没有行为
	PEEK,				//只列出当前城的行为
	SEE_ALL,			//列出所有城的行为
}
