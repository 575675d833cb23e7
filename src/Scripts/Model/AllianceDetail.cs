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
    public string notice;
    public int contribution;
    public int force;
    public bool policy;
    public int giftLevel;
    public int joinRequestNumber;
    public int canHelpActionNumber;
    public int messageNumber;
    public AllianceLevelUpInfo levelUpInfo;
    public int giftCanOpenNumber;
    public List<AllianceGift> giftlist;
}
