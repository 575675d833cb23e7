using UnityEngine;
using System.Collections.Generic;


public static class HelpInfoModel {

    public static HelpInfo GetHelpInfo(int helpID)
    {
        HelpInfo tmp;
        tmp = new HelpInfo();
        tmp.itemList = new List<HelpItem>();

        JSONObject helpJson = DocmData.GetHelpInfoJson(helpID);
        if (JSONObject.IsValid(helpJson))
        {
            tmp.url = helpJson["link"].str;
            helpJson = helpJson["content"];

            for (int i = 0, end = helpJson.Count; i < end; ++i)
            {
                HelpItem itemTmp;
                itemTmp = new HelpItem();
                itemTmp.title = DataUtil.ReFormatString(helpJson[i]["title"].str);
                itemTmp.desc = DataUtil.ReFormatString(helpJson[i]["content"].str);
                if (!string.IsNullOrEmpty(itemTmp.title) || !string.IsNullOrEmpty(itemTmp.desc))
                {
                    tmp.itemList.Add(itemTmp);
                }

            }
        }

        return tmp;
    }
}
