/// <summary>
/// How far an alliance's gift points are from its next gift level (AllianceDetail.levelUpInfo)
/// </summary>
public struct AllianceLevelUpInfo
{
    public bool isUp;
    public int levelUpCost;
    public double levelUpNeedContribution;
    public double levelUpCurrentContribution;
}
