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
}
