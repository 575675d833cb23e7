/// <summary>
/// One message on the alliance's message wall as AllianceModel.GetWallMsgList reads it
/// </summary>
public class AllianceWallMsg
{
    public double id;
    public double authorId;
    public long sent_time;
    public int force;
    public int level;
    public string name;
    public string message;
    public int type;
}
