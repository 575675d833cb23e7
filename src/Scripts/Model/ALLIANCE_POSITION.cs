/// <summary>
/// A member's position in the alliance (alpos); a smaller number is a higher position
/// </summary>
public enum ALLIANCE_POSITION
{
    PRESIDENT = 1,
    CHANCELLOR = 2,
}
