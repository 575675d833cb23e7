/// <summary>
/// Mail icon ids under ICON_TYPE.MAIL_ICON
/// </summary>
public enum MAIL_ICON
{
    TYPE_7 = 7
}
