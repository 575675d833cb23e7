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
        if(current_version >= table.updateTime)
        {
            return maintain;
        }
        current_version = table.updateTime;
        JSONObject data = table.json;
        int update_status = UpdateStatus();
        int maintain_status = (int)data["global"]["status"].n;
        maintain.begin_time = (long)data["global"]["begin"].i;
        maintain.end_time = (long)data["global"]["end"].i;
        if(update_status == 3)
        {
            maintain.maintain_status = 3;
            maintain.maintain_info = data["base"]["update_info"].str;
        }
        else if(maintain_status == 2)
        {
            maintain.maintain_status = 2;
            maintain.maintain_info = data["base"]["maintain_info"].str;
            maintain.maintain_info = maintain.maintain_info.Replace("STRING0",Util.GetHourTime(maintain.end_time));
        }
        else if(maintain_status == 1)
        {
            maintain.maintain_status = 1;
            maintain.maintain_info = data["base"]["to_maintain"].str;
            maintain.maintain_info = maintain.maintain_info.Replace("STRING0",Util.GetHourTime(maintain.begin_time));
        }
        else if(update_status == 4)
        {
            maintain.maintain_status = 4;
            maintain.maintain_info = data["base"]["update_info"].str;
        }
        else
        {
            maintain.maintain_status = 0;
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
        float max_ver = (float)data["global"]["max_ver"].n;
        float min_ver = (float)data["global"]["min_ver"].n;
        float version = Const.APP_VERSION;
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
