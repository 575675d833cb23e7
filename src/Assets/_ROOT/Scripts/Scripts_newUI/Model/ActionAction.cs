/// <summary>
/// 行为的其他类别和行为需求的类型
/// </summary>
public class ActionAction
{
    // 行为类别，接在ACTION_MAIN之后
    public const int ACT_TYPE_HERO = 5;         //英雄复活
    public const int ACT_TYPE_HOSPITAL = 6;     //治疗

    // 需求类型（Requirement.type）
    public const int ACT_REQ_MATERIAL = 0;      //道具
    public const int ACT_REQ_PART = 1;          //零件
    public const int ACT_REQ_RESOURCE = 3;      //资源
}
