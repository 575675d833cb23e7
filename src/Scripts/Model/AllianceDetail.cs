using System.Collections.Generic;

/// <summary>
/// The player's own alliance as AllianceModel.GetSelfAlliance reads it from the alliance json and its gift list
/// </summary>
public class AllianceDetail
{
    public int allianceId;
    public string allianceName;
    public int member;
    public string rank;
    public string desc;
    public string m_description { get { return desc; } }
    public string notice;
    public int contribution;
    public int force;
    public bool policy;
    public bool need_for_verification { get { return policy; } }
    public int giftLevel;
    public int joinRequestNumber;
    public int apply_count { get { return joinRequestNumber; } }
    public int canHelpActionNumber;
    public int messageNumber;
    public AllianceLevelUpInfo levelUpInfo;
    public int giftCanOpenNumber;
    public List<AllianceGift> giftlist;
    public string chancellor;
    public int language;
}
