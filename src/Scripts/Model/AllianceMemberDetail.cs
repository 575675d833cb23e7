/// <summary>
/// One alliance member (or any player) as AllianceModel.ParseAllianceMemberDetail reads it from a user json
/// </summary>
public class AllianceMemberDetail
{
    /// <summary>
    /// The member's user id, which every id alias below returns.
    /// </summary>
    public int memberId;
    /// <summary>
    /// Uid and fix_uid are read-only views of memberId, so they change only through it.
    /// </summary>
    public int Uid { get { return memberId; } }
    public int fix_uid { get { return memberId; } }
    public int allianceId;
    public string name;
    /// <summary>
    /// fix_name reads name; fix_level below reads level.
    /// </summary>
    public string fix_name { get { return name; } }
    public string allianceName;
    public int position;
    /// <summary>
    /// Position and fix_position both read position.
    /// </summary>
    public int Position { get { return position; } }
    public int fix_position { get { return position; } }
    public double lastTime;
    public int level;
    public int fix_level { get { return level; } }
    public int contribution;
    public double force;
    /// <summary>
    /// fix_might reads force.
    /// </summary>
    public double fix_might { get { return force; } }
    public int cityNumber;
    public double reinforcePoint;
    public double cityPoints;
    public double resource;
    public double reinforcements;
    public int reinforcementsLevel;
    /// <summary>
    /// Both of these read reinforcementsLevel, not the contribution field.
    /// </summary>
    public int fix_contribution_level { get { return reinforcementsLevel; } }
    public int contribute_level { get { return reinforcementsLevel; } }
}
