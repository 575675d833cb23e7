
/// <summary>
/// Assigns fixed numbers 0 through 17 to tracked events, each number used once; the first nine are
/// guide stages and the rest game opens and gem purchases.
/// </summary>
public enum MATEvent{
    /// <summary>
    /// 新手引导第一步
    /// </summary>
    FINISH_FIRST_GUIDE_STAGE = 0,
    /// <summary>
    /// 新手引导第二步
    /// </summary>
    FINISH_ACADEMY_GUIDE_STAGE = 1,
    FINISH_MILITARY_GUIDE_STAGE = 2,
    FINISH_HERO_HALL_GUIDE_STAGE = 3,
    FINISH_LEVEL_UP_KING_SKILL_GUIDE_STAGE = 4,
    FINISH_CONSTRUCT_FORGE_STAGE = 5,
    FINISH_OPEN_DRAGON_CITY = 6,
    FINISH_CONSTRUCT_DRAGON_FORGE = 7,
    FINISH_ALL_GUIDE_STAGE = 8,
    OPEN_GAME = 9,
    DAILY_FIRST_OPEN = 10,
    BUY_100_GEMS = 12,
    BUY_240_GEMS = 13,
    BUY_375_GEMS = 14,
    BUY_665_GEMS = 15,
    BUY_1600_GEMS = 16,
    BUY_10_GEMS = 17,
    /// <summary>
    /// BUY_50_GEMS is declared last but is valued 11, between DAILY_FIRST_OPEN (10) and
    /// BUY_100_GEMS (12); every value is explicit, so declaration order does not matter.
    /// </summary>
    BUY_50_GEMS = 11,
}
