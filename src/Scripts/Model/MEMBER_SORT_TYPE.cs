/// <summary>
/// How AllianceModel.GetAllianceMemberList sorts the members
/// </summary>
public enum MEMBER_SORT_TYPE
{
    POSITION = 0,
    CITY_NUMBER = 1,
    FORCE = 2,
    CONTRIBUTION = 3,
}
