using UnityEngine;

// Constants and settings. The request hosts are set by GameStart.SetHost.
public class Const
{
    public static bool ANDROID = Application.platform == RuntimePlatform.Android;
    public static bool IsIOS = Application.platform == RuntimePlatform.IPhonePlayer;
    public static bool REGION = false;
    public static bool IS_ENCRYPT = false;
    public static bool USE_ASSET_BUNDLE = false;
    public static bool s_debug_close = false;
    public static bool div_gamecenter = false;

    // game logic, ranks, config and maintenance (php), purchase check, chat.
    public static string s_x_request_url = string.Empty;
    public static string s_rank_request_url = string.Empty;
    public static string s_common_request_url = string.Empty;
    public static string s_purchase_url = string.Empty;
    public static string s_chat_x_request_url = string.Empty;

    public static float version = 1.0f;
    public static int PAY_CHANNEL_ID = 0;
    public static string promoter_code = string.Empty;
    public const int ERROR_LENGTH = 1024;
    // room for an encrypted request or answer.
    public const int MAX_URL_LEN = 4 * ERROR_LENGTH;
    // seconds in the background after which the game logs in again.
    public const float INS_BACK_TIME = 600f;

    // flags of the developer builds: GM items, debug requests, research ids in names.
    public static bool GM = false;
    public static bool DebugSocket = false;
    public static bool isRelease = true;

    // list positions of JSON arrays.
    public const int IndexZero = 0;
    public const int IndexOne = 1;

    // base indexes: the main (online) base is the first; -1 asks for the current base.
    public const int ONLINE_BASE_INDEX = 0;
    public const int CURRENT_BASE = -1;
    public const int ALL_BASE = -2;
    public const int MAX_BASE_NUM = 9;
    public const int BASE_DAMAGED = 0;
    public const int BASE_CAMP = 0;
    public const int ARMY_FOR_KING = 0;

    // resource ids (RESOURCE_ID); population is the main one of the resource list.
    public const int WOOD = 0;
    public const int SILVER = 1;
    public const int IRON = 2;
    public const int STONE = 3;
    public const int POPULATION = 4;
    public const int FOOD = 5;
    public const int ShowResourceListPopularityTotal = POPULATION;

    // warnings of a resource house.
    public const int NORMAL = 0;
    public const int WARN_FULL = 1;
    public const int WARN_BURST = 2;
    public const int WARN_FINE = 3;
    public const int WARN_HUNGRY = 4;
    public const int WARN_NOT_WORKING = 5;
    public const float FULL_CARBIN = 1f;

    // research_upgrade key0: 0 researches in time, 1 at once for gems.
    public const int INSTANT_TYPE_TIME = 0;

    // list pages and caches.
    public const int LIST_MAX_COUNT = 10;
    public const int etK = 10;
    public const int MAIL_LIST_NUMBER_PER_PAGE = 10;
    public const int MAILMAXCOUNT = 200;
    public const int CachedChatMax = 100;
    public const int ChatIntervalTime = 10;
    public const int ChatPushIntervalTime = 3;
    public const int MAP_LIVE_TIME = 300;
    public const int MAX_MAP_CASH = 50;
    public const int DOBACK_URL = 1;

    // op_basic_factor ids.
    public const int BASIC_FACOTR_ID_31 = 31;
    public const int BASIC_FACOTR_ID_32 = 32;
    public enum eBasicFactor { SHOP_TEMPLE_MCX_LVL = 33 }

    // the temple and its levels that open the shop's temple items.
    public enum buildingId { tmsj = 20 }
    public enum eTempleLevel { TMSJ_LVL_1 = 1, TMSJ_LVL_2 = 2, TMSJ_LVL_4 = 4 }

    // action icons of a base in the base list.
    public enum LOCATION_ACTION { LOCATION_ACTION_MAX = 3 }

    // seconds between the regular base (login_get) and promotion refreshes, and between maintenance checks (update).
    public const int MIN_INTERVAL = 60;
    public const int MENTAIN_INTERVAL = 300;
    // server list status (gsc) of a server that can't be entered; such servers are left out of the list.
    public const int SERVER_UNAVAILABLE = 0;
    // the main window shows the player's name without the server id before it.
    public static bool HIDE_SERVER_ID = false;
    // a battle report's rows: troop types, and the defender with the reinforcements that helped it.
    public const int MAX_TROOPS_TYPE_NUM = 14;
    public const int MAX_REINFORCE_NUM = 6;
    // the chat window keeps this many lines of a channel on the screen.
    public const int CHAT_VIEW_SHOW_MESSAGE_MAX = 50;
    // the event detail shows the event's id.
    public static bool isHideEventId = false;
    // the main city's base, where the quest guide leads the inner (city) steps.
    public const int AREA_BUILDINGS_INNER_MAIN = ONLINE_BASE_INDEX;
    public const int g_wizard_guide_wall_id = ONLINE_BASE_INDEX;
    // the quest guide's kinds (QuestGuideModel's guide ids) and the steps it goes on with between the city and the world map.
    public enum QUEST_GUIDE_TYPE
    {
        BASE_UPGRADE = 100, BASE_BUILD = 101, BASE_TECH = 102, BASE_TECH_UPG = 111,
        BASE_WORLD_MAP_ATTACK_PVE_1 = 200, BASE_WORLD_MAP_ATTACK_PVE_2, BASE_CHAMGE_WORLD, BASE_CHAMGE_WORLD_AND_CHANGE_TO_SWITCH_BASE,
        BASE_CHAMGE_WORLD_AND_CHANGE_TO_SWITCH_BASE_AND_UPG, BASE_CHANGE_UPG, BASE_CLOSE_UPG_MAINBASE, BASE_CLOSE_UPG_SWITCH_BASE
    }
    // the error dialog's retry and mail buttons (ErrorView "status" 2), after a purchase the server did not confirm.
    public const int ERR_OP_TYPE_PURCHASE = 2;
    // the platform's gem packages in op_client_conf.
    public const string OS_NAME = "android";
}
