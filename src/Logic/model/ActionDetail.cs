/// <summary>
/// 一个行为（建造、研究、训练、行军、道具、复活、治疗）的详情，由ActionModel.ParseActionDetail从行为列表填写
/// </summary>
public struct ActionDetail
{
    public const int STATUS_IDEL = 0;           //没有行为
    public const int STATUS_RUNNING = 1;        //进行中
    public const int ACTION_STATE_END = 2;      //已结束
    public const int STATUS_RETURN = 3;         //行军返回中（服务器在basic[3]给的状态）
    /// <summary>
    /// The category an action gets when it is not found, so it matches no ACTION_MAIN or
    /// ActionAction type.
    /// </summary>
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
    /// <summary>
    /// The object's type follows category, so readers must cast it to the parameter class of that
    /// category.
    /// </summary>
    public object actionParam;          //ActionParamBuild, ActionParamResearch, ActionParamTroop, ActionParamItem, ActionParamHeroRevive

    public long m_ActionId { get { return action_id; } }
    public long m_CompleteTime { get { return finishTime; } }
    public long m_TotalTime { get { return total; } }
    public object m_ActionParam { get { return actionParam; } }
    public int m_ExeType { get { return category; } }          //ActionType与类别同值
    /// <summary>
    /// The target id is converted back to a coordinate on each read.
    /// </summary>
    public Coord m_Coord { get { return CityModel.IdToCoord(target_id); } }     //行军的目标坐标

    /// <summary>
    /// 进度条上的状态：行军为MARCH_ACTION_STATUS，其余为BUILD_ACTION_STATUS
    /// </summary>
    public int m_ActionStatus
    {
        get
        {
            // For a march, status 3 maps to RETURN and status 1 maps to GOING; any other status,
            // such as 0 or 2, maps to INVALID.
            if (category == (int)ACTION_MAIN.MARCH)
            {
                if (status == STATUS_RETURN)
                {
                    return (int)MARCH_ACTION_STATUS.RETURN;
                }
                if (status != STATUS_RUNNING)
                {
                    return (int)MARCH_ACTION_STATUS.INVALID;
                }
                return (int)MARCH_ACTION_STATUS.GOING;
            }
            // For every other category, status is ignored, and only the pause flag chooses between
            // WAITING and RUNNING.
            return isPause != 0 ? (int)BUILD_ACTION_STATUS.WAITING : (int)BUILD_ACTION_STATUS.RUNNING;
        }
    }

    /// <summary>
    /// 是否已请求联盟帮助：1为已在联盟的可帮助行为列表中，0为没有
    /// </summary>
    public int AlHelp
    {
        get
        {
            // The alliance JSON is scanned on each read. The result is 0 when there is no valid
            // alliance object or no help list, and 1 on the first matching id.
            JSONObject al = UserData.GetAllianceJson();
            if (JSONObject.IsValid(al) && al.HasField("can_help_action_list"))
            {
                JSONObject helpList = al["can_help_action_list"];
                for (int i = 0; i < helpList.list.Count; i++)
                {
                    if ((long)helpList[i].number == action_id)
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }
    }

    public object action_param { get { return actionParam; } }
    public long arrive { get { return finishTime; } }                           //行军到达的时间
    public int targetSceneId { get { return base_id; } }                        //行为所在的城
    public string sourceName;                   //行军出发的玩家
    public string action_user_a_name;           //行军出发的玩家的联盟
    public string t_city_name;                  //行军的目标城
    public string action_user_c_name { get { return sourceName; } }
    public int r_id { get { return base_id; } }
    /// <summary>
    /// This becomes negative once finishTime has passed, and progress then exceeds total. For
    /// example, total 600 with 100 seconds left gives progress 500.
    /// </summary>
    public long remainSecond { get { return finishTime - TimerManager.GameTime(); } }
    public const int ACTION_CITY_DEF = (int)ACTION_TYPE.DEFEND;                  //守城时阵亡
    public long progress { get { return total - remainSecond; } }               //已进行的时长（秒），与total同单位

    // 行军列表（MarchArmy）与地图上的行军（WorldMapArrow）读的值
    public int ActionStatus { get { return status == STATUS_RUNNING || status == STATUS_RETURN ? m_ActionStatus : 2; } }     //0出发 1返回 2驻扎
    public long StatusTime { get { return finishTime; } }
    public long TotalStatusTime { get { return total; } }
    public int UserId { get { return userId; } }
    public long index { get { return action_id; } }
    public object param { get { return actionParam; } }
    public int marchType { get { return action_type; } }                        //MarchModel的行军类型
    public string targetName { get { return t_city_name; } }
    public string userName { get { return sourceName; } }
    public Coord targetPoint { get { return m_Coord; } }
    public Coord tilePoint { get { return source_coord; } }                     //出发的城
    /// <summary>
    /// The base is looked up through UserData each time this is read.
    /// </summary>
    public string tileName { get { return UserData.GetCurrentBaseBasic(base_id).Name; } }
    public int tileCount { get { return base_id; } }
    public const int ATT_Base = 0;                                              //没有地图上的目标
    /// <summary>
    /// Any positive target id counts as a map target (1); zero or less gives ATT_Base.
    /// </summary>
    public int action_target_type { get { return target_id > 0 ? 1 : ATT_Base; } }
    /// <summary>
    /// A relation at or above ALLIANCE_ACTIVE reports the player's own alliance id; a lower
    /// relation reports 0.
    /// </summary>
    public int alliance_id { get { return relation >= (int)ACTION_RELATION.ALLIANCE_ACTIVE ? UserData.GetAllianceId() : 0; } }
    /// <summary>
    /// This returns the end time, the same value as arrive, not a length of time.
    /// </summary>
    public long Duration() { return finishTime; }
    public long GetTimeLonggot() { return total; }
    public int Flow() { return ActionStatus; }
    public ActionType Type() { return (ActionType)action_type; }
}
