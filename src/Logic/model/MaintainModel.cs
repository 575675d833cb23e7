/*
 * Builds the maintenance and update notice from the "op_maintain" table and keeps it in a static
 * MaintainInfo, re-parsing only when the table's updateTime is newer than the last one read.
 * UpdateStatus compares the client version with the table's version bounds, and GetMaintain ranks
 * a forced update (3) above active (2) and upcoming (1) maintenance, then an optional update (4),
 * else 0.
 */
using System;
using UnityEngine;

public class MaintainModel
{
    static MaintainInfo maintain = new MaintainInfo();
    static long current_version = 0;

    public static MaintainInfo GetMaintain()
    {
        DataTable table = DataManager.GetTable("op_maintain");
        if (table == null) 
        {
            return default(MaintainInfo);
        }
        // An unchanged table returns the cached value without reading the JSON again.
        if(current_version >= table.updateTime)
        {
            return maintain;
        }
        current_version = table.updateTime;
        JSONObject data = table.json;
        int update_status = UpdateStatus();
        int maintain_status = (int)data["global"]["status"].number;
        maintain.startTime = (long)data["global"]["begin"].longNumber;
        maintain.endTime = (long)data["global"]["end"].longNumber;
        if(update_status == 3)
        {
            maintain.type = 3;
            maintain.desc = data["base"]["update_info"].str;
        }
        else if(maintain_status == 2)
        {
            maintain.type = 2;
            maintain.desc = data["base"]["maintain_info"].str;
            // STRING0 in the text becomes the formatted end time; the upcoming case below uses the
            // start time instead.
            maintain.desc = maintain.desc.Replace("STRING0",Util.GetHourTime(maintain.endTime));
        }
        else if(maintain_status == 1)
        {
            maintain.type = 1;
            maintain.desc = data["base"]["to_maintain"].str;
            maintain.desc = maintain.desc.Replace("STRING0",Util.GetHourTime(maintain.startTime));
        }
        else if(update_status == 4)
        {
            maintain.type = 4;
            maintain.desc = data["base"]["update_info"].str;
        }
        else
        {
            maintain.type = 0;
        }
        maintain.url = data["global"]["url"].str;
        return maintain;
    }
    
    static int UpdateStatus()
    {
        DataTable table = DataManager.GetTable("op_maintain");
        if (table == null) 
        {
            return 0;
        }
        JSONObject data = table.json;
        float max_ver = (float)data["global"]["max_ver"].number;
        float min_ver = (float)data["global"]["min_ver"].number;
        float version = Const.version;
        // Example: with min 1.2 and max 1.5, version 1.1 gives 3, 1.3 gives 4, and 1.5 or higher
        // gives 0.
        if(version < min_ver)
        {
            return 3;
        }
        if(version < max_ver)
        {
            return 4;
        }
        return 0;
    }
}
