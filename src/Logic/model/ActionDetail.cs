/// <summary>
/// 一个行为（建造、研究、训练、行军、道具、复活、治疗）的详情，由ActionModel.ParseActionDetail从行为列表填写
/// </summary>
public struct ActionDetail
{
    public const int STATUS_IDEL = 0;           //没有行为
    public const int STATUS_RUNNING = 1;        //进行中
    public const int ACTION_STATE_END = 2;      //已结束
    public const int NONE = -1;                 //没有找到行为时的类别
    public const long ECK_INVALID = -1;         //无效的行为ID
    public const long EndTimeStop = -1;         //已停止的行为的结束时间

    public long action_id;
    public int userId;
    public int base_id;
    public int relation;                //ACTION_RELATION
    public int category;                //ACTION_MAIN / ActionAction.ACT_TYPE_*
    public int action_type;             //ACTION_TYPE
    public int status;
    public Coord source_coord;
    public int target_id;
    public int forlog_action_coord;
    public long startTime;
    public long total;                  //总时长
    public long finishTime;
    public int isPause;
    public int per;
    public int fbTaskId;
    public int techLvUp;
    public bool isAccelerating;
    public long acceleratingEndTime;
    public bool haveBoost;
    public object actionParam;          //ActionParamBuild, ActionParamResearch, ActionParamTroop, ActionParamItem, ActionParamHeroRevive
}
