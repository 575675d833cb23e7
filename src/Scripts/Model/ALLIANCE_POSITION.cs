/// <summary>
/// A member's position in the alliance (alpos); a larger number is a higher position (the member list sorts it
/// downwards, a demotion is one less, the leader's post is 6)
/// </summary>
public enum ALLIANCE_POSITION
{
    PRESIDENT = 6,
    CHANCELLOR = 5,
}
