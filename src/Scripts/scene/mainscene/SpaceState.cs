/// <summary>
/// What stands on a place of the city (SpaceInfo.status, as CityModel sets it)
/// </summary>
public enum SpaceState
{
    SPACE_UNCLL_PART = 0,   //not open yet
    SPACE_UNCLL_FULL = 1,   //open and empty
    SPACE_BUILDING = 2,     //a building going up or coming down
    SPACE_BUILD_LEVEL = 3,  //a building
    SPACE_UNCALL = 4        //a building being taken down
}
