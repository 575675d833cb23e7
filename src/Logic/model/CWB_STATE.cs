/// <summary>
/// 地块的状态 (WildBase.bstate): 无, 资源, 迷雾
/// </summary>
public enum CWB_STATE
{
    CWS_NONE = 0,
    CWS_RESOURCE = 1,
    CWS_MIST = 2,
}
