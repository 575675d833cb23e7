/// <summary>
/// Which alliances the alliance search lists (key0 of al_list_get)
/// </summary>
public enum Enum_Alliance_Filter_Statue
{
    E_ALLIANCE_SEARCH_ALL = 0,
    E_ALLIANCE_SEARCH_VERIFY = 1,
    E_ALLIANCE_SEARCH_NOT_VERIFY = 2,
}
