/// <summary>
/// Player settings; ConfigUtil stores each one under its enum name.
/// </summary>
public enum ConfigType : int
{
    REMOTE_NOTIFICATION,
    SOUND,
    MUSIC,
    CITY_PUSH,
    MARCH_PUSH,
    BASE_PUSH,
    GIFT_PUSH,
    SELF_WAR_PUSH,
    ALLIANCE_WAR_PUSH
};
