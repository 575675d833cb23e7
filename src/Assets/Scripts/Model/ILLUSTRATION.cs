/// <summary>
/// Person illustrations (index of an ICON_TYPE.PERSON_ILLUST icon), as MailModel shows them on system mail
/// </summary>
public enum ILLUSTRATION
{
    DorranexPet
}
