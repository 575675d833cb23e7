/// <summary>
/// The kind of a request to the common server: its protocol id (the update, as DataRefreshCtl sends it)
/// </summary>
public enum EnumServerType
{
    LOGIN_SERVER = 6
}
