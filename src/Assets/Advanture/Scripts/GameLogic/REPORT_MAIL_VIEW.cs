/// <summary>
/// What the ReportMail window opens on ("status" of ReportMail:action_open): 0 the player's reports and mails, 1 one report of the alliance
/// </summary>
public enum REPORT_MAIL_VIEW
{
    E_REPORT_MAIL_ALLIANCE = 1,
}
