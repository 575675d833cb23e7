/// <summary>
/// 训练和治疗行为的参数
/// </summary>
public class ActionParamTroop
{
    public int troopId;
    public int num;
}
