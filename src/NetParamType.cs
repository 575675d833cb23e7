/// <summary>
/// 请求队列 (NetParam.protocol_id): 同一队列的请求依次发送
/// </summary>
public static class NetParamType
{
    public const int Cache = 0;
}
