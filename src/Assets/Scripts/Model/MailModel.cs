/*
 * Keeps two MailStream stores, one for received system mail and one for mail the player sent.
 * MailStreamFromMailType picks between them by mail type. Initialize must run first, since both
 * static fields start null and most methods use them without a check. Received mail is written as
 * a JSON array through SaveReceiveMail, and sent mail is written locally by SaveSendMail with
 * base, text and to fields. ParseMailBrief and ParseMailDetail read both kinds; list views are
 * paged from the highest stream index down, and request methods build MdNetParam objects for
 * mail_get and mail_send.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailModel
{
    /// <summary>
    /// Store for MAIL_TYPE.RECEIVE. Every other mail type maps to player_mail_stream.
    /// </summary>
    static private MailStream system_mail_stream;
    static private MailStream player_mail_stream;

    #region 接口
    /// <summary>
    /// Returns up to MAIL_LIST_NUMBER_PER_PAGE briefs for a 1-based page, walking stream indexes
    /// downward so page 1 holds the highest ones. For example, with 25 mails at 10 per page, page 1
    /// reads 24 to 15, page 2 reads 14 to 5 and page 3 reads 4 to 0. A page outside 1 to
    /// GetTotalPageNum logs a warning and returns an empty list.
    /// </summary>
    static public List<MailBrief> GetMailBriefList(int mailType, int page = 1)
    {
        MailStream stream = MailStreamFromMailType(mailType);

        List<MailBrief> list = new List<MailBrief>();

        int totalPageNum = GetTotalPageNum(mailType);
        if (page > totalPageNum || page <= 0)
        {
            Debuger.LogWarning("invalid page no=" + page + ",page num=" + totalPageNum);
            return list;
        }
        int mailNum = GetTotalMailNum(mailType);

        int startIndex = (mailNum - 1) - Const.MAIL_LIST_NUMBER_PER_PAGE * (page - 1);
        for (int i = startIndex, j = 0; i >= 0 && j < Const.MAIL_LIST_NUMBER_PER_PAGE; i--, j++)
        {
            // A null entry is skipped but still uses one slot of the page. An entry that fails
            // ParseMailBrief is deleted from the stream during the walk.
            JSONObject temp = stream.ReadByIndex(i);
            if (temp == null)
                continue;
            MailBrief mailBrief = new MailBrief();
            if (ParseMailBrief(mailType, temp, ref mailBrief))
            {
                list.Add(mailBrief);
            }
            else
            {
                stream.DeleteByIndex(i);
            }
        }

        // The page is then reordered by timestamp, newest first, regardless of stream index order
        // within the page.
        list.Sort(
        delegate(MailBrief x, MailBrief y)
        {
            return y.timestamp.CompareTo(x.timestamp);
        });
        return list;
    }

    /// <summary>
    /// Counts unread mail in the received store only.
    /// </summary>
    static public int GetUnreadMailNum()
    {
        MailStream stream = MailStreamFromMailType((int)MAIL_TYPE.RECEIVE);
        return stream.GetUnreadNum();        
    }


    static public int GetTotalPageNum(int mailType)
    {
        // Takes the ceiling of the mail count over the page size, with a minimum of 1, so 25 mails
        // at 10 per page give 3 and 0 mails give 1. Page 1 of an empty box then passes the range
        // check in GetMailBriefList and returns no briefs.
        int mailPageNum = Mathf.CeilToInt((float)GetTotalMailNum(mailType) / (float)Const.MAIL_LIST_NUMBER_PER_PAGE);
        if (mailPageNum == 0)
        {
            mailPageNum = 1;
        }
        return mailPageNum;
    }
    static public int GetTotalMailNum(int mailType)
    {
        MailStream stream = MailStreamFromMailType(mailType);
        return stream.GetNum();
    }
    /// <summary>
    /// Reads the mail by id and parses it. On failure it logs the type and id and returns the
    /// default MailDetail rather than null.
    /// </summary>
    static public MailDetail GetMailDetail(int mailType, long mailId)
    {
        MailDetail detail = new MailDetail();
        MailStream stream = MailStreamFromMailType(mailType);
        JSONObject json = stream.Read(mailId);
        if (!ParseMailDetail(mailType, json, ref detail))
        {
            Debuger.LogError("parse error! mail_type:" + mailType + "  mail_id:" + mailId);
        }
        return detail;
    }

    static public MdNetParam RequestLatestMail()
    {
        // Builds a mail_get request and adds no parameters.
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "mail_get", 3, false, false);
        
        
        return param;
    }

    #endregion



    /// <summary>
    /// Fills a brief from the base array (id, time and title at their MAIL_INDEX positions) plus
    /// type-specific fields. Received mail shows the current user's own name as sender, and other
    /// mail shows the stored to field. Any exception from a missing key or index is logged and
    /// returns false, which makes GetMailBriefList delete that mail.
    /// </summary>
    static private bool ParseMailBrief(int mailType, JSONObject mailJson, ref MailBrief mailBrief)
    {
        if (JSONObject.IsValid(mailJson))
        {
            try
            {
                mailBrief.uid = (long)mailJson["base"][(int)MAIL_INDEX.MAIL_ID].number;
                mailBrief.timestamp = (long)mailJson["base"][(int)MAIL_INDEX.TIME].number;

                mailBrief.type = mailType;
                mailBrief.title = mailJson["base"][(int)MAIL_INDEX.TITLE].str;

                if (mailType == (int)MAIL_TYPE.RECEIVE)
                {
                    mailBrief.senderName = UserData.GetUserName();
                }
                else
                {
                    mailBrief.senderName = mailJson["to"].str;
                }

                // A PARAM5 value above 0 picks the title from DocmData's mail text table under
                // that id as a string, for example entry "12". A value of 0 or less uses the
                // mail's own text.title.
                int descId = (int)mailJson["base"][(int)MAIL_INDEX.PARAM5].number;
                if (descId > 0)
                {
                    mailBrief.titleShow = DocmData.GetMailDescJson()[descId.ToString()]["title"].str;
                }
                else
                {
                    mailBrief.titleShow = mailJson["text"]["title"].str;
                }

                int icon = (int)mailJson["base"][(int)MAIL_INDEX.PARAM6].number;
                // Sent mail always uses the TYPE_7 icon and counts as read. Received mail uses its
                // PARAM6 icon and the stream's read state for its uid.
                if (mailType == (int)MAIL_TYPE.SEND)
                {
                    mailBrief.senderIcon = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, (int)MAIL_ICON.TYPE_7);
                    mailBrief.hasRead = true;
                }
                else
                {
                    mailBrief.senderIcon = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, icon);
                    mailBrief.hasRead = MailStreamFromMailType(mailType).HasRead(mailBrief.uid);
                }               
                return true;
            }
            catch (System.Exception e)
            {
                if (e != null && !string.IsNullOrEmpty(e.Message))
                {
                    Debuger.LogError(e.Message);
                }
                else
                {
                    Debuger.LogError("Exception null");
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Reuses ParseMailBrief for the shared fields, then chooses title and body by the same PARAM5
    /// rule. An id above 0 takes both from the mail text table; otherwise the body comes from
    /// text.content. The body always passes through DataUtil.ReFormatString. The result is false
    /// when the JSON is invalid, the brief fails or any lookup throws.
    /// </summary>
    static private bool ParseMailDetail(int mailType, JSONObject mailJson, ref MailDetail mailDetail)
    {
        if (JSONObject.IsValid(mailJson))
        {
            try
            {
                MailBrief mailBrief = new MailBrief();
                if (ParseMailBrief(mailType, mailJson, ref mailBrief))
                {
                    mailDetail.mailUid = mailBrief.uid;
                    mailDetail.type = mailType;
                    mailDetail.sender_uid = mailBrief.sender_uid;
                    mailDetail.senderName = mailBrief.senderName;
                    mailDetail.icon = (int)mailJson["base"][(int)MAIL_INDEX.PARAM6].number;
                    mailDetail.illustration = DataUtil.GetIconName(ICON_TYPE.PERSON_ILLUST, (int)ILLUSTRATION.DorranexPet);

                    int descId = (int)mailJson["base"][(int)MAIL_INDEX.PARAM5].number;
                    if (descId > 0)
                    {
                        JSONObject jsonDesc = DocmData.GetMailDescJson()[descId.ToString()];
                        mailDetail.titleShow = jsonDesc["title"].str;
                        mailDetail.body = jsonDesc["content"].str;
                        // For the two alliance mail kinds, the STRING0 placeholder is replaced
                        // with AllianceModel.GetFirstJoinFreeGems() before reformatting. Other ids
                        // keep the table text as it is.
                        switch (descId)
                        {
                            case (int)MailTYPE.MAIL_ALLIANCE_APPLY_PASS:
                            case (int)MailTYPE.MAIL_ALLIANCE_INVITE_RESULT:
                                mailDetail.body = mailDetail.body.Replace("STRING0", AllianceModel.GetFirstJoinFreeGems().ToString());
                                break;
                        }
                    }
                    else
                    {
                        mailDetail.titleShow = mailBrief.titleShow;
                        mailDetail.body = mailJson["text"]["content"].str;
                    }
                    mailDetail.body = DataUtil.ReFormatString(mailDetail.body);

                    mailDetail.title = mailBrief.title;
                    mailDetail.senderIcon = mailBrief.senderIcon;
                    mailDetail.hasRead = mailBrief.hasRead;
                    return true;
                }
                return false;
            }
            catch (System.Exception e)
            {
                if (e != null && !string.IsNullOrEmpty(e.Message))
                {
                    Debuger.LogError(e.Message);
                }
                else
                {
                    Debuger.LogError("Exception null");
                }
                return false;
            }
        }
        return false;
    }

   



    #region 数据操作
    static public int Initialize()
    {
        // Creates both stores, and calling this again replaces them. The method always returns 0.
        system_mail_stream = new MailStream((int)MAIL_TYPE.RECEIVE);
        player_mail_stream = new MailStream((int)MAIL_TYPE.SEND);
        return 0;
    }

    static public int GetMaxMailId(int mailType = (int)MAIL_TYPE.RECEIVE)
    {
        // SEND always returns 0. RECEIVE returns GetReadMaxId, or 0 when the store is not yet
        // created or the call throws, with the exception logged.
        if (mailType == (int)MAIL_TYPE.SEND)
        {
            return 0;
        }

        if (system_mail_stream != null)
        {
            try
            {
                int max_id = system_mail_stream.GetReadMaxId();
                return max_id;
            }
            catch (System.Exception ex)
            {
                if (ex != null && !string.IsNullOrEmpty(ex.Message))
                {
                    Debuger.LogError(ex.Message);
                }
                else
                {
                    Debuger.LogError("Exception null");
                }
                Debug.LogError("Get Max Mail Id Fail.");
            }
        }
        return 0;
    }


    //保存接收到的系统邮件
    static public int SaveReceiveMail(JSONObject data)
    {
        // Data that is invalid or not an array saves nothing and returns 0.
        if (!JSONObject.IsValid(data) || data.type != JSONObject.Type.ARRAY)
        {
            return 0;
        }
        int saveMailNum = 0;
        for (int i = 0; i < data.list.Count; i++)
        {
            JSONObject mailJson = data[i];
            // Each element is written under the MAIL_ID from its base array, and the returned
            // count is the number of elements written.
            system_mail_stream.Write((long)mailJson["base"][(int)MAIL_INDEX.MAIL_ID].number, mailJson);
            saveMailNum++;
        }
        return saveMailNum;
    }

   

    static public void DeleteAllMail(int mailType)
    {
        MailStream stream = MailStreamFromMailType(mailType);
        stream.Clear();
    }

    static public void DeleteMail(int mailType, List<long> mailList)
    {
        MailStream stream = MailStreamFromMailType(mailType);
        stream.Delete(mailList);
    }

    //标记邮件为已读
    static public void MarkMailAsRead(int mailType, List<long> mailList)
    {
        MailStream stream = MailStreamFromMailType(mailType);
        stream.MarkAsRead(mailList);
    }

    static public void MarkMailAsRead(int mailType, long mailId)
    {
        MailStream stream = MailStreamFromMailType(mailType);
        stream.MarkAsRead(mailId);
    }


    static public void MarkAllAsRead()
    {
        system_mail_stream.MarkAllAsRead();
    }

    //发送
    static public MdNetParam RequestSendMail(SendMail mail)
    {
        // Builds mail_send with to_type as key0, the title as key2 and the formatted body as key3.
        // key1 depends on the target type.
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "mail_send", (int)MAIL_TYPE.RECEIVE, false, false);
        param.AddParam("key0", mail.to_type);
        param.AddParam("key2", mail.title);
        param.AddParam("key3", DataUtil.FormatString(mail.body));
        switch (mail.to_type)
        {
            //发送给指定用户
            case (int)MAIL_SEND_TYPE.PLAYER_TO_PLAYERS:
                string sub_param = string.Empty;
                // Player uids are joined with ':' and the leading separator is removed, so
                // ["7","9"] gives "7:9". No uids leaves key1 empty.
                foreach (string uid in mail.to)
                {
                    sub_param = sub_param + ":" + uid;
                }
                if(!string.IsNullOrEmpty(sub_param))
                    sub_param = sub_param.Substring(1);
                param.AddParam("key1", sub_param);
                break;
            //发送给联盟
            case (int)MAIL_SEND_TYPE.PLAYER_TO_ALLIANCE:
                param.AddParam("key1", mail.alliance);
                break;
            // An unknown to_type logs an error and returns the request without key1.
            default:
                Debug.LogError("MAIL_SEND_TYPE Error");
                break;
        }

        return param;
    }

    static public void SaveSendMail(SendMail mail)
    {
        // Writes a local copy of a sent mail to the sent store in the base, text and to layout.
        // The current game time is used as the mail id and read again for the creation time.
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject jsonArray = new JSONObject(JSONObject.Type.ARRAY);
        long mailId = TimerManager.GameTime();
        jsonArray.Add(new JSONObject(mailId));                               //mail_id
        jsonArray.Add(new JSONObject(TimerManager.GameTime()));       //创建时间
        jsonArray.Add(new JSONObject(1));       //是否邮件
        jsonArray.Add(new JSONObject(UserData.GetUserId()));       //发件人ID
        jsonArray.Add(new JSONObject(UserData.GetUserName()));       //发件人名称
        jsonArray.Add(new JSONObject(0));       //intparam1
        jsonArray.Add(new JSONObject(0));       //intparam2
        jsonArray.Add(new JSONObject(-1));       //intparam3

        

        int to_type = 0;
        string to = string.Empty;
        switch (mail.to_type)
        {
            case (int)MAIL_SEND_TYPE.PLAYER_TO_PLAYERS:
                to_type = (int)MAIL_DISPLAY_TYPE.NORMAL;
                to = string.Empty;
                // Here uids are joined with ';' instead of the ':' used in RequestSendMail, so
                // ["7","9"] is stored as "7;9".
                foreach (string uid in mail.to)
                {
                    to = to + ";" + uid;
                }
                if(!string.IsNullOrEmpty(to))
                    to = to.Substring(1);
                break;
            case (int)MAIL_SEND_TYPE.PLAYER_TO_ALLIANCE:
                // Alliance mail is stored with the CHANCELLOR display type when
                // IsAllianceChampions holds, otherwise MEMBER, and the alliance is the recipient.
                if (AllianceModel.IsAllianceChampions())
                {
                    to_type = (int)MAIL_DISPLAY_TYPE.CHANCELLOR;
                }
                else
                {
                    to_type = (int)MAIL_DISPLAY_TYPE.MEMBER;
                }
                to = mail.alliance;
                break;
            default:
                Debug.LogError("MAIL_SEND_TYPE error!");
                break;
        }
        jsonArray.Add(new JSONObject(to_type));   //收件人类型ID
        JSONObject jsonDict = new JSONObject(JSONObject.Type.OBJECT);
        jsonDict.AddField("title", JSONObject.StringJson(mail.title)); //标题
        jsonDict.AddField("content", JSONObject.StringJson(DataUtil.FormatString(mail.body))); //内容
        jsonDict.AddField("url", string.Empty);     //链接属性

        json.AddField("base", jsonArray);
        json.AddField("text", jsonDict);
        json.AddField("to", JSONObject.StringJson(to)); //收件人
        player_mail_stream.Write(mailId, json);
    }

    #endregion

    
    static private MailStream MailStreamFromMailType(int mailType)
    {
        // RECEIVE selects the system store. Every other value, unknown types included, selects the
        // player store.
        if (mailType == (int)MAIL_TYPE.RECEIVE)
        {
            return system_mail_stream;
        }
        else
        {
            return player_mail_stream;
        }
    }
}
