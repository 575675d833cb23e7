using System.Collections.Generic;

/// <summary>
/// A hero's state in the hero list (its second value) and the positions a hero is assigned to;
/// an assigned hero's state is the category of its position.
/// </summary>
public class HeroWay
{
    public const int STATE_UNASSIGN_NORMAL = 0;
    public const int STATE_REVIVING = 1;
    public const int STATE_FREE = 2;
    public const int STATE_ASSIGN_CITY = 3;
    public const int STATE_ASSIGN_CITY_BATTLE = 4;
    public const int STATE_ASSIGN_SIEGE = 5;
    public const int STATE_ASSIGN_SIEGE_BATTLE = 6;

    public const int CATEGORY_CITY_GUARD = 3;
    public const int CATEGORY_SUPPLY = 4;
    public const int CATEGORY_DISASTER_RELIEF = 5;
    public const int CATEGORY_LEGION_FRONT_BATTLE = 6;
}
