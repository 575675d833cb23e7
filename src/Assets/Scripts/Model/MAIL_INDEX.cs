/// <summary>
/// Positions in a mail's "base" array (MailModel.SaveSendMail writes it: id, time, is mail, sender id, sender name, int params)
/// </summary>
public enum MAIL_INDEX
{
    MAIL_ID = 0,
    TIME = 1,
    TITLE = 4,
    PARAM5 = 5,
    PARAM6 = 6
}
