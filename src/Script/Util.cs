using System.Collections.Generic;
using UnityEngine;

// Helpers shared by the windows: widgets by type or name, activity and layers, the parameters carried in a
// button's name ("<value>_d_" before the name), and the device and paths sent with each request.
public class Util
{
    public const string PARAM_SIGN = "_d_";

    public static string AddParam(object value)
    {
        return value + PARAM_SIGN;
    }

    public static List<string> GetParamList(string name)
    {
        List<string> list = new List<string>(name.Split(new string[] { PARAM_SIGN }, System.StringSplitOptions.None));
        list.RemoveAt(list.Count - 1);
        return list;
    }

    // "3_d_place" is the button "_d_place" carrying 3.
    public static string RemoveParam(string name)
    {
        string[] parts = name.Split(new string[] { PARAM_SIGN }, System.StringSplitOptions.None);
        return string.Concat(System.Linq.Enumerable.Repeat(PARAM_SIGN, parts.Length - 1)) + parts[parts.Length - 1];
    }

    // The runs of digits in the text, in order ("frame_12" gives "12").
    public static void SkipAndGetNumStr(string text, ref List<string> list)
    {
        foreach (System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(text, "[0-9]+"))
        {
            list.Add(match.Value);
        }
    }

    public static void SetActive(Transform trans, bool active)
    {
        if (trans != null)
        {
            trans.gameObject.SetActive(active);
        }
    }

    public static bool GetActive(GameObject obj)
    {
        return obj != null && obj.activeInHierarchy;
    }

    public static void SetLayer(GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }

    public static Transform GetTrans(Transform trans, string name)
    {
        if (trans == null)
        {
            return null;
        }
        if (trans.name == name)
        {
            return trans;
        }
        foreach (Transform child in trans)
        {
            Transform found = GetTrans(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static T GetOneWidget<T>(Transform trans) where T : Component
    {
        return trans == null ? null : trans.gameObject.GetComponentInChildren<T>(true);
    }

    public static void GetAllWidget<T>(Transform trans, ref List<T> list) where T : Component
    {
        list.AddRange(trans.GetComponentsInChildren<T>(true));
    }

    // Whether CFileUtil may keep files in the data path.
    // A name a person typed: too short under min_len letters, or holding anything but letters, digits, spaces and '_'.
    public static EnumErrType CheckInputName(string name, int min_len)
    {
        if (string.IsNullOrEmpty(name) || name.Trim().Length < min_len)
        {
            return EnumErrType.name_short_err;
        }
        foreach (char c in name)
        {
            if (!char.IsLetterOrDigit(c) && c != ' ' && c != '_')
            {
                return EnumErrType.name_sp_char_err;
            }
        }
        return EnumErrType.none;
    }

    public static bool EnableSaveFile = true;

    public static string GetAssetPath()
    {
        return Application.streamingAssetsPath;
    }

    public static byte[] LoadAssetBundle(string path, string name)
    {
        string file = System.IO.Path.Combine(path, name);
        return System.IO.File.Exists(file) ? System.IO.File.ReadAllBytes(file) : null;
    }

    public static string GetPersistentDataPath()
    {
        return Application.persistentDataPath + "/";
    }

    // Where DebugJson's local answers (<protocol_id>.json) are kept.
    public static string GetProtocolPath()
    {
        return GetPersistentDataPath() + "protocol/";
    }

    public static string GetOS()
    {
        return SystemInfo.operatingSystem;
    }

    public static string GetDevice()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetAdvertiseId()
    {
        return string.Empty;
    }

    // The hour and minute ("21:05") of a server time in seconds, in the device's time zone.
    public static string GetHourTime(long time)
    {
        return System.DateTimeOffset.FromUnixTimeSeconds(time).ToLocalTime().ToString("HH:mm");
    }

    // A number of seconds as "hh:mm:ss" (hours may pass 24); below zero counts as zero.
    public static string SecToHMS(int sec)
    {
        if (sec < 0)
        {
            sec = 0;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", sec / 3600, sec % 3600 / 60, sec % 60);
    }

    // A span of seconds as "hh:mm:ss", with the days before it ("2d 03:04:05") when there are any.
    public static string SecToString(long sec)
    {
        if (sec < 0)
        {
            sec = 0;
        }
        long days = sec / 86400;
        string hms = string.Format("{0:D2}:{1:D2}:{2:D2}", sec % 86400 / 3600, sec % 3600 / 60, sec % 60);
        return days > 0 ? days + "d " + hms : hms;
    }

    // A large amount shortened with K, M or B and at most the given number of decimals, cut not rounded ("12.3K").
    public static string LongValueToString(long value, int decimals)
    {
        string[] units = { "", "K", "M", "B" };
        double num = value;
        int unit = 0;
        while (System.Math.Abs(num) >= 1000 && unit < units.Length - 1)
        {
            num /= 1000;
            unit++;
        }
        if (unit == 0)
        {
            return value.ToString();
        }
        double scale = System.Math.Pow(10, decimals);
        num = System.Math.Truncate(num * scale) / scale;
        return num.ToString("0." + new string('#', decimals), System.Globalization.CultureInfo.InvariantCulture) + units[unit];
    }

    // The date and time ("2024-03-05 21:05") of a server time in seconds, in the device's time zone.
    public static string GetTimeString(long time)
    {
        return System.DateTimeOffset.FromUnixTimeSeconds(time).ToLocalTime().ToString("yyyy-MM-dd HH:mm");
    }

    // The first two numbers in a coordinate text ("X:12 Y:34" gives 12, 34).
    public static void SkipAndGetCoord(string text, ref Vector2 coord)
    {
        List<string> nums = new List<string>();
        SkipAndGetNumStr(text, ref nums);
        if (nums.Count >= 2)
        {
            coord.x = int.Parse(nums[0]);
            coord.y = int.Parse(nums[1]);
        }
    }

    // An amount as a rough estimate, only its first two digits kept ("~12K").
    public static string NumberToEstimateDesc(long num)
    {
        long scale = 1;
        while (num / scale >= 100)
        {
            scale *= 10;
        }
        return "~" + LongValueToString(num / scale * scale, 1);
    }

    // An input's validator: the typed character, or none (0) for control characters and emoji halves.
    public static char OnValidate(string text, int charIndex, char addedChar)
    {
        return char.IsControl(addedChar) || char.IsSurrogate(addedChar) ? (char)0 : addedChar;
    }

    // The coordinate in a text, its first two numbers ("X:12 Y:34" gives 12, 34).
    public static Coord StringToCrood(string text)
    {
        Vector2 pos = Vector2.zero;
        SkipAndGetCoord(text, ref pos);
        return new Coord((int)pos.x, (int)pos.y);
    }
}
