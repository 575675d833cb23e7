/// <summary>
/// Mail description ids (keys of the "mail" part of op_doc_data) that MailModel fills in
/// </summary>
public enum MailTYPE
{
    MAIL_ALLIANCE_APPLY_PASS,
    MAIL_ALLIANCE_INVITE_RESULT
}
