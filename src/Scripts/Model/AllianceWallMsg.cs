/// <summary>
/// One message on the alliance's message wall as AllianceModel.GetWallMsgList reads it
/// </summary>
public class AllianceWallMsg
{
    public double id;
    public double authorId;
    public int force;
    public int level;
    public string name;
    public string message;
}
