/// <summary>
/// The protocol id a request is sent with when it needs no special handling (MdNetParam's cmd)
/// </summary>
public class RequestFlag
{
    public const int DEFAULT = 0;
}
