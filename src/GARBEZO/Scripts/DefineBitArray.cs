/// <summary>
/// BEGIN and SELF_ACTIVE share the value 0. END is one past the last relation, so a loop from BEGIN
/// while below END visits the four relations 0 to 3.
/// </summary>
public enum ACTION_RELATION
{
    BEGIN = 0,
    SELF_ACTIVE = 0,   //我发起的
    SELF_PASSIVITY = 1,    //我收到的
    ALLIANCE_ACTIVE = 2,   //我盟友的发起的
    ALLIANCE_PASSIVITY = 3,    //我盟友收到的
    END = 4,
}

public enum ALLIANCE_JOIN_FLITER_TYPE
{
    VERIFY,
    NO_VERIFY,
    ALL
}

public enum ANIM_PREFAB_TYPE
{
    BIRD,
    CLOUD
}

/// <summary>
/// Members take implicit values from 0 in declaration order. Inserting or reordering an entry
/// shifts every later value, including END_OF_BUFF_TYPE.
/// </summary>
public enum BUFF_TYPE
{
	FUEL_PRODUCTION,
    OIL_PRODUCTION ,
    IRON_PRODUCTION ,
    CASH_PRODUCTION ,
    COMMON_RESOURCE_CAPACITY, //普通资源容量
    COMMOM_RESOURCE_PROTECT_LIMIT,	//普通资源保护上限
    TITANIUM_PRODUCTION ,
    URANIUM_PRODUCTION ,
    TITANIUM_CAPACITY,  //钛矿容量
    URANIUM_CAPACITY   ,        //铀矿容量
    TITANIUM_PROTECT_LIMIT,     //钛矿保护上限
    URANIUM_PROTECT_LINIT,      //铀矿保护上线
    BUILDING_SPEED,             //建造速度
    RESEARCH_SPEED,      //研发速度
    TROOP_GROUND_TRAIN_SPEED ,      //陆军训练速度
    TROOP_AIR_TRAIN_SPEED   ,       // 空军训练速度
    TROOP_MECHA_TRAIN_SPEED ,     //机甲训练速度
	TROOP_GROUND_HEAL_SPEED,    //陆军治疗速度
	TROOP_AIR_HEAL_SPEED,       // 空军治疗速度
	TROOP_MECHA_HEAL_SPEED,		//机甲治疗速度
	REDUCE_GROUND_TRAIN_CONSUM,	//陆军训练时消耗减少
	REDUCE_AIR_TRAIN_CONSUM,	//空军训练时消息减少
	REDUCE_MECHA_TRAIN_CONSUM,	//机甲训练时消息减少
    TROOP_GROUND_ATTACK,        //陆军攻击
    TROOP_GROUND_LIFE,          //陆军生命
    TROOP_AIR_ATTACK,           //空军ATTACK
    TROOP_AIR_LIFE,             //空军生命
    TROOP_MECHA_ATTACK,         //机甲ATTACK
    TROOP_MECHA_LIFE,           //机甲生命
    ARM_KIND_1_ATTACH_LIFE,     //部队类型1，当前为重卡(突击兵)
    ARM_KIND_2_ATTACH_LIFE,     //突击兵(火箭兵)
    ARM_KIND_3_ATTACH_LIFE,     //火箭兵(玩家配置)
    ARM_KIND_4_ATTACH_LIFE,     //玩家配置(玩家配置)
    ARM_KIND_5_ATTACH_LIFE,     //自动扩展
    ARM_KIND_6_ATTACH_LIFE,		//自动扩展
    ARM_KIND_7_ATTACH_LIFE,		//自动扩展
    ARM_KIND_8_ATTACH_LIFE,		//自动扩展
    ARM_KIND_9_ATTACH_LIFE,     //自动扩展
    ARM_KIND_10_ATTACH_LIFE,    //自动扩展
    ARM_KIND_11_ATTACH_LIFE,    //自动扩展
    ARM_KIND_12_ATTACH_LIFE,    //自动扩展    
    ARM_KIND_13_ATTACH_LIFE,    //自动扩展
    ARM_KIND_14_ATTACH_LIFE,    //自动扩展
    ARM_KIND_15_ATTACH_LIFE,    //自动扩展
    ARM_KIND_16_ATTACH_LIFE,    //自动扩展
	TROOP_LOAD,		//单个部队的载重
	TROOP_MARCH_SPEED,	//部队的行军速度
	REDUCE_TROOP_GROUND_UPKEEP,	//陆军维护费减
	REDUCE_TROOP_AIR_UPKEEP,			//空军维护费减
	REDUCE_TROOP_MECHA_UPKEEP,    //机甲维护费减
    ALL_RESOURCE_PRODUCTION   ,         //所有资源产量
    ALL_RESOURCE_CAPACITY,              //所有资源容量
    ALL_RESOURCE_PROTECT_LIMIT,         //所有资源保护上限
    ALL_TROOP_TRAIN_HEAL_SPEED,         //兵种训练治疗加速
    REDUCE_ALL_TROOP_TRAIN_CONSUM,      //所有训练消耗减少
    ALL_TROOP_ATTACK,                   //兵种攻击
    ALL_TROOP_LIFE,                     //兵种血量
    REDUCE_ALL_TROOP_UPKEEP,            //兵种维护费减少
    INCREASE_MARCH_TROOP_SIZE,          //行军人数提升
    PEACE_TIME,
    INCREASE_COLLECT_SPEED,
    /// <summary>
    /// Must stay last. Its value equals the number of buff types above it, so it can serve as a
    /// count or loop bound.
    /// </summary>
    END_OF_BUFF_TYPE,
}


/// <summary>
/// Values are explicit and not contiguous. The main buildings run 0 to 19, NUM is 25 rather than
/// the number of named entries, and the SUB_ ids sit apart at 117 to 124.
/// </summary>
public enum BUILDING_ID : int
{
    MAIN_BASE       =   0,  //主基地
    SUB_BASE        =   1,  //次基地
    FACTORY         =   2,  //工厂
    HOUSE           =   3,  //住房
    RESEARCH        =   4,  //研发
    WATCH_TOWER     =   5,  //瞭望塔
    EMBASSY         =   6,  //大使馆
    HOSPITAL        =   7,  //医院
    WAREHOUSE       =   8,  //仓库
    RALLY_FIELD     =   9,  //集结场
    FUEL_MINE       =   10, //汽油
    OIL_MINE        =   11, //石油
    IRON_MINE       =   12, //钢铁
    CASH_MINE       =   13, // 钞票
    URANIUM_MINE    =   14, // 铀矿
    TITANNIUM_MINE  =   15, // 钛矿
    ALTAR           =   16, //祭坛
    INN             =   17, //驿站
    HERO_HALL       =   18, //英雄厅，标记领主技能
    WALL            =   19, //城墙
    NUM             =   25,

    SUB_FACTORY     = 117,
    SUB_HOUSE       = 118,
    SUB_FUEL_MINE   = 119,
    SUB_OIL_MINE    = 120,
    SUB_IRON_MINE   = 121,
    SUB_CASH_MINE   = 122,
    SUB_URANIUM_MINE = 123,
    SUB_TITANNIUM_MINE= 124,
}

/// <summary>
/// Values are explicit and have gaps: 1, 9 to 14 and 24 to 29 are among the unused numbers. This
/// enum cannot act as a dense array index, and each number must be kept when entries are added or
/// moved.
/// </summary>
public enum BUILD_FACTOR
{
    FREE_TIME                   = 0,    //build free time

    RESOURCE_PLACE_OPEN         = 2,    //build resource place open number
    SUB_BASE_LIMIT              = 3,    //sub base limit
    ARMY_SIZE_LIMIT             = 4,    //an array size limit
    SOLDIER_NUM_LIMIT           = 5,    //one soldier number limit
    REINFORCE_SIZE_LIMIE        = 6,    //reinforce max number limit
    REINFORCE_MARCH_SPEED       = 7,    //reinforce march speed
    ALLIANCE_HELP_NUM           = 8,    //alliance help number limit

    INCREASE_MAIN_TRAIN_SPEED   = 15,   //main base train speed
    INCREASE_MAIN_POPULATION    = 16,   //main base population up limie
    INCREASE_HOSPITAL_CONTAIN   = 17,   //hospital contain
    INCREASE_MAIN_FUEL_PRODUCTION    = 18,   //fuel production
    INCREASE_MAIN_OIL_PRODUCTION     = 19,   //oil produciton
    INCREASE_MAIN_IRON_PRODUCTION    = 20,   //iron production
    INCREASE_MAIN_CASH_PRODUCTION    = 21,   //cash production
    INCREASE_MAIN_URANIUM_PRODUCTION = 22,   //uranium production
    INCREASE_MAIN_TITANIUM_PRODUCTION = 23,   //titanium production

    INCREASE_SUB_TRAIN_SPEED    = 30,   //sub base train speed
    INCREASE_SUB_POPULATION     = 31,   //sub base population up limit
    INCREASE_SUB_FUEL_PRODUCTION    = 32,   //fuel production
    INCREASE_SUB_OIL_PRODUCTION     = 33,   //oil produciton
    INCREASE_SUB_IRON_PRODUCTION    = 34,   //iron production
    INCREASE_SUB_CASH_PRODUCTION    = 35,   //cash production
    INCREASE_SUB_URANIUM_PRODUCTION    = 36,   //uranium production
    INCREASE_SUB_TITANIUM_PRODUCTION    = 37,   //titanium production

    DECREASE_REVIVE_GEM         = 46,   //decrease altar skill revive cost gem
    DECREASE_REVIVE_RESOURCE    = 47,   // decrease altar skill revive cost resource

    MAIN_BASE_DEFENCE_NUN       = 48,
	SUB_BASE_DEFENCE_NUM		= 49,
    INCREASE_BASE_MARCH_SPEED   = 62,
    MAIN_BASE_OUTSIDE           = 64,
    MAIN_BASE_INSIDE            = 65,
};
