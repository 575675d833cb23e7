/// <summary>
/// One alliance in the recommended, searched or ranking lists as AllianceModel.ParseAllianceBrief reads it
/// </summary>
public class AllianceBrief
{
    public int allianceId;
    public string allianceName;
    public int presidentId;
    public string presidentName;
    public int memberNum;
    public bool policy;
    public double totalForce;
    public string desc;
    public int lang;
    public int giftLevel;
    public int rank;
}
