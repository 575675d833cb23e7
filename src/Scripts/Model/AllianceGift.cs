/// <summary>
/// One gift in the alliance's gift list (al_gift_list) as AllianceModel.GetSelfAlliance reads it
/// </summary>
public class AllianceGift
{
    public double id;
    public int configId;
    public double expiredTime;
    public bool isExpired;
    public bool isCanOpen;
    public int userId;
    public Reward reward;
    public int effect;
    public string iconName;
    public string desc;
    public string giftName;
}
