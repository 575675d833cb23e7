/// <summary>
/// How the AllianceMemberInfo window shows a player ("type" of AllianceMemberInfo:action_open): 0 a member of the player's alliance
/// </summary>
public enum Enum_Alliance_Personal_Info_Type
{
    E_MEMBER = 0,
}
