/// <summary>
/// How the alliance list is searched (al_list_get key0)
/// </summary>
public enum ALLIANCE_SEARCH_TYPE
{
    FORCE = 0,
}
