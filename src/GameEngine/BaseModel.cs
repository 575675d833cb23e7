/*
 * Declares the client's plain data records and enums for bases, buildings, buffs, tutorial guide
 * steps, chat, chests, events and encampments, along with numeric status and error codes. The
 * structs carry no logic. Their only members beyond fields are properties that read a field under
 * a second name or compute from one, so both names reach the same storage. Because they are value
 * types, assigning one or reading it from a List yields a copy, but a List field inside that copy
 * still refers to the same list object. Where an enum spells out its numbers, code that stores the
 * value as a plain int depends on them; Chat.m_InAlliance tests category == 1, for example.
 */
using System.Collections.Generic;

public struct BaseBrief
{
    public int cityID;
    public string cityName;
    public BaseBasic basic;
    public List<string> cityMarkArr;
    public string mainIcon;
    public int maxCnt;
    /// <summary>
    /// Returns cityMarkArr itself, not a copy, so adding through either name changes the same list;
    /// in a default BaseBrief both names read null.
    /// </summary>
    public List<string> harm_liberty_pics { get { return cityMarkArr; } }
};


public struct BaseDetail
{
    public int marchNum;
    public BaseBasic basic;

    public int population;
};


public struct BaseGuideStep
{
    /// <summary>
    /// Being const, NONE is not stored in each instance. The int fields of a fresh
    /// default(BaseGuideStep) start at 0, not at NONE, so -1 appears only where code writes it.
    /// </summary>
    public const int NONE = -1;
    public int step;//引导阶段
    public int tabIndex;//切换选项卡
    public int index;//位视图
    public string viewName;//视图名称
    public string viewTag;//视图标记
    public bool showClick;//箭头
    public string actorName;//定位名称
    public string iconTag;//定位标记
    public float offset;//偏移
    public int rectFrom;//镂空视图
    public bool dependOnRect;//依赖镂空状态
    public int rectTag;//镂空标记
    public string rectIcon;//在镂空区域显示的图片
    public int btnClick;//执行按键
    public int fixDirection;//文字框的方向
    public string text;//按钮文字{BuildName}{BuildPosition}
    // a quest guide's step, as BaseGuideUtil reads it from the quest guide config
    public int actionType;
    public int sceneType;
    public int baseId;
    public int clickButtonType;
    public string clickObj;
    public string subClickObj;
    public bool forceCheck;
    public string camera;
    public string scrollCamera;
    public float scrollCameraPos;
    public int scrollCameraDirection;
    public bool blackLayer;
    public int labelId;
    public string people;
    public int captionStatus;
    public string param;
    /// <summary>
    /// These getters only rename fields: action_type reads actionType, caption_type reads
    /// captionStatus, need_switch_culture reads sceneType and culture_type reads baseId. None has a
    /// setter, so writes must go to the fields themselves.
    /// </summary>
    public int action_type { get { return actionType; } }
    public int caption_type { get { return captionStatus; } }
    public int need_switch_culture { get { return sceneType; } }
    public int culture_type { get { return baseId; } }
    /// <summary>
    /// obj_name reads clickObj and ngui_camera_tag reads camera. subClickObj, scrollCamera and the
    /// other guide fields have no alias.
    /// </summary>
    public string obj_name { get { return clickObj; } }
    public string ngui_camera_tag { get { return camera; } }
};


public struct BaseQuestGuide
{
    public int step;
    public int quest_id;
};

public struct BuffInfo
{
    public int quest_id;
    public int valid_time;
    public int remain_time;
    public int buff_type;
    public int buff_slot;
    public int buff_level;
    public int buff_owner_id;
}

public struct BuffInfoBrief
{
    public int type;
    public string icon_id;
    public string content;
    public bool isPermanent;
    /// <summary>
    /// IsTimed is computed as !isPermanent on each read. In a default BuffInfoBrief isPermanent is
    /// false, so IsTimed reads true.
    /// </summary>
    public bool IsTimed { get { return !isPermanent; } }
    public long expireTime;
    /// <summary>
    /// EndTime returns expireTime as stored. Nothing ties it to startTime or maxTime, so setting
    /// those two does not move the end time.
    /// </summary>
    public long EndTime { get { return expireTime; } }
    public long startTime;
    public int maxTime;
    public int Duration { get { return maxTime; } }
    public int buffID;
    public int buff_value;
    /// <summary>
    /// Effect and Duration are read-only renames of buff_value and maxTime; set the fields to
    /// change what they return.
    /// </summary>
    public int Effect { get { return buff_value; } }
    public List<int> buffEffectIDList;
    public bool isPostiveState;
    public int param;
}

public struct BuffinfoDetail
{
    public BuffInfoBrief buffInfo;
    /// <summary>
    /// Brief returns a copy of the nested struct. An assignment such as detail.Brief.type = 1 is
    /// rejected by the compiler, so assign through buffInfo or replace buffInfo whole.
    /// </summary>
    public BuffInfoBrief Brief { get { return buffInfo; } }
    public List<Item> questList;
    /// <summary>
    /// Items returns the questList reference itself, so Items.Add and questList.Add reach the same
    /// list; both read null until a list is assigned.
    /// </summary>
    public List<Item> Items { get { return questList; } }
}

public struct BuildingBasic{
    public int building_num;
    public int building_id;
    public string desp_id;
    public string icon_id;
    public string name;
}

public struct BuildingBrief{
    public int id;
    public string name;
    public string icon_id;

    public bool needSwitch;
    public bool isSwitchOn;

    public string buildBrief;

    public int level;
    public bool is_recommend;       //推荐任务要求的建筑
    public bool enough_condi;       //满足新建的前置条件
};

public struct BuildingDetail
{
    public int index;
    public string name;
    public string buildDes;
    public int currLevel;
    public int maxLevel;
    public string otherIconID;

    public int needLevel;

    public long upgradeTime;
    public int currPopular;
    public int nextAddPopular;
    public int totalPopular;

    /// <summary>
    /// requireList reads this same list, so both names see the same contents.
    /// </summary>
    public List<Requirement> reqList;

    public int consumPower;

    public bool needSwitch;

    public string specialIconID;
    public long countDown;
    public int upType;              //0可升级 1升级中 2拆除中 3建造队列被占 4建造队列被占且缺资源 5缺资源 6缺道具 7缺前置条件
    public int buildGems;           //立即完成要花的钻石
    public long endTime;            //进行中的行为（或占着建造队列的行为）的结束时间
    public long action_id;          //车位上进行中的建造行为
    public bool canDestroy;
    public string upLevel;          //下一级的说明
    public bool isUpgrade;          //已有的建筑升级，否则为新建
    /// <summary>
    /// Computed from currLevel on every read, with no reference to maxLevel. currLevel 5 gives
    /// nextLevel 6 even when maxLevel is 5.
    /// </summary>
    public int nextLevel { get { return currLevel + 1; } }
    public int level { get { return currLevel; } }
    public List<Requirement> requireList { get { return reqList; } }
};

public enum CAPTIONSTATUS : int
{
    /// <summary>
    /// The numbers are explicit, so an int holding 0, 1 or 2 converts directly; a value such as 3
    /// casts without error but matches no member.
    /// </summary>
    CLOSE  = 0, 
	SHOWARROWSTYLE = 1,
    SHOWOKSTYLE = 2
}

/**
 * @brief 聊天类型
 */
public enum CHAT_CATEGORY
{
    WORLD       = 0,    //世界
    ALLIANCE    = 1,    //联盟
};
/// <summary>
/// 城池状态
/// </summary>
enum CITY_STATUS
{
	/// <summary>
	/// The members from 1 to 16 are distinct powers of two, so several can be OR-ed into one int
	/// and tested with &amp;. For example, AVOID_WAR | NEW_PROTECTION = 1 | 4 = 5, and 5 &amp; 4 !=
	/// 0 shows protection. END = 17 is not a single bit. The enum has no access modifier, so it is
	/// internal to the assembly.
	/// </summary>
	NORMAL						=	0,	//正常状态，不显示
	AVOID_WAR					=	1,	//免战状态
	AVOID_SCOUT					=	2,	//免侦察状态
	NEW_PROTECTION				=	4,	//新手保护
	NEW_PROTECTION_CANCEL		=	8,	//新手保护结束
	FIRST_ALLIANCE_REWARD		=	16,	//加入联盟首次奖励
	END		= 17,
}

public enum CLICK_TYPE
{
    BUTTON = 0,
    BUTTONINLIST = 1,
    BUILDPLACE = 2
}


public enum CLNT_WILD_TYPE : int
{
    /// <summary>
    /// RESOURCE_STATION is 0 and the other kinds start at 100. A range test such as type &gt;=
    /// NORMAL separates them, and a default value of 0 reads as RESOURCE_STATION.
    /// </summary>
    RESOURCE_STATION    =   0,
    NORMAL              =   100,
    CITY                =   101,
    CAMP                =   102,
    OLDLAND             =   103,
};

public struct Chat
{
    public long chat_id;
    public int category;
    public long timestamp;
    public bool msg_read;
    public int palyer_game_id;
    public string player_name;
    public string chnnel_name;
    public string alliance_tag;
    public bool is_gm;
    public string message;
    public int vip_lvl;
    public bool IsSelf;
    public bool IsWishper;
    public string WispherUserName;
    public string m_Content { get { return message; } }
    public string m_PlayerName { get { return player_name; } }
    /// <summary>
    /// Evaluated on each read, so it follows later changes to category. It is true only for 1
    /// (CHAT_CATEGORY.ALLIANCE); 0 and any unlisted category read false.
    /// </summary>
    public bool m_InAlliance { get { return category == 1; } }     //联盟频道的消息
    public bool m_Blocked;                                          //发言者已被屏蔽
    /// <summary>
    /// These two are the only aliases in Chat with setters. Writing alliance_name stores into
    /// alliance_tag and writing create_time stores into timestamp. On an element read from a List,
    /// the write lands on a copy unless the struct is stored back.
    /// </summary>
    public string alliance_name { get { return alliance_tag; } set { alliance_tag = value; } }
    public long create_time { get { return timestamp; } set { timestamp = value; } }
    public string sender_name { get { return player_name; } }
    public bool self { get { return IsSelf; } }
}

public struct Chest
{
    public int chestID;
    public int chestType;
    public string chestName;
    public string chestDes;
    public int initialLevel;
    public int initialPopulation;
    public int count;
    public bool canUse;
    public int isTowerRecommend;//是否作为推荐宝箱  
    public bool startTime;
    public string iconID;
    public List<Reward> list;
    public int TimeToLive;
    public bool canBuy;
    public int NowPrice;
    public int OriginPrice;
    public int TimeLimit;
    /// <summary>
    /// A read-only rename of chestID; set chestID to change it.
    /// </summary>
    public int ch_id { get { return chestID; } }
};

public enum DATA_ERROR
{
    /// <summary>
    /// All values are negative, so none can collide with ERR_CODE, whose values are 0 and up. A
    /// single int can therefore carry a code from either enum without ambiguity.
    /// </summary>
    PARAM_NULL                  =   -1,
    PARSE_NULL                  =   -2,
    HEADER_NULL                 =   -3,
    NO_RET_CODE                 =   -4,
    NO_RET_TIME                 =   -5,
    NO_DATD                     =   -6
};

public struct DeadHeroDetail
{
    public int worth;
    public int level;
    public long end_time;
    public string description;
    public long totalCountDown;
    public bool showMagicBtn;
    public string itemID;
    public List<Requirement> requireList;
    public int nId;
    public string sHeroName;
    public string sIconName;
    public bool isResEnough;
};
enum ENUM_GAMECENTER_OPERATOR
{
	OPEN_LEADER_BOARD,
	OPEN_ACHIEVEMENT,
	LOG_IN,
	FINISH_ACHIEVEMENT,
	REPORT_SCORE,
	UNKOWN
}
public enum ENUM_GUIDE_STATUS
{
    NO,
    YES,
    UNCHANGE
};

public enum ENUM_IAP_PROMOTE_TYPE
{
    /// <summary>
    /// The IAP_PROMOTE members take 0 to 5 implicitly. NONE is pinned at 100, so adding members
    /// before it does not shift it.
    /// </summary>
    IAP_PROMOTE_FIRST,
    IAP_PROMOTE_SINGLE,
    IAP_PROMOTE_MULTI,
    IAP_PROMOTE_ACCUM,
    IAP_PROMOTE_CHANCE,
    IAP_PROMOTE_LIMITE,
    NONE = 100,
};

public enum ERR_CODE : int
{
    //通过网络协议反馈的错误码
    SUCCESS = 0,                                                            // 成功
    /// <summary>
    /// Client codes in the 10000 range are given one by one and skip numbers (for example 10026
    /// jumps to 10031), so a new member needs an explicit value that no other member uses.
    /// </summary>
    UNEXPECTED = 1000,                                                      // 通用错误码

    NET_ERROR = 10000,
    TROOP_SLOT_LACK = 10001,
    FORT_SLOT_LACK = 10002,
    SCOUT_SLOT_LACK = 10003,
    MARCH_SLOT_LACK = 10004,
    TROOP_OVER_LOADED = 10005,
    MARCH_COORD_INVALID = 10006,
    LAB_NOT_BUILDED = 10007,
    TEXT_INPUT_INVALID = 10008,  //包含非法字符
    TROOP_SIZE_ZERO = 10009,
    TO_RESTART_GAME = 10010,
    BOOK_MARK_EXIST = 10011,
    BOOK_MARK_OVERLOAD = 10012,
    NO_HERO = 10013,
    RECHARGE_FAIL = 10014,
    NO_SCOUT_RESEARCH = 10015,
    MAX_MARCH_CAPACITY = 10016,
    TROOP_OVERLOAD = 10017,
    NO_BARRACK = 10018,
    NO_EMBASSY = 10019,
    EMPTY_MAIL = 10020,
    CAN_NOT_USE_PEACE_ITEM = 10021,
    ADVICE_TO_UPDATE = 10022,
    FORCE_TO_UPDATE = 10023,
    MAINTAINING = 10024,
    TO_MAINTAIN = 10025,

    LEAVE_ALLIANCE = 10026, // 离开联盟
    TRANSFORM_EMPTY_NOTICE = 10031,//接收者为空
    SAME_NAME_NOT_CHANGE = 10032,//相同名字不做修改
    CHECK_BLACK = 10033,//查看黑名单
    CHECK_INGORE = 10034,//查看屏蔽列表
    BLACKLIST_IS_FULL = 10035, //黑名单已满
    TO_MANY_NAME = 10036,  //名字长度超过最大长度
    CAN_NOT_PAY = 10037,//不可以支付
    CAN_NOT_GET_PRODUCT_LIST = 10038,//无法获得商品列表
    MAIL_HAS_INCRRECT_NAME = 10039,//发送目标中有不存在用户
    NO_MARKET = 10040,//建造市场
    SURE_RESET_SKILLS = 10041,//确认放弃重置技能吗
    SURE_ABANDON_REVING = 10042, //确认放弃复活
    HEAL_SLOT_LACK = 10043, //医院容量不足
    SEEK_HELP_RESOURCE_EMPTY = 10044,//求助没有任何资源

    REBIRTH_TIPS = 10046,//重出江湖，背叛国王 

    TOOP_NUM_OVER_RALLY_MARCH_CAPACITY = 10048,//集结兵力不可超过部队集结上限
    NO_HOSPITAL = 10049,// 无法治疗(未建造医院)
    ADVICE_USE_ITEM_FOR_MARCH_NUM = 10050, //建议使用该道具提升部队人数
    ADVICE_USE_ITEM_FOR_MARCH_CAPACITY = 10051, //建议使用道具提升集结人数上限
    CAMP_OVER_CAN = 10055, //超过领地上限，不可占领
    EN_RET_CODE__CAMP_COORD_INVALID = 10056,//领地超出所在野怪等级范围
    TROOP_LESS_TO_GET_GEMS = 10057, //最小兵力不足，任意召回可获取绿钻
    ADVICE_USE_ADD_TWO_ITEM_FOR_MARCH_NUM = 10058,//建议使用牛排、鸡腿道具，增加集结兵力
    ADVICE_USE_ADD_THREE_ITEM_FOR_MARCH_NUM = 10059,//建议使用牛排、鸡腿、羊排道具，增加集结兵力
    CAN_NOT_ABANDON_WOUNDED = 10060,//不可以放弃重伤
    CAN_NOT_REFRESH_QUEST = 10061,

    //DRAGON
    NO_DRAGON_EQUIPMENT = 10062,   // 尚未装备龙甲
    MAKE_SURE_RELEASE_DRAGON = 10063,//确认放生龙
    MAKE_SURE_MODIFY_RANSOM = 10064,//修改赎回龙价格
    THE_RANSOM_IS_NOT_IN_LIMITED_AREA = 10065,//转让赎回必须在限定区域
    DRAGON_LEVEL_NOT_MATCH = 10067,//龙等级和苗圃等级不匹配
	MAX_OCCUPY_NUM			   = 10068,//已达本服战时占领上限
	MARCH_NUM_LIMIT			  = 10069,//行军槽已达上限
	CAMP_NUM_LIMIT			  = 10070,	//领地已达上限
    NO_ARMORSMITH = 10071,   // 没有铁匠铺  
	OCCUPY_NUM_LIMIT = 10072, // “已达占领野怪和圣地遗迹的总数上限”
    RELOAD_GAME = 10073,//重新登录
    HAVE_NO_SUCH_BUILDING = 10074,//没有该建筑
    HAVE_NO_EMPTY_PLACE = 10075,//没有空余名额
	RESEARCH_IS_STUDYING = 10076,
	BUILDING_IS_CONSTRUCTING = 10077,
	BUILDING_IS_UPDATING = 10078,
	RELIC_WAR_POSITION_ERROR = 10079,
    CARD_CAPACITY_OVERLOAD = 10083,		//卡片容量上限
    CARD_ABSORB_NOT_AVAILABLE = 10084,  //不达升级条件，无法吞噬
    CARD_CANT_FUSE = 10085,             //材料卡等级尚未达到10级，无法融合
    CARD_ALL_MAX = 10086,               //根据新的“容量最大值”进行提示
	IS_NOT_NUM				                   =	10087,		// 不是数字
	NO_DRAGON_BARRACK					       =	10088,		// 未建造龙巢
	NO_ENOUGH_DRAGON_BARRACK				   =	10089,		// 龙巢数值上限不够
	NO_DRAGON_LAB							   =	10090,		// 未建造龙研究所
	NO_DRAGON_FORGE							   =	10091,		// 未建造龙铁匠铺
	NO_DRAGON_MARKET						   =	10092,		// 未建造龙市场
	DARGON_FORGE_IS_BUILDING				   =	10093,		// 建造中
	SNAKE_HP_NOT_MEETED	= 10094,//血量不足，无法放生
    ITEM_FORGE = 10095,
    DISK_OVERLOAD = 10096,
    NO_SELECT_BASE = 10097,
    NOT_REACH_BUILD_BASE_LEVEL = 10098,
    NOT_REACH_TARGET_WILD_BASE_LEVEL = 10099,
    CAN_NOT_BUILD_MORE_BASE = 10100,
    REACH_BASE_UPPER_LIMIT = 10101,
    APPLE_NOT_INIT = 10102,
    APPLE_INIT_FAIL = 10103,
    APPLE_PURCHASE_FAIL = 10104,
    SERVER_PURCHASE_FAIL = 10105,
    REPRIAL_TROOP_FAIL = 10106,
    MAX_TROOP_NUM = 10107,
    MAX_MARCH_NUM = 10108,
    NO_ALLIANCE_MEMBER = 10109,
    APPLE_PURCHASE_CANCEL = 10110,
	/// <summary>
	/// The 20000 block starts here, and its numbers also have gaps, for example 20029 to 20054.
	/// </summary>
	TRANSPORT_COORD_INVALID   = 20000, // 将部队运送到不可驻守的土地当中
	ATTACK_COORD_INVALID      = 20001, // 准备攻击一块不具备占领价值的土地
	REASSIGN_COORD_INVALID    = 20002, // 重新整编时分配的部队和目的地不符
	REINFORCE_COORD_INVALID   = 20003, // 驻守目的地不能驻兵
	MOVE_CITY_COORD_INVALID   = 20004, // 迁城目的地不符
	KNIGHT_UNVAILABEL         = 20005, // 已经有征召令，没有配置指挥官
	PLAYER_NAME_EXIST         = 20006, // 存在同名玩家（做修改用户名的时候，判断新的用户名是否已经存在）
	TARGET_UNDER_PROTECT      = 20007, // 攻击目标在新手保护中
	RESOURCE_LACK             = 20008, // 资源不够造东西
	GEM_LACK                  = 20009, // 不够绿儿造东西
	TROOP_LACK                = 20010, // 不够兵造小分队
	MAIL_RECEIVER_INVALID     = 20011, // 写信的时候接受者没找到
	HAS_LOG_IN                = 20012, // 登录请求已经被处理过了
	POPULATION_LACK           = 20013, // 造兵出来没人口了
	ITEM_LACK                 = 20014, // 不够道具用
	ALLIANCE_NAME_EXIST       = 20015, // 重名联盟已经存在
	YOURSELF_UNDER_PROTECT    = 20016, // 自己在保护不能出去打
	GEM_SEQ_NO_INVALID        = 20017, // 支付 sequence号错误，充值存在问题
	CAN_NOT_LEAVE_ALLIANCE    = 20018, // 联盟申请没过期的时候不能离开联盟
	POPULATION_OVERLOAD       = 20019, // 人口超载了（修改了建筑属性）
	ALLIANCE_OVERLOAD         = 20020, // 联盟超员了
	HAPPYNESS_OVERLOAD        = 20021, // 幸福度不够
	KNIGHT_EXP_OVERLOAD       = 20022, // 指挥官经验溢出
	NO_DESTROY_ITEM           = 20023, // 没有和平加速器道具，无法将基地转换为和平基地
	PLAYER_NAME_RESERVED      = 20024, // 不能使用系统保留的名字
	TO_END_PEACE_TIME         = 20025, // 到达和平状态结束日期：由A->B状态检查引起
	NOT_IN_ALLIANCE           = 20026, // 不属于任何联盟
	THE_PALYER_IS_NOT_IN_ALLIANCE = 20027, // 目标玩家不在本联盟
	THE_ALLIANCE_NOT_EXIST	  =	20028, // 指定联盟不存在


	HAS_ALLIANCE_ALREADY      = 20029, // 已经属于某联盟
	NO_EMPTY_SPACE            = 20054, // 没有空闲空间

	ALLIANCE_CASTLE_LEVEL_LOWER5 = 20105, // 联盟球队徽章建造等级大于5级
	LOBBIE_ARE_OVER_FLOW =   20106, // 操作错误
	ALREADY_IN_RALLY_WAR =   20107, // 队长已发起联合攻击
	SURE_USE_ITEM =20116, // 使用道具前的确认
	DRAGON_FULL_HP = 20119, // 龙满血
	EQUIP_NOT_ENOUGH_PACKAGE_SLOT = 20128, // 装备容量不足
	SHUT_DOWN_FUNCTION = 20161, // 功能关闭
	DRAGON_HALL_CAPACITY_LIMIT = 20162, // 龙堂容量限制
	EQUIP_EVENT_LOAD_FAILED = 20163, // 获取装备事件信息失败
    /// <summary>
    /// These two members share a comment but hold different values, 20164 and 20165, so code
    /// comparing against one does not match the other.
    /// </summary>
    HAVE_NO_EQUIPMENT = 20164, // 没有可用装备
    NO_EQUIPMENT_AVAILABLE = 20165, // 没有可用装备
    NO_EQUIPMENT_PACKAGE = 20172, // 没有装备仓库
}

/**
 * @brief 任务类型
 */
public enum ETIMEQUESTTYPE : int
{
    /// <summary>
    /// BEGIN 0 and END 3 bracket the real types, so the check BEGIN &lt; t &amp;&amp; t &lt; END
    /// accepts exactly 1 and 2.
    /// </summary>
    EN_TIME_QUEST_TYPE_BEGIN = 0,
    EN_TIME_QUEST_TYPE_DAILY = 1,
    EN_TIME_QUEST_TYPE_ALLIANCE = 2,
    EN_TIME_QUEST_TYPE_END = 3,
};

/**
 * @brief 任务状态
 */
public enum ETIME_QUEST_STSTUS : int
{
    /// <summary>
    /// Statuses run 0 to 4 in declared order, so a default field value of 0 reads as UNKOWN.
    /// </summary>
    EN_TIME_QUEST_STATUS_UNKOWN = 0,
    EN_TIME_QUEST_STATUS_WAIT_START = 1,
    EN_TIME_QUEST_STATUS_RUNNING = 2,
    EN_TIME_QUEST_STATUS_FINISH = 3,
    EN_TIME_QUEST_STATUS_DONE = 4,
};

public enum EVENT_CLAIM_TYPE
{
    /// <summary>
    /// Only GOAL1 is numbered, so the rest follow in order: GOAL2 is 1, GOAL3 is 2, RANK is 3 and
    /// ALL is 4.
    /// </summary>
    GOAL1 = 0,          //进度1
    GOAL2,
    GOAL3,
    RANK,               //排行榜
    ALL                 //全部领取
};

/**
 * @brief 活动结算状态
 */
public enum EVENT_RESULT_STATUS
{
    NOT_CLAIM,      //未领取
    CLAIMED,        //已经领取
    NO_SELF_REWARD, //没有满足奖励
    NOT_JOIN        //玩家未参加此项活动
};

/**
 * @brief 活动状态
 */
public enum EVENT_STATUS
{
    /// <summary>
    /// INVALID is pinned at -1, and the rest count on from it: NOT_BEGIN 0, GOING 1, STATISTICS 2,
    /// END 3. A default-initialized field therefore reads NOT_BEGIN, not INVALID.
    /// </summary>
    INVALID = -1,
    NOT_BEGIN,      //未开始
    GOING,          //开始，未结束
    STATISTICS,     //统计
    END             //结束
}

/**
 * @brief 活动统计类型
 */
public enum EVENT_STAT_TYPE
{
    /// <summary>
    /// Numbering starts at 1, so GOAL is 2 and RANK_GOAL is 3. A default value of 0 matches no
    /// member.
    /// </summary>
    RANK = 1,              //排名统计
    GOAL,                  //目标统计
    RANK_GOAL              //目标排名统计
}

public enum EVENT_TYPE
{
    /// <summary>
    /// SOLO and ACLE take 1 and 2 implicitly after LIMIT's explicit 0.
    /// </summary>
    LIMIT = 0,      //限定活动
    SOLO, //个人
    ACLE //不发排名奖励
};

public struct EnCampBrief
{
    /// <summary>
    /// occupy_time is a long here but an int in EnCampDetail, so copying it between the two structs
    /// needs an explicit cast.
    /// </summary>
    public long occupy_time;
    public int camp_id;
    public string camp_name;
    public string player_name;
    public Coord coord;
    public int level;
    public long detect_time;
    public long key;                //驻扎行军的行为ID
    public int targetId;            //驻扎的我方城ID
    public int troopSize;           //部队种类数
    public string heroIconId;       //带队英雄图标
    public int score;               //行军战力
};

public struct EnCampDetail
{
    public string monster_name;
    public string monster_icon_id;
    public string monster_desc;
    public string player_icon_id;
    public Coord coord;
    public string player_name;
    public Coord respect_coord;
    public string alliance_tag;
    public string alliance_nick_name;
    public int alliance_join_status;
    public long detect_time;
    public int occupy_time;
    public List<TroopSize> monsterTroop;
    public string name;
    public string typeName;         //行军类型名
    public string stateName;        //行军状态名
    public long remainSecond;       //剩余秒数
    public long totalSecond;        //总秒数
    public Coord to_coord;          //驻扎的我方城坐标
    public string target_player_name;   //驻扎城的玩家名
    public string heroName;
    public string heroIconId;
    public int heroLv;
    public int score;               //行军战力
    public List<TroopSize> troopList;
};
