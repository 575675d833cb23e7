/// <summary>
/// 行军行为的类型（行为列表"basic"中的Type）
/// </summary>
public enum ACTION_TYPE
{
    ATTACK_MARCH,   //进攻
    DEFEND,         //驻守
    GO_BACK,        //返回
    RALLY_BACK,     //集结返回
    ASSIST,         //援助
    SUPPORT,        //支援
}
