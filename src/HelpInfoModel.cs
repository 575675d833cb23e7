/*
 * Builds a HelpInfo for a help id from DocmData's JSON: the link becomes url, and each content
 * entry becomes a question and answer pair after DataUtil.ReFormatString. Entries with both texts
 * empty are skipped, and an invalid lookup returns an empty item list.
 */
using UnityEngine;
using System.Collections.Generic;


public static class HelpInfoModel {

    public static HelpInfo GetHelpInfo(int helpID)
    {
        HelpInfo tmp;
        tmp = new HelpInfo();
        tmp.items = new List<HelpItem>();

        JSONObject helpJson = DocmData.GetHelpInfoJson(helpID);
        if (JSONObject.IsValid(helpJson))
        {
            tmp.url = helpJson["link"].str;
            helpJson = helpJson["content"];

            for (int i = 0, end = helpJson.list.Count; i < end; ++i)
            {
                HelpItem itemTmp;
                itemTmp = new HelpItem();
                itemTmp.question = DataUtil.ReFormatString(helpJson[i]["title"].str);
                itemTmp.answer = DataUtil.ReFormatString(helpJson[i]["content"].str);
                if (!string.IsNullOrEmpty(itemTmp.question) || !string.IsNullOrEmpty(itemTmp.answer))
                {
                    tmp.items.Add(itemTmp);
                }

            }
        }

        return tmp;
    }
}
