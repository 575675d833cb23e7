/// <summary>
/// Where a written mail goes after it is sent (SendMail status): MAIL_DEFAULT reopens nothing, another value the ReportMail window with that status.
/// </summary>
public enum EnumMailStatus
{
	MAIL_DEFAULT = -1
}
