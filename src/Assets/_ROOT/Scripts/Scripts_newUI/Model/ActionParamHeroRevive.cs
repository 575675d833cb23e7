/// <summary>
/// 英雄复活行为的参数
/// </summary>
public class ActionParamHeroRevive
{
    public int heroId;
    public int exp;
}
