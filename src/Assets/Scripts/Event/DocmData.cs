/*
 * Reads display text out of the single data table named op_doc_data that DataManager supplies.
 * Each public method fetches that table afresh, picks one top-level section such as label, item or
 * tile, and looks up an entry by key or by position. Sections stored either as arrays or as keyed
 * objects are handled by the shared GetJsonName and GetJsonDesc helpers. The class keeps no state,
 * so calls may come in any order. A missing table yields an empty string, null, or a fixed
 * fallback text, depending on the method, and several methods build on GetLabel.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

public class DocmData
{
    public DocmData()
    {
    }

    /// <summary>
    /// Converts the number to its decimal text, so 5 looks up key "5".
    /// </summary>
    public static string GetLabel(int labelKey)
    {
        return GetLabel(labelKey.ToString());
    }

    /// <summary>
    /// Returns the info text of the label section entry for the key, or the text label plus the key
    /// when no such entry exists (key 5 with no entry gives label5). Both results go through
    /// DataUtil.ReFormatString, but a missing table returns an empty string without it.
    /// </summary>
    public static string GetLabel(string labelKey)
    {
        string label = "label" + labelKey;
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt == null)
        {
            return string.Empty;
        }
        JSONObject json = dt.json;
        JSONObject lableJson = json["label"];
        if (JSONObject.IsValid(lableJson) && lableJson.HasField(labelKey))
        {
            label = lableJson[labelKey]["info"].str;
        }
        return DataUtil.ReFormatString(label);
    }

    /// <summary>
    /// Scans the notification array in order and returns the name of the first entry whose id
    /// string equals the decimal text of id. The match is textual, so an entry stored as 07 would
    /// not match 7. No match, no table or no section gives an empty string.
    /// </summary>
    public static string GetNotiLabel(int id)
    {

        string name = string.Empty;
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt == null) return string.Empty;

        // Checked before indexing, so an absent section returns early.
        if (!dt.json.HasField("notification")) {
            return string.Empty;
        }

        JSONObject json = dt.json;
        JSONObject notiJson = json["notification"];
        if (JSONObject.IsValid(notiJson))
        {
            // Array order decides which entry wins when two entries share an id.
            for (int i = 0; i < notiJson.list.Count; i++)
            {
                if (notiJson[i]["id"].str == id.ToString())
                {
                    return notiJson[i]["name"].str;
                }
            }
        }

        return name;
    }
    /// <summary>
    /// Same linear search as GetNotiLabel, but over the tips section.
    /// </summary>
    public static string GetTipsLabel(int id)
    {

        string name = string.Empty;
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt == null) return string.Empty;

        if (!dt.json.HasField("tips")) {
            return string.Empty;
        }

        JSONObject json = dt.json;
        JSONObject notiJson = json["tips"];
        if (JSONObject.IsValid(notiJson))
        {
            for (int i = 0; i < notiJson.list.Count; i++)
            {
                if (notiJson[i]["id"].str == id.ToString())
                {
                    return notiJson[i]["name"].str;
                }
            }
        }
        return name;
    }

    /// <summary>
    /// Fetches the label through GetLabel, then substitutes the &amp;-separated values of param
    /// exactly as the string overload does.
    /// </summary>
    public static string GetEscLabel(int labelKey, string param)
    {
        string label = GetLabel(labelKey);
        string[] pList = param.Split(new char[] { '&' });
        for (int i = 0, imax = pList.Length; i < imax; i++)
        {
            label = label.Replace("STRING" + i, pList[i]);
        }
        return label;
    }

    /// <summary>
    /// Replaces STRING0 with the first &amp;-separated part of param, STRING1 with the second, and
    /// so on; label STRING0 x STRING1 with param a&amp;5 gives a x 5. An empty param still splits
    /// into one empty part, so STRING0 is removed. Placeholders beyond the part count stay in the
    /// text.
    /// </summary>
    public static string GetEscLabel(string label, string param)
    {
        string[] pList = param.Split(new char[] { '&' });
        for (int i = 0, imax = pList.Length; i < imax; i++)
        {
            label = label.Replace("STRING" + i, pList[i]);
        }
        return label;
    }

    /// <summary>
    /// Guide entries are plain strings keyed by number rather than objects with an info field, and
    /// they are returned without ReFormatString. A missing table yields the literal text no docm
    /// table, and a missing key yields label plus the key.
    /// </summary>
    public static string GetGuideLabel(int labelKey)
    {
        string label = "label" + labelKey;

        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt == null) return "no docm table";

        JSONObject json = dt.json;
        JSONObject lableJson = json["guide"];
        if (JSONObject.IsValid(lableJson) && lableJson.HasField(labelKey.ToString()))
        {
            label = lableJson[labelKey.ToString()].str;
        }
        return label;
    }

    /// <summary>
    /// Reads the name field of one entry in a section that may be stored either way. An array is
    /// indexed by position and needs index below its count, while an object is looked up by the
    /// decimal text of index. Index 3 in a three-element array gives an empty string, whereas in an
    /// object it finds key "3" if present. Any other case gives an empty string.
    /// </summary>
    private static string GetJsonName(JSONObject json, int index)
    {
        string name = string.Empty;

        if (JSONObject.IsValid(json))
        {
            if (json.type == JSONObject.Type.ARRAY)
            {
                if (json.list.Count > index)
                {
                    name = json[index]["name"].str;
                }
            }
            else if (json.type == JSONObject.Type.OBJECT && json.HasField(index.ToString()))
            {
                name = json[index.ToString()]["name"].str;
            }
        }

        return name;
    }

    /// <summary>
    /// Same array-or-object lookup as GetJsonName, but returns the desc field.
    /// </summary>
    private static string GetJsonDesc(JSONObject json, int index)
    {
        string name = string.Empty;
        if (JSONObject.IsValid(json))
        {
            if (json.type == JSONObject.Type.ARRAY)
            {
                if (json.list.Count > index)
                {
                    name = json[index]["desc"].str;
                }
            }
            else if (json.type == JSONObject.Type.OBJECT && json.HasField(index.ToString()))
            {
                name = json[index.ToString()]["desc"].str;
            }
        }

        return name;
    }

    /// <summary>
    /// Returns the raw item section, or null when the table is not loaded.
    /// </summary>
    public static JSONObject GetItemDescList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        return dt == null ? null : dt.json["item"];
    }

    public static string GetItemName(int index)
    {
        return GetJsonName(GetItemDescList(), index);
    }

    /// <summary>
    /// Position names come from the alliance_position section, which is checked for presence first
    /// so that an absent section returns an empty string.
    /// </summary>
    public static string GetAlliancePostDesc(int index)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("alliance_position"))
        {
            return GetJsonName(dt.json["alliance_position"], index);
        }
        return string.Empty;
    }

    /// <summary>
    /// The research, building, hero and troop list getters return raw sections for callers that
    /// walk them; the paired name methods resolve a single entry through GetJsonName.
    /// </summary>
    public static JSONObject GetResearchList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt == null) return null;
        return dt.json["research"];
    }

    public static string GetResearchName(int index)
    {
        return GetJsonName(GetResearchList(), index);
    }

    public static JSONObject GetBuildingList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt == null) return null;
        return dt.json["building"];
    }

    public static string GetBuildingName(int index)
    {
        return GetJsonName(GetBuildingList(), index);
    }

    public static JSONObject GetHeroList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt == null) return null;
        return dt.json["knight"];
    }

    /// <summary>
    /// Hero indices are one-based here: index 1 reads position 0 of an array section or key "0" of
    /// an object section.
    /// </summary>
    public static string GetHeroName(int index)
    {
        return GetJsonName(GetHeroList(), index - 1);
    }

    public static JSONObject GetHeroPosList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt == null) return null;
        return dt.json["knight_position"];
    }

    /// <summary>
    /// Unlike most section getters, this logs an error before returning null when the table is
    /// missing.
    /// </summary>
    public static JSONObject GetTroopDescList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            return dt.json["troop"];
        }
        Debug.LogError("no troop desc data");
        return null;
    }

    /// <summary>
    /// Looks up by position only. The entry is returned when the section is valid and longer than
    /// index; otherwise an error is logged and null is returned.
    /// </summary>
    public static JSONObject GetTroopDesc(int index)
    {
        JSONObject json = GetTroopDescList();
        if (JSONObject.IsValid(json) && json.list.Count > index)
        {
            return json[index];
        }
        Debug.LogError("no document of troop");
        return null;
    }

    public static string GetTroopName(int index)
    {
        return GetJsonName(GetTroopDescList(), index);
    }

    public static JSONObject GetResourceDescList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            return dt.json["resource"];
        }
        Debug.LogError("no resource desc data");
        return null;
    }

    public static JSONObject GetMailDescJson()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            return dt.json["mail"];
        }
        Debug.LogError("no mail desc data");
        return null;
    }

    public static string GetResourceName(int index)
    {
        return GetJsonName(GetResourceDescList(), index);
    }

    /// <summary>
    /// Returns the info text for the error code, falling back to the entry keyed 1000 when the code
    /// has no entry of its own. An error is logged only when the table is missing or its err_info
    /// section is invalid.
    /// </summary>
    public static string GetErrorDesc(int index)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            JSONObject json = dt.json["err_info"];
            if (JSONObject.IsValid(json))
            {
                if (json.HasField(index.ToString()))
                {
                    return json[index.ToString()]["info"].str;
                }

                return json["1000"]["info"].str;
            }
        }
        Debug.LogError("no err_info desc data");
        return string.Empty;
    }

    /// <summary>
    /// The alliance_language section supplies both texts: desc for this short form and name for
    /// GetLanguageDesc.
    /// </summary>
    public static string GetLanguageShortDesc(int index)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("alliance_language"))
        {
            return GetJsonDesc(dt.json["alliance_language"], index);
        }
        return string.Empty;
    }

    public static string GetLanguageDesc(int index)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("alliance_language"))
        {
            return GetJsonName(dt.json["alliance_language"], index);
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps type codes 0 to 7 to fixed label keys, each fetched through GetLabel. Any other value,
    /// including a negative one, uses label 42012.
    /// </summary>
    public static string GetTroopDiedTypeDesc(int type)
    {
        string desc = string.Empty;
        switch (type)
        {
            case 0:
                desc = DocmData.GetLabel(42014);
                break;
            case 1:
                desc = DocmData.GetLabel(42013);
                break;
            case 2:
                desc = DocmData.GetLabel(42015);
                break;
            case 3:
                desc = DocmData.GetLabel(42016);
                break;
            case 4:
                desc = DocmData.GetLabel(42019);
                break;
            case 7:
                desc = DocmData.GetLabel(42018);
                break;
            case 6:
                desc = DocmData.GetLabel(42020);
                break;
            case 5:
                desc = DocmData.GetLabel(42017);
                break;
            default:
                desc = DocmData.GetLabel(42012);
                break;
        }
        return desc;
    }

    /// <summary>
    /// Province entries are read by position. A missing table, or an index at or past the count,
    /// returns the placeholder fake_province.
    /// </summary>
    public static string Province(int index)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json["province"].list.Count > index)
        {
            return dt.json["province"][index]["name"].str;
        }

        return "fake_province";
    }

    /// <summary>
    /// Goes through Tile, so an unknown tile type shows the name of the fallback entry; the
    /// placeholder appears only when the table is missing.
    /// </summary>
    public static string TileName(int tileType)
    {
        JSONObject json = Tile(tileType);

        return json == null ? "fake_tile_name" :
            json["name"].str;
    }

    /// <summary>
    /// Level descriptions form an array indexed by tileLv, so tileLv 2 needs at least three
    /// elements. Anything shorter, an invalid array, or no table gives fake_tile_desc.
    /// </summary>
    public static string TileDesc(int tileType, int tileLv)
    {
        JSONObject json = Tile(tileType);

        if (json == null)
        {
            return "fake_tile_desc";
        }
        JSONObject descJson = json["level_desc"];

        if (JSONObject.IsValid(descJson))
        {
            return tileLv < descJson.list.Count ?
            descJson[tileLv].str : "fake_tile_desc";
        }
        return "fake_tile_desc";
    }

    /// <summary>
    /// Picks the tile entry keyed by the tile type's decimal text, falling back to the entry keyed
    /// 0 when that key is absent. Returns null only when the table is missing.
    /// </summary>
    private static JSONObject Tile(int tileType)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            return dt.json["tile"].HasField(tileType.ToString()) == false
                ? dt.json["tile"]["0"] : dt.json["tile"][tileType.ToString()];
        }
        return null;
    }

    /// <summary>
    /// Returns null both when the table is missing and when it has no quest section; the buff and
    /// rank getters below behave the same way.
    /// </summary>
    public static JSONObject GetQuestDescList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            if (dt.json.HasField("quest"))
            {
                return dt.json["quest"];
            }
        }
        return null;
    }

    public static string GetQuestName(int type)
    {
        return GetJsonName(GetQuestDescList(), type);
    }

    public static JSONObject GetBuffDescList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            if (dt.json.HasField("buff_info"))
            {
                return dt.json["buff_info"];
            }
        }
        return null;
    }

    public static JSONObject GetRankDescList()
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            if (dt.json.HasField("rank"))
            {
                return dt.json["rank"];
            }
        }
        return null;
    }

    /// <summary>
    /// March type and status labels use the shared name lookup, so each section may be an array or
    /// a keyed object.
    /// </summary>
    public static string GetMarchTypeLabel(int type)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            if (dt.json.HasField("march_type"))
            {
                return GetJsonName(dt.json["march_type"], type);
            }
        }
        return string.Empty;
    }

    public static string GetMarchStatusLabel(int state)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            if (dt.json.HasField("march_status"))
            {
                return GetJsonName(dt.json["march_status"], state);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the entry for type inside the object keyed 0 of the help section. Only the help
    /// section's presence is checked.
    /// </summary>
    public static JSONObject GetHelpInfoJson(int type)
    {
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null)
        {
            if (dt.json.HasField("help"))
            {
                return dt.json["help"]["0"][type.ToString()];
            }
        }
        return null;
    }

    /// <summary>
    /// Reads field a0 from the support_mail entry at index, resetting an out-of-range or negative
    /// index to 0. When the table, section or field is missing, the built-in default address is
    /// returned.
    /// </summary>
    public static string GetSupportMailAddress(int index)
    {
        string address = "support@game.example";
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("support_mail"))
        {
            JSONObject json = dt.json["support_mail"];
            if (json != null && json.type != JSONObject.Type.NULL)
            {
                if (index >= json.list.Count || index < 0)
                {
                    // Resetting to 0 keeps json[index] inside the array whenever the section has
                    // at least one entry.
                    index = 0;
                }
                if (json[index].HasField("a0"))
                {
                    address = json[index]["a0"].str;
                }
            }
        }
        return address;
    }

    /// <summary>
    /// Same lookup over the same support_mail entries as GetSupportMailAddress, but it reads field
    /// a1 and defaults to a different built-in address.
    /// </summary>
    public static string GetChargeMailAddress(int index)
    {
        string address = "charge@game.example";
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("support_mail"))
        {
            JSONObject json = dt.json["support_mail"];
            if (json != null && json.type != JSONObject.Type.NULL)
            {
                if (index >= json.list.Count || index < 0)
                {
                    index = 0;
                }
                if (json[index].HasField("a1"))
                {
                    address = json[index]["a1"].str;
                }
            }
        }
        return address;
    }

    /// <summary>
    /// Fills a HelpItem from entry 0 of support_mail_body; only the content goes through
    /// ReFormatString, not the title. When the section is absent, the HelpItem is returned as
    /// constructed.
    /// </summary>
    public static HelpItem GetSupportMailInfo()
    {
        HelpItem helpItem = new HelpItem();
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("support_mail_body"))
        {
            JSONObject json = dt.json["support_mail_body"]["0"];
            helpItem.question = json["title"].str;
            helpItem.answer = DataUtil.ReFormatString(json["content"].str);
        }
        return helpItem;
    }

    /// <summary>
    /// Same as GetSupportMailInfo, but reads entry 1.
    /// </summary>
    public static HelpItem GetChargeMailInfo()
    {
        HelpItem helpItem = new HelpItem();
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("support_mail_body"))
        {
            JSONObject json = dt.json["support_mail_body"]["1"];
            helpItem.question = json["title"].str;
            helpItem.answer = DataUtil.ReFormatString(json["content"].str);
        }
        return helpItem;
    }

    /// <summary>
    /// Daily quest entries are keyed by the decimal text of type. Only the section's presence is
    /// checked, not the entry's. The next two methods read short_desc and desc from the same entry.
    /// </summary>
    public static string GetDailyQuestName(int type)
    {
        string name = string.Empty;

        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("daily_quest"))
        {
            JSONObject json = dt.json["daily_quest"][type.ToString()];
            name = json["name"].str;
        }

        return name;
    }

    public static string GetDailyQuestShortDesc(int type)
    {
        string desc = string.Empty;

        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("daily_quest"))
        {
            JSONObject json = dt.json["daily_quest"][type.ToString()];
            desc = json["short_desc"].str;
        }


        return desc;
    }

    public static string GetDailyQuestDesc(int type)
    {
        string desc = string.Empty;

        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("daily_quest"))
        {
            JSONObject json = dt.json["daily_quest"][type.ToString()];
            desc = json["desc"].str;
        }

        return desc;
    }

    /// <summary>
    /// The alliance quest getters mirror the daily quest ones, over the alliance_quest section.
    /// </summary>
    public static string GetAllianceQuestName(int type)
    {
        string name = string.Empty;

        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("alliance_quest"))
        {
            JSONObject json = dt.json["alliance_quest"][type.ToString()];
            name = json["name"].str;
        }

        return name;
    }

    public static string GetAllianceQuestShortDesc(int type)
    {
        string desc = string.Empty;

        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("alliance_quest"))
        {
            JSONObject json = dt.json["alliance_quest"][type.ToString()];
            desc = json["short_desc"].str;
        }


        return desc;
    }

    public static string GetAllianceQuestDesc(int type)
    {
        string desc = string.Empty;

        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("alliance_quest"))
        {
            JSONObject json = dt.json["alliance_quest"][type.ToString()];
            desc = json["desc"].str;
        }

        return desc;
    }

    /// <summary>
    /// Gift desc and type name both come from the alliance_gift section through the shared
    /// array-or-object lookup.
    /// </summary>
    public static string GetAllianceGiftDesc(int type)
    {
        string desc = string.Empty;
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("alliance_gift"))
        {
            desc = GetJsonDesc(dt.json["alliance_gift"], type);
        }
        return desc;
    }

    public static string GetAllianceGiftType(int type)
    {
        string name = string.Empty;
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("alliance_gift"))
        {
            name = GetJsonName(dt.json["alliance_gift"], type);
        }
        return name;
    }

    /// <summary>
    /// World entries are plain strings keyed by the decimal text of index.
    /// </summary>
    public static string GetServerName(int index)
    {
        string str = string.Empty;
        DataTable dt = DataManager.GetTable("op_doc_data");
        if (dt != null && dt.json.HasField("world"))
        {
            str = dt.json["world"][index.ToString()].str;
        }
        return str;
    }

    /// <summary>
    /// Type 1 selects label 43001; every other type selects 43002.
    /// </summary>
    public static string GetEventTypeTitle(int type)
    {
        int eventType = 43002;
        switch (type)
        {
            case 1:
                eventType = 43001;
                break;
        }

        return DocmData.GetLabel(eventType);
    }
}
