/// <summary>
/// One alliance member (or any player) as AllianceModel.ParseAllianceMemberDetail reads it from a user json
/// </summary>
public class AllianceMemberDetail
{
    public int memberId;
    public int allianceId;
    public string name;
    public string allianceName;
    public int position;
    public double lastTime;
    public int level;
    public int contribution;
    public double force;
    public int cityNumber;
    public double reinforcePoint;
    public double cityPoints;
    public double resource;
    public double reinforcements;
    public int reinforcementsLevel;
}
