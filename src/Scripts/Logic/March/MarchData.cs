using UnityEngine;
using Debuger;

public enum MARCH_AVAILABLE {
    OK,
    PEACE_TIME_LIMIT,
    MARCH_SIZE_LIMIT,
    BASE_NUM_LIMET,
    MAP_TILE_REQUIRE,
    BUILD_BASE_REQUIRE,
    NEW_PROTECTED_LIMIT
}

public enum MARCH_TYPE {
    BUILD,
    SCOUT,
    ROB,
    KICK,
    TRANSPORT,
    REINFORCE,
    REASSIGN,
    SLAUGHTER,
    NONE
}
