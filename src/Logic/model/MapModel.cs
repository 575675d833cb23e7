/*
 * Keeps a client-side cache of world-map tiles, divided into 5×5-tile blocks, plus the march
 * actions the server reports near those blocks. Request works out which blocks a view rectangle
 * covers and asks the server only for blocks that are neither cached nor timed. Save files each
 * returned tile into its block's node, records a receive time per block, and schedules a timer for
 * each reported action. GetTile reads the cache and falls back to a tile built locally from the
 * lake table when the block or tile is missing. Blocks leave the cache by age (MAP_LIVE_TIME), by
 * distance once MAX_MAP_CASH is exceeded, or through Fresh. Their action ids go onto a pending
 * list that DeleteTask empties later.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// A value type holding one tile, filled either by ParseMapTileBase from server JSON or by
/// LocalMapTile. The read-only properties below give other code fixed names for the raw fields.
/// </summary>
public struct MapTileBase
{
    public int tile_id;
    public int tile_type;
    public int wild_type;
    public Coord coord;
    public int resource_type;
    public int ext_value;
    public int locale_sub_type;
    public int fortress_type;
    public string tile_name;
    public long morale;
    public int alliance_whiteflag_stype;
    public int alliance_key;
    public string alliance_name;
    public int url_key;
    public int owner_alliance_key;
    public string owner_alliance_code;
    public int province_id;
    public string age_icon;
    public long icon_res;
    public int owner_type;
    public string forlog_name_key;
    public string icon_name;
    public bool is_resource_tile;
    public bool owner_lord;
    public int player_level;
    public long res_left_amount;
    public long res_total_amount;
    public long end_time;
    public long alliance_hornor;
    public long speed;
    public string resource_name;
    public bool is_hot;
    public WildBase wild_base;
    /// <summary>
    /// True only after ParseMapTileBase reads a valid "basic" array, or when LocalMapTile builds a
    /// non-mountain tile. GetTile treats false as a cache miss and builds a local tile instead.
    /// </summary>
    public bool is_valid;

    public void Log()
    {
        Debuger.Log(tile_id +" , "+((SVR_WILD_TYPE)tile_type)
             +"  , "+((CLNT_WILD_TYPE)wild_type)
             +" , "+((WILD_STATE)fortress_type)
             +" , "+tile_name
             +" , "+alliance_whiteflag_stype
             +" , "+alliance_name
             +" , "+url_key
             +" , "+owner_alliance_key
             +" , "+owner_alliance_code
             +" , "+age_icon);
    }

    // 地块提示（MapTipView/MapTipCtl）读的值
    public int mapTileType { get { return tile_type <= (int)SVR_WILD_TYPE.TITANIUM ? (int)CLNT_WILD_TYPE.RESOURCE_STATION : (tile_type == (int)SVR_WILD_TYPE.CITY || tile_type == (int)SVR_WILD_TYPE.SUB_CITY ? (int)CLNT_WILD_TYPE.CITY : (int)CLNT_WILD_TYPE.NORMAL); } }
    public int wildnessType { get { return tile_type; } }
    public int playerRel { get { return owner_type; } }                 //TILE_BELONG_TYPE
    /// <summary>
    /// A resource type is reported only while the tile has a positive total amount, so a depleted
    /// or non-resource tile reads as NORMAL.
    /// </summary>
    public int limitedType { get { return res_total_amount > 0 ? resource_type : (int)CLNT_WILD_TYPE.NORMAL; } }
    /// <summary>
    /// Scans map_task for an action whose forlog_action_coord equals this tile's id. Any nonzero
    /// action_id counts as war.
    /// </summary>
    public bool hasWar { get { return MapModel.GetMapTaskDetail(tile_id).action_id != 0; } }
    public string name { get { return tile_name; } }
    public int macroDataId { get { return locale_sub_type; } }          //等级
    public string resName { get { return resource_name; } }
    public int resLevel { get { return locale_sub_type; } }
    public string iconAtlas { get { return icon_name; } }
    public string playerName { get { return alliance_name; } }          //basic[8]: 占领的玩家
    public int playerLv { get { return alliance_key; } }                //basic[7]: 其等级
    public long force { get { return morale; } }                        //basic[5]: 战力
    public int playerGuildId { get { return owner_alliance_key; } }
    public string GuildName { get { return owner_alliance_code; } }
    public string requirement { get { return forlog_name_key; } }
    public int requireLevel { get { return player_level; } }
    public int econType { get { return speed > 0 ? 1 : 0; } }           //1: 按时产出
    /// <summary>
    /// Integer percentage of resource left, with 0 when the total is not positive so the division
    /// never sees zero. Example: left 250 of total 1000 gives 250*100/1000 = 25.
    /// </summary>
    public long baseExtProduce { get { return res_total_amount > 0 ? res_left_amount * 100 / res_total_amount : 0; } }
    public long resRemainSupply { get { return res_left_amount; } }
    /// <summary>
    /// Always the current game time, not a value stored on the tile, so anything reading the
    /// remaining supply sees it as sampled now.
    /// </summary>
    public long resSupplyTimestamp { get { return TimerManager.GameTime(); } }
    public long resPerHourProduceRate { get { return speed; } }
    public bool resRemainValid { get { return speed > 0 || end_time > 0; } }                    //有产出速度或结束时间：每秒更新
    public long resRemainTime { get { return end_time; } }
}

public class MapModel
{
    /// <summary>
    /// Maps block id to MapCacheNode (tile_data keyed by tile id, req_time, action_ids). It is a
    /// non-generic Hashtable, so every read casts.
    /// </summary>
    static Hashtable map_cache = new Hashtable();
    /// <summary>
    /// The rectangle from the latest Request call, in tile coordinates.
    /// </summary>
    static MapArea current_request_area;
    /// <summary>
    /// Block id to the game time the block's data last arrived. EliminateCache() uses it for
    /// age-based expiry, and Request skips any block that has an entry.
    /// </summary>
    static Dictionary<int, long> map_req_time = new Dictionary<int, long>();
    /// <summary>
    /// Actions reported in map_action_list, keyed by action_id. Each one has a timer that clears it
    /// through DeleteTaskCallBack.
    /// </summary>
    static Dictionary<long, ActionDetail> map_task = new Dictionary<long, ActionDetail>();
    static int max_tile_level = 0;
    /// <summary>
    /// Action ids waiting to be removed from map_task. They are only removed when DeleteTask runs,
    /// in Save or FailCallBack.
    /// </summary>
    static BetterList<long> optional_del_task = new BetterList<long>();
    /// <summary>
    /// Request session id to the block ids that request asked for. An entry is consumed by Save, or
    /// dropped by RequestOver on failure or abandon.
    /// </summary>
    static Dictionary<float, List<int>> wait_req_block = new Dictionary<float, List<int>>();
    /// <summary>
    /// Tiles parsed by the most recent Save. The list is cleared at the start of each Save and
    /// exposed through GetChangedMapList.
    /// </summary>
    static BetterList<MapTileBase> map_changed_tile = new BetterList<MapTileBase>();
    /// <summary>
    /// Reused scratch list for age-based eviction. Its size is reset at the start of each
    /// EliminateCache() call.
    /// </summary>
    static BetterList<int> optional_del_map = new BetterList<int>();

    public static void TestGet()
    {
        // Fixed sample coordinate. GetTile may return a locally built tile, so is_valid can still
        // be false here, for example when the local tile is a mountain.
        MapTileBase tile = GetTile(new Coord(){x = 674, y = 458});
        if(tile.is_valid)
        {
            tile.Log();
        }
        else 
        {
            Debug.LogError("invalid tile");
        }
    }

    /// <summary>
    /// Resets the cache, the current area, pending sessions, request times, tasks and MapCreater
    /// state. Returns 0 unconditionally.
    /// </summary>
    public static int Init()
    {
        map_cache = new Hashtable();
        current_request_area = new MapArea();
        wait_req_block.Clear();
        map_req_time.Clear();
        map_task.Clear();
        MapCreater.Clear();
        return 0;
    }

    public static void RequestMapSeeds()
    {
    }

    public static void RequestFailed(string error)
    {
    }

    /// <summary>
    /// Gives the server-style terrain type of a position without server data. Water plains return
    /// the fixed code 1002. Otherwise the type comes from the server's lake table, or is chosen at
    /// random when that table is absent, so results then differ from call to call.
    /// </summary>
    public static int GetTileTypeByPos(int x, int y)
    {
        if (MapCreater.CheckIsWaterPlain(x, y) && MapCreater.GetWaterType(x,y) != string.Empty)
        {
            return 1002;
        }

        DataTable data = DataManager.GetTable(UserData.GetServerId()+ "_lake_bytes_map");
        if (data == null || data.json == null)
        {
            int random_type = UnityEngine.Random.Range(0, 6);
            random_type = NormalTypeToSvrType(random_type);
            return random_type;
        }

        // Converts the 1-based coordinate to a 0-based table index clamped to 0..799. Example: x=1
        // gives 0, x=0 gives -1 and is then raised to 0, and any x of 799 or more gives 799.
        x = x >= 799 ? 799 : x-1;
        y = y >= 799 ? 799 : y-1;
        x = x < 0 ? 0 : x;
        y = y < 0 ? 0 : y;

        // The two table values plus both indices, reduced mod 6. Example: table values 5 and 3 at
        // x=2, y=3 give (5+3+2+3)%6 = 1, which NormalTypeToSvrType maps to PLAIN.
        int map_type = ((int)data.json["x_s"][x].longNumber 
                     +(int)data.json["y_s"][y].longNumber 
                     + x + y) % 6;
        map_type = NormalTypeToSvrType(map_type);
        return map_type;
    }

    /// <summary>
    /// Maps a 0..5 bucket to a terrain type, with PLAIN taking two buckets (1 and 2) and so twice
    /// the share. Values outside 0..5 fall through the switch unchanged.
    /// </summary>
    static int NormalTypeToSvrType(int type)
    {
        switch(type)
        {
            case 0:
                {
                    type = (int)SVR_WILD_TYPE.GLASSLAND;
                    break;
                }
            case 1:
            case 2:
                {
                    type = (int)SVR_WILD_TYPE.PLAIN;
                    break;
                }
            case 3:
                {
                    type = (int)SVR_WILD_TYPE.HILL;
                    break;
                }
            case 4:
                {
                    type = (int)SVR_WILD_TYPE.WOOD;
                    break;
                }
            case 5:
                {
                    type = (int)SVR_WILD_TYPE.MOUNTAIN;
                    break;
                }
        }
        return type;
    }

    //保证同一个坐标的服务器一定是用同一个随机的结果
    public static int GetTileLocalSubType(Coord coord, int top)
    {
        // Uses the same lake table and clamping as GetTileTypeByPos, so one server and coordinate
        // always give the same result. Output is in 1..top, and top must be positive because it is
        // a modulus.
        DataTable data = DataManager.GetTable(UserData.GetServerId()+ "_lake_bytes_map");
        if (data == null || data.json == null)
        {
            // With no table, every coordinate gets the same value, taken from the server id.
            // Example: server 7 with top 3 gives 7%3+1 = 2.
            return UserData.GetServerId() % top + 1;
        }

        int x = coord.x >= 799 ? 799 : coord.x-1;
        int y = coord.y >= 799 ? 799 : coord.y-1;
        x = x < 0 ? 0 : x;
        y = y < 0 ? 0 : y;
        return (System.Math.Abs(((int)data.json["x_s"][x].longNumber 
                             - (int)data.json["y_s"][y].longNumber) 
                             + UserData.GetServerId()) % top) + 1;
    }

    /// <summary>
    /// Empties request times and cached blocks, and queues every known action for deletion.
    /// map_task itself only shrinks at the next DeleteTask.
    /// </summary>
    public static int ClearCache()
    {
        map_req_time.Clear();
        map_cache.Clear();
        AddAllTaskToDel();
        Debuger.LogError("[ClearCache map].");
        return 0;
    }

    /// <summary>
    /// Must be given the view bounds with left ≤ right and top ≤ bottom, otherwise no blocks are
    /// covered. Expired blocks are evicted first, so they count as missing and are asked for again
    /// in this same call.
    /// </summary>
    public static int Request(int left, int right, int top, int bottom)
    {
        EliminateCache();

        current_request_area.left   = left;
        current_request_area.right  = right;
        current_request_area.top    = top;
        current_request_area.bottom = bottom;
        
        Debuger.LogWarning("request map=" + left + "," + top + "," + right + "," + bottom);

        List<int> blcoks = GetCoverBlockList(current_request_area);
        List<int> req_blocks = new List<int>();

        int map_block_id;
        string location  = string.Empty;
        MapArea block_info = new MapArea();
        for (int i = 0; i < blcoks.Count;i++ )
        {
            map_block_id = blcoks[i];
            // A block is fetched only if it has no receive time and no cache entry. Blocks already
            // loaded are never asked for again until they are evicted or freshed.
            if (!map_req_time.ContainsKey(map_block_id)
                && !map_cache.ContainsKey(map_block_id))
            {
                block_info = GetBlockArea(map_block_id);
                
                if (location != string.Empty)
                {
                    location += ";";
                }

                // Each block is sent as "left,right,top,bottom", joined by ";". Example: block
                // 14694 becomes "671,675,456,460".
                location += block_info.left + ","
                    + block_info.right + ","
                    + block_info.top + ","
                    + block_info.bottom;

                req_blocks.Add(map_block_id);
            }
        }

        // When every covered block is already present, no network call is made and no session is
        // registered.
        if (location != string.Empty)
        {
            MdNetParam param = new MdNetParam(Const.s_x_request_url, "map_get", 4, false, true);
            param.AddParam("key0", location);

            param.over_callback = new Callback<NetParam>(FailCallBack);
            param.abandon_callback = new Callback<NetParam>(AbabdonCallBack);
            // The session id is remembered so Save knows which blocks this reply covers. Save can
            // then stamp them even when the server sends no tiles for some of them.
            wait_req_block.Add(param.session_id, req_blocks);
            NetProtocol.AsyncRequest(param);
        }

        return 0;
    }

    /// <summary>
    /// Forces a block to be fetched again on the next Request. It drops the block's receive time
    /// and, if the block is cached, queues its action ids for deletion and removes the block. A
    /// block that is not cached has only its time cleared.
    /// </summary>
    public static int Fresh(int x, int y)
    {
        int block_id = GetBlock(x, y);
        if (map_req_time.ContainsKey(block_id))
        {
            map_req_time.Remove(block_id);
        }

        if (map_cache == null || !map_cache.ContainsKey(block_id))
        {
            return 0;
        }

        CheckAndAddToDelete(block_id);
        RemoveMapBlock(block_id);
        
        Debug.LogError("[Fresh map]:" + x + "," + y);
        return 0;
    }

    public static int Fresh(Coord coord)
    {
        int x = coord.x;
        int y = coord.y;
        Fresh(x, y);
        return 0;
    }


    public static int Fresh(int coord_id)
    {
        // Treats the argument as a tile id and turns it into a coordinate before freshing.
        Coord pos = CityModel.IdToCoord(coord_id);
        int x = pos.x;
        int y = pos.y;
        Fresh(x, y);
        return 0;
    }

    /// <summary>
    /// 请求地图失败
    /// </summary>
    public static void FailCallBack(NetParam param)
    {
        // On failure, pending action deletions are flushed too. On abandon they stay queued.
        RequestOver(param);
        DeleteTask();
    }

    public static void AbabdonCallBack(NetParam param)
    {
        RequestOver(param);
    }

    static void RequestOver(NetParam param)
    {
        if (wait_req_block.ContainsKey(param.session_id))
        {
            wait_req_block.Remove(param.session_id);
        }
    }

    /// <summary>
    /// Handles a map reply. Order matters: actions are first grouped by block, then queued
    /// deletions are applied, then the requested blocks are stamped, then tiles are cached, and
    /// only then are new actions added to map_task. Adding them last means DeleteTask here cannot
    /// remove the actions this reply just delivered.
    /// </summary>
    public static int Save(NetParam param, JSONObject data)
    {
        // Block id to the action ids that start or end in it. Both the target block and the source
        // block get the action. The list becomes the action_ids of any node rebuilt below, so
        // Fresh or eviction of either block later queues the action for deletion.
        Dictionary<int, List<long>> unoptional = new Dictionary<int,List<long>> ();
       
        if(data.HasField("map_action_list"))
        {
            JSONObject action_list = data["map_action_list"];
            for(int i = 0;i < action_list.list.Count;i++)
            {
                // Entries whose JSON type is 0 are skipped here, in the tile loop, and in the
                // timer loop below.
                if((int)action_list[i].type == 0)
                {
                    continue;
                }
                ActionDetail unoptional_task = ActionModel.ParseActionDetail(action_list[i]);
                int block_key = GetBlock(CityModel.IdToCoord(unoptional_task.target_id));
                if(unoptional.ContainsKey(block_key))
                {
                    unoptional[block_key].Add(unoptional_task.action_id);
                }
                else
                {
                    List<long> action_ids = new List<long>();
                    action_ids.Add(unoptional_task.action_id);
                    unoptional.Add(block_key,action_ids);
                }

                block_key = GetBlock(unoptional_task.source_coord);
                if(unoptional.ContainsKey(block_key))
                {
                    unoptional[block_key].Add(unoptional_task.action_id);
                }
                else
                {
                    List<long> action_ids = new List<long>();
                    action_ids.Add(unoptional_task.action_id);
                    unoptional.Add(block_key,action_ids);
                }
            }
        }

        DeleteTask();

        // 保存地图块信息
        if (wait_req_block.ContainsKey(param.session_id))
        {
            List<int> blocks = wait_req_block[param.session_id];
            int block;
            for (int i = 0; i < blocks.Count; i++)
            {
                block = blocks[i];
                if (map_req_time.ContainsKey(block))
                {
                    map_req_time.Remove(block);
                }
                // Every block the request asked for is stamped, even one with no tiles in the
                // reply, so Request will not ask for it again until it expires.
                map_req_time.Add(block, TimerManager.GameTime());
            }
            wait_req_block.Remove(param.session_id);
        }

        // 保存瓦片信息
        JSONObject list = data["list"];
        Hashtable tile_hash;
        int tile_id;
        MapTileBase tile_base;
        // Bounding box of the changed coordinates, started at inverted extremes so the first tile
        // sets both corners.
        Coord min_change = new Coord(10000,10000);
        Coord max_change = new Coord(0,0);

        int count = 0;
        count = (int)list.list.Count;
        map_changed_tile.Clear();
        for (int i = 0; i < list.list.Count;i++ )
        {
            if ((int)list[i].type == 0)
            {
                continue;
            }
            tile_base = ParseMapTileBase(list[i]);
            map_changed_tile.Add(tile_base);
            int map_block_id = GetBlock(tile_base.coord.x,tile_base.coord.y);
            if(map_req_time.ContainsKey(map_block_id))
            {
                map_req_time.Remove(map_block_id);
            }
            map_req_time.Add(map_block_id,TimerManager.GameTime());

            // Eviction is given the block about to be filled. It does nothing if that block is
            // already cached, so only a new block can push out the farthest one.
            EliminateCache(map_block_id);
            tile_id = tile_base.tile_id;
            if(min_change.x > tile_base.coord.x)
            {
                min_change.x = tile_base.coord.x;
            }
            if(min_change.y > tile_base.coord.y)
            {
                min_change.y = tile_base.coord.y;
            }
            
            if(max_change.x < tile_base.coord.x)
            {
                max_change.x = tile_base.coord.x;
            }
            if(max_change.y < tile_base.coord.y)
            {
                max_change.y = tile_base.coord.y;
            }

            // An existing block keeps its other tiles. The one tile is replaced, and the node is
            // rebuilt with a fresh req_time. Its action_ids are replaced by this reply's list for
            // the block, or by an empty list, so action ids from earlier replies no longer belong
            // to it.
            if (map_cache.ContainsKey(map_block_id))
            {
                tile_hash = ((MapCacheNode)map_cache[map_block_id]).tile_data;
                if (tile_hash.ContainsKey(tile_id))
                {
                    tile_hash.Remove(tile_id);
                }
                ((MapCacheNode)map_cache[map_block_id]).tile_data.Add(tile_id, tile_base);
                MapCacheNode nd = new MapCacheNode();
                nd.tile_data = ((MapCacheNode)map_cache[map_block_id]).tile_data;
                nd.req_time = TimerManager.GameTime();
                if(unoptional.ContainsKey(map_block_id))
                {
                    nd.action_ids = unoptional[map_block_id];
                }
                else
                {
                    nd.action_ids = new List<long>();
                }
                RemoveMapBlock(map_block_id);
                map_cache.Add(map_block_id, nd);
            }
            else 
            {
                tile_hash = new Hashtable();
                tile_hash.Add(tile_id, tile_base);
                MapCacheNode nd = new MapCacheNode();
                nd.tile_data = tile_hash;
                if(unoptional.ContainsKey(map_block_id))
                {
                    nd.action_ids = unoptional[map_block_id];
                }
                else
                {
                    nd.action_ids = new List<long>();
                }
                nd.req_time = TimerManager.GameTime();
                map_cache.Add(map_block_id, nd);
            }
        }

        if(data.HasField("map_action_list"))
        {
            JSONObject action_list = data["map_action_list"];

            for(int i = 0;i < action_list.list.Count;i++)
            {
                if((int)action_list[i].type == 0)
                {
                    continue;
                }
                ActionDetail action = ActionModel.ParseActionDetail(action_list[i]);
                List<ActionDetail> locals = ActionModel.GetMarchList(-1);
                // Only action types 0, 1 and -1 are tracked. The inner loop leaves exist true only
                // when the action_id is absent from ActionModel's march list, so only such actions
                // get a timer.
                if(action.action_type == 0 || action.action_type == 1 || action.action_type == -1)
                {
                    bool exist = true;
                    for(int j = 0;j < locals.Count;j++)
                    {
                        if(locals[j].action_id == action.action_id)
                        {
                            exist = false;
                            break;
                        }
                    }
                    if(exist)
                    {
                        if(map_task.ContainsKey(action.action_id))
                        {
                            map_task.Remove(action.action_id);
                        }
                        // The timer fires at the action's finishTime with up to 4 of delay,
                        // passing action_id → action to DeleteTaskCallBack. A duplicate id
                        // replaces the stored entry, but the earlier timer is not cancelled here.
                        TimerInfo timer = new TimerInfo(action.finishTime, null, -1);
                        timer.max_delayed_time = 4;
                        timer.func = DeleteTaskCallBack;
                        timer.AddParam(action.action_id,action);
                        TimerManager.AddTimer(timer);
                        map_task.Add(action.action_id,action);
                    }
                }
            }
        }
        return 0;
    }
    
    /// <summary>
    /// When an action ends, its id is queued for deletion and the blocks holding its target and its
    /// logged coordinate are freshed, so the next Request reloads them. The broadcast has listeners
    /// ask again. Ids no longer in map_task are ignored.
    /// </summary>
    static void DeleteTaskCallBack(Hashtable p)
    {
        foreach(DictionaryEntry d in p)
        {
            if(map_task.ContainsKey((long)d.Key))
            {
                ActionDetail action = map_task[(long)d.Key];
                if(!optional_del_task.Contains(action.action_id))
                {
                    optional_del_task.Add(action.action_id);
                }
                Fresh(action.target_id);
                Fresh(action.forlog_action_coord);
                MsgManager.Broadcast("system:action_logic_get_map",new Hashtable());
            }
        }
    }

    public static BetterList<MapTileBase> GetChangedMapList()
    {
        return map_changed_tile;
    }

    public static Dictionary<long, ActionDetail> GetMapTask()
    {
        return map_task;
    }

    /// <summary>
    /// Returns an ActionDetail whose action_id is ECK_INVALID when the id is unknown. Callers
    /// should check the id, not null.
    /// </summary>
    public static ActionDetail GetMapMarchTask(long action_id)
    {
        ActionDetail detail = new ActionDetail();
        detail.action_id = ActionDetail.ECK_INVALID;
        if(map_task.ContainsKey(action_id))
        {
            detail = map_task[action_id];
        }
        return detail;
    }

    /// <summary>
    /// Scans every task. If several share the tile, the one found last in the dictionary's order
    /// wins. When none matches, a freshly constructed ActionDetail comes back.
    /// </summary>
    public static ActionDetail GetMapTaskDetail(int tile_id)
    {
        ActionDetail detail = new ActionDetail();
        foreach(KeyValuePair<long ,ActionDetail> item in map_task)
        {
            ActionDetail action = item.Value;
            if(action.forlog_action_coord == tile_id)
            {
               detail = action;
            }
        }
        return detail;
    }

    /// <summary>
    /// Age-based eviction. Keys are collected first and removed in a second pass, because the
    /// dictionary cannot change while it is being enumerated. Evicted cached blocks have their
    /// action ids queued for deletion.
    /// </summary>
    static int EliminateCache()
    {
        optional_del_map.size = 0;
        foreach (KeyValuePair<int, long> node in map_req_time)
        {
            if (TimerManager.GameTime() - node.Value > Const.MAP_LIVE_TIME)
            {
                Debug.LogWarning("abandon by time: " + node.Key);
                optional_del_map.Add(node.Key);
            }
        }

        for (int i = 0; i < optional_del_map.size; i++)
        {
            map_req_time.Remove(optional_del_map[i]);
            if (map_cache.Contains(optional_del_map[i]))
            {
                CheckAndAddToDelete(optional_del_map[i]);
                RemoveMapBlock(optional_del_map[i]);
            }
        }
        return 0;
    }

    /// <summary>
    /// Size-based eviction. Once the cache holds more than MAX_MAP_CASH blocks and the incoming
    /// block is new, the block whose centre lies farthest from it is removed. Because the
    /// comparison is &gt;=, a tie goes to the block seen later. Its action ids are not queued.
    /// </summary>
    static int EliminateCache(int block)
    {
        if (map_cache.Count <= Const.MAX_MAP_CASH)
        {
            return 0;
        }

        if (map_cache.ContainsKey(block))
        {
            return 0;
        }

        int node_block;
        int optimal = 0;
        float max_dis = 0, dis = 0;
        foreach (DictionaryEntry node in map_cache)
        {
            node_block = (int)node.Key;
            dis = BlockDistance(block, node_block);
            if (dis >= max_dis)
            {
                max_dis = dis;
                optimal = node_block;
            }
        }

        RemoveMapBlock(optimal);

        if (map_req_time.ContainsKey(optimal))
        {
            map_req_time.Remove(optimal);
        }
        else
        {
            Debug.LogError("map cache error. not in load hash:" + optimal);
        }

        return 0;
    }

    /// <summary>
    /// 清除
    /// </summary>
    /// <param name="need_com_cache"></param>
    static void RemoveMapBlock(int need_com_cache)
    {
        if (map_cache.Contains(need_com_cache))
        {
            map_cache.Remove(need_com_cache);
        }
    }

    /// <summary>
    /// Queues a cached block's action ids for deletion, skipping ids already queued. A block that
    /// is not cached adds nothing.
    /// </summary>
    static void CheckAndAddToDelete(int block)
    {
        if (map_cache.Contains(block))
        {
            MapCacheNode node = (MapCacheNode)map_cache[block];
            for (int i = 0; i < node.action_ids.Count; i++)
            {
                if(!optional_del_task.Contains(node.action_ids[i]))
                {
                    optional_del_task.Add(node.action_ids[i]);
                }
            }
        }
    }

    /// <summary>
    /// Adds without a duplicate check. DeleteTask's Remove on a missing key has no effect, so
    /// repeats are harmless.
    /// </summary>
    static void AddAllTaskToDel()
    {
        foreach(KeyValuePair<long, ActionDetail> pair in map_task)
        {
            optional_del_task.Add(pair.Key);
        }
    }

    /// <summary>
    /// Applies every queued removal to map_task, then empties the queue. Ids not in map_task are
    /// simply skipped.
    /// </summary>
    static void DeleteTask()
    {
        for (int i = 0; i < optional_del_task.size; i++)
        {
            map_task.Remove(optional_del_task[i]);
        }
        optional_del_task.Clear();
    }

    /// <summary>
    /// Removes a cached block's action ids from map_task at once, without the pending queue.
    /// </summary>
    static void CheckAndDelTask(int block)
    {
        if (map_cache.Contains(block))
        {
            MapCacheNode node = (MapCacheNode)map_cache[block];
            for (int i = 0; i < node.action_ids.Count; i++)
            {
                Debug.LogError("clear action: " + block + "," + node.action_ids[i]);
                map_task.Remove(node.action_ids[i]);
            }
        }
    }

    /// <summary>
    /// 获取指定坐标的Tile
    /// </summary>
    /// <param name="coor"></param>
    /// <returns></returns>
    public static MapTileBase GetTile(Coord coor)
    {
        // Lookup goes block id, then coord id inside that block's hashtable. A missing block, a
        // missing tile or a stored tile with is_valid false all fall through to LocalMapTile.
        MapTileBase tile_base = new MapTileBase();
        int block = GetBlock(coor.x, coor.y);
        int coord_id = CityModel.CoordToId(coor);
        if (map_cache.ContainsKey(block))
        {
            Hashtable tile_data = ((MapCacheNode)map_cache[block]).tile_data;
            if (tile_data.ContainsKey(coord_id))
            {
                tile_base = (MapTileBase)(tile_data[coord_id]);
            }
            else
            {
                tile_base.is_valid = false;
            }
        }
        else
        {
            tile_base.is_valid = false;
        }

        if (!tile_base.is_valid)
        {
            tile_base = LocalMapTile(coor);
        }

        return tile_base;
    }

    /// <summary>
    /// 获取城市位置，把这当成是一个地块来显示
    /// </summary>
    /// <returns></returns>
    public static Coord GetCurrCityCoord()
    {
        int city_id = CityModel.GetCurrId();
        Coord pos = CityModel.IdToCoord(city_id);
        return pos;
    }

    /// <summary>
    /// 获取范围涉及的划区
    /// </summary>
    /// <param name="area"></param>
    /// <returns></returns>
    static List<int> GetCoverBlockList(MapArea area)
    {
        // Visits every tile in the inclusive rectangle and keeps each block once. Contains on a
        // List is linear, so large areas cost roughly tiles × blocks.
        List<int> cover_blocks = new List<int>();
        for (int i = area.left; i <= area.right; i++)
        {
            for (int j = area.top; j <= area.bottom; j++)
            {
                int block = GetBlock(i, j);
                if (!cover_blocks.Contains(block))
                {
                    cover_blocks.Add(block);
                }
            }
        }
        return cover_blocks;
    }

    /// <summary>
    /// 通过坐标获取BlockId
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    static int GetBlock(int x, int y)
    {
        int block_x = (x - 1) / 5;
        int block_y = (y - 1) / 5;
        int all = 160;
        int block_id = block_x + block_y * all;
        return block_id;
    }

    /// <summary>
    /// 通过坐标获取BlockId
    /// </summary>
    /// <param name="coord"></param>
    /// <returns></returns>
    static int GetBlock(Coord coord)
    {
        int block_x = (coord.x - 1) / 5;
        int block_y = (coord.y - 1) / 5;
        int all = 160;
        int block_id = block_x + block_y * all;
        return block_id;
    }

    /// <summary>
    /// 获取BlockId的区域
    /// </summary>
    /// <param name="block"></param>
    /// <returns></returns>
    static MapArea GetBlockArea(int block)
    {
        MapArea area = new MapArea();
        int all = 160;
        int block_x = block % all;
        int block_y = block / all;
        area.left = block_x * 5 + 1;
        area.right = (block_x + 1) * 5;
        area.top = block_y * 5 + 1;
        area.bottom = (block_y + 1) * 5;
        return area;
    }

    /// <summary>
    /// Builds a system-owned tile from local data only: terrain from GetTileTypeByPos, province and
    /// age icon, required level, and name and description from table text. Mountains are left with
    /// is_valid false, so GetTile can still return an invalid tile for them.
    /// </summary>
    static MapTileBase LocalMapTile(Coord coord)
    {
        MapTileBase tile_data = new MapTileBase();

        // 基本信息
        tile_data.tile_id = CityModel.CoordToId(coord);
        tile_data.coord = coord;
        tile_data.wild_type = (int)CLNT_WILD_TYPE.NORMAL;
        
        tile_data.tile_type = GetTileTypeByPos(coord.x, coord.y);
        tile_data.province_id = CityModel.CoordToProvince(tile_data.coord);
        tile_data.age_icon = DocmData.Province(tile_data.province_id);
        // 拥有者信息
        tile_data.owner_type = (int)TILE_BELONG_TYPE.NORMAL;  // 系统

        tile_data.player_level = GetRequireLevel(DataUtil.IdToCoord(tile_data.tile_id));
        tile_data.locale_sub_type = 0;
        tile_data.tile_name = DocmData.TileName(tile_data.tile_type);
        tile_data.forlog_name_key = DocmData.TileDesc(tile_data.wild_type, tile_data.locale_sub_type);
        if(tile_data.tile_type != (int)SVR_WILD_TYPE.MOUNTAIN)
        {
            tile_data.is_valid = true;
        }
        return tile_data;
    }

    /// <summary>
    /// Reads the positional "basic" array; only basic[19] is length-checked, so every index up to
    /// 18 is read unchecked. The optional "wild_json" object follows. When "basic" is invalid,
    /// every field except wild_base and the hint fields stays at its default and is_valid stays
    /// false.
    /// </summary>
    static MapTileBase ParseMapTileBase(JSONObject data)
    {
        MapTileBase tile_base = new MapTileBase();
        JSONObject basic  = data["basic"];

        // 解析
        if (JSONObject.IsValid(basic))
        {
            tile_base.tile_id          = (int)basic[0].longNumber;
            tile_base.coord            = CityModel.IdToCoord(tile_base.tile_id);
            tile_base.province_id = CityModel.CoordToProvince(tile_base.coord);
            tile_base.age_icon = DocmData.Province(tile_base.province_id);
            tile_base.tile_type        = (int)basic[2].longNumber;
            tile_base.locale_sub_type  = (int)basic[3].longNumber;
            tile_base.fortress_type    = (int)basic[4].longNumber;
            tile_base.morale    = (int)basic[5].longNumber;
            tile_base.alliance_whiteflag_stype    = (int)basic[6].longNumber;
            // Indexes 7, 8 and 11 are read only when basic[6] is positive. An OLDLAND tile with a
            // positive url_key is changed to OLDLAND_URL.
            if(tile_base.alliance_whiteflag_stype > 0)
            {
                tile_base.alliance_key = (int)basic[7].longNumber;
                tile_base.alliance_name = basic[8].str;
                tile_base.url_key = (int)basic[11].longNumber;
                if(tile_base.tile_type == (int)SVR_WILD_TYPE.OLDLAND)
                {
                    tile_base.wild_type = (int)CLNT_WILD_TYPE.OLDLAND;//特殊资源地
                    if(tile_base.url_key > 0)
                    {
                        tile_base.tile_type = (int)SVR_WILD_TYPE.OLDLAND_URL;
                    }
                }
            }
            tile_base.owner_alliance_key = (int)basic[9].longNumber;
            if(tile_base.owner_alliance_key > 0)
            {
                tile_base.owner_alliance_code = basic[10].str;
            }
            tile_base.icon_res         = (long)basic[12].longNumber;
            tile_base.resource_type    = (int)basic[13].longNumber;   
            tile_base.res_left_amount  = (long)basic[14].longNumber;
            tile_base.res_total_amount = (long)basic[15].longNumber;
            tile_base.end_time         = (long)basic[16].longNumber;
            tile_base.speed            = (long)basic[17].longNumber;
            tile_base.alliance_hornor             = (long)basic[20].longNumber;

            tile_base.owner_type       = (int)TILE_BELONG_TYPE.NORMAL;  // 系统
            // Ownership is checked in order: basic[6] equal to the user id means SELF, otherwise a
            // joined alliance matching basic[9] means ALLIANCE, otherwise a positive basic[6]
            // means OTHER. Anything else stays NORMAL.
            if (tile_base.alliance_whiteflag_stype == UserData.GetUserId())
            {
                tile_base.owner_type = (int)(TILE_BELONG_TYPE.SELF);  // 自己
            }
            else if (AllianceModel.HasJoin() && tile_base.owner_alliance_key == AllianceModel.AllianceId())
            {
                tile_base.owner_type = (int)(TILE_BELONG_TYPE.ALLIANCE);
            }
            else if (tile_base.alliance_whiteflag_stype > 0)
            {
                tile_base.owner_type = (int)(TILE_BELONG_TYPE.OTHER);
            }

            tile_base.is_resource_tile = IsResourceTile(tile_base.resource_type); 
            tile_base.owner_lord = (tile_base.alliance_whiteflag_stype > 0) && true;
            tile_base.player_level     = GetRequireLevel(DataUtil.IdToCoord(tile_base.tile_id));
           
            // Tiles marked as client OLDLAND take their name straight from basic[18]. All others
            // get a name from the table by tile_type.
            if (tile_base.wild_type == (int)CLNT_WILD_TYPE.OLDLAND)
            {
                tile_base.tile_name = basic[18].str;
            }
            else
            {
                tile_base.tile_name = DocmData.TileName(tile_base.tile_type);
                tile_base.forlog_name_key = DocmData.TileDesc(tile_base.tile_type, tile_base.locale_sub_type);
            }

            tile_base.is_valid = true;
            if(basic.list.Count > 19)
            {
                tile_base.ext_value    = (int)basic[19].longNumber;
            }
        } 
        
        // 探索之后的信息
        tile_base.wild_base = ParseWildBase(data["wild_json"]);
        // A wild record with a base id sets the client wild_type only when basic[6] is 0, and
        // keeps its own parsed bstate. Without one, bstate comes from the tile: a positive
        // end_time means NONE, otherwise a positive total means RESOURCE, end_time -1 with total 0
        // means MIST, and anything else means NONE.
        if (tile_base.wild_base.base_id != -1)
        {
            if (tile_base.alliance_whiteflag_stype == 0)
            {
                tile_base.wild_type = tile_base.wild_base.base_id;
            }
        }
        else if (tile_base.end_time > 0)
        {
            tile_base.wild_base.bstate = (int)CWB_STATE.CWS_NONE;
        }
        else if (tile_base.res_total_amount > 0)
        {
            tile_base.wild_base.bstate = (int)CWB_STATE.CWS_RESOURCE;
        }
        else if(tile_base.end_time == -1 && tile_base.res_total_amount == 0)
        {
            tile_base.wild_base.bstate = (int)CWB_STATE.CWS_MIST;
        }
        else
        {
            tile_base.wild_base.bstate = (int)CWB_STATE.CWS_NONE;
        }

        if(tile_base.wild_base.bstate == (int)CWB_STATE.CWS_RESOURCE && tile_base.speed > 0)
        {
            // A resource tile with a positive speed gets an estimated end time of now +
            // total/speed, in integer division. Example: total 3600 at speed 600 gives now + 6.
            tile_base.end_time = TimerManager.GameTime() +  tile_base.res_total_amount/tile_base.speed;
        }
        tile_base.is_hot = false;
        if (tile_base.url_key == Const.DOBACK_URL)
        {
            tile_base.is_hot = true;
        }
        

        // 地块提示
        tile_base.forlog_name_key = string.Empty;
        switch(tile_base.tile_type)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                {
                    // Types 0 to 5 take their icon and resource name from tile_type itself.
                    // OLDLAND types use resource_type instead.
                    tile_base.icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, tile_base.tile_type);
                    tile_base.resource_name = DocmData.GetResourceName(tile_base.tile_type);
                    break;
                }
            case (int)SVR_WILD_TYPE.OLDLAND:
            case (int)SVR_WILD_TYPE.OLDLAND_URL:
                tile_base.forlog_name_key = DocmData.GetLabel(6);
                tile_base.icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, tile_base.resource_type);
                tile_base.resource_name = DocmData.GetResourceName(tile_base.resource_type);
                break;
            case (int)SVR_WILD_TYPE.GLASSLAND:
                tile_base.forlog_name_key = DocmData.GetLabel(0);
                break;
            case (int)SVR_WILD_TYPE.LAKE:
                tile_base.forlog_name_key = DocmData.GetLabel(1);
                break;
            case (int)SVR_WILD_TYPE.PLAIN:
                tile_base.forlog_name_key = DocmData.GetLabel(2);
                break;
            case (int)SVR_WILD_TYPE.HILL:
                tile_base.forlog_name_key = DocmData.GetLabel(3);
                break;
            case (int)SVR_WILD_TYPE.WOOD:
                tile_base.forlog_name_key = DocmData.GetLabel(4);
                break;
            case (int)SVR_WILD_TYPE.MOUNTAIN:
                tile_base.forlog_name_key = DocmData.GetLabel(5);
                break;
            default:
                break;
        }
        
        return tile_base;
    }

    /// <summary>
    /// base_id -1 marks "no wild record". It comes back unchanged when the object or its "basic"
    /// part is invalid.
    /// </summary>
    static WildBase ParseWildBase(JSONObject data)
    {
        WildBase wild_base = new WildBase();
        wild_base.base_id = -1;
        if (JSONObject.IsValid(data))
        {
            if(!JSONObject.IsValid(data["basic"]))
            {
                return wild_base;
            }
            wild_base.base_id = (int)data["basic"]["a0"].longNumber;
            wild_base.final_time       = (int)data["basic"]["a1"].longNumber;
            wild_base.start_time       = (int)data["basic"]["a2"].longNumber;
            wild_base.open_time        = (int)data["basic"]["a3"].longNumber;

            wild_base.reward         = DataUtil.ParseRewardList(data["reward"]);   
            wild_base.buffs          = new List<BuffInfo>();

            if (JSONObject.IsValid(data["buffer"]))
            {
                wild_base.final_cd_time = (int)data["buffer"]["a1"].longNumber;
                wild_base.start_cd_time = (int)data["buffer"]["a2"].longNumber;
                wild_base.bstate = (int)data["buffer"]["a3"].longNumber;
                // A final_cd_time of -1 forces bstate to 3, whatever buffer.a3 said.
                if(wild_base.final_cd_time == -1)
                {
                    wild_base.bstate = 3;
                }
                // One BuffInfo per key of buffer.a0, where the key is parsed as the buff type and
                // its value is the slot. Level and owner come from the shared a1 and a2 scalars,
                // so every buff gets the same values. buff_state ends up as the last key's value.
                for (int i = 0; i < data["buffer"]["a0"].keys.Count; i++)
                {
                    BuffInfo buff = new BuffInfo();
                    string buff_id = data["buffer"]["a0"].keys[i];
                    buff.buff_type = int.Parse(buff_id);
                    buff.buff_slot  = (int)data["buffer"]["a0"][buff_id].longNumber;
                    buff.buff_level = (int)data["buffer"]["a1"].longNumber;
                    buff.buff_owner_id = (int)data["buffer"]["a2"].longNumber;
                    wild_base.buffs.Add(buff);
                    
                    wild_base.buff_state = (int)data["buffer"]["a0"][buff_id].longNumber;
                }
            }

            // UI 的处理
            wild_base.wild_caption     = data["ui"]["a0"].str;
            wild_base.wild_title       = data["ui"]["a1"].str;
        }

        return wild_base;
    }

    /// <summary>
    /// Each map-json entry lists four x values in a0[0..3] and four y values in a0[4..7]. After
    /// sorting the points by x, a coordinate matches when it lies inside the rectangle of points 0
    /// and 3 but outside the one of points 1 and 2, a ring. Example: outer (0,0)-(100,100) and
    /// inner (20,20)-(80,80) match (10,50) but not (50,50). The first matching entry's a1 is
    /// returned, and -1 means no match or no data.
    /// </summary>
    static int GetRequireLevel(Coord coord)
    {
        JSONObject data = GameData.GetMapJson();
        if (JSONObject.IsValid(data))
        {
            for (int i = 0; i < data.list.Count;i++ )
            {
                JSONObject area = data[i]["a0"];
                List<Vector2> vectors = new List<Vector2>();

                for (int j = 0; j < 4;j++ )
                {
                    vectors.Add(new Vector2((int)area[j].longNumber, (int)area[j + 4].longNumber));
                }

                vectors.Sort(cmp);
                // 2个坐标在内并且，一个大区对角线的2个坐标不在大区内
                if (IsCoordInRect(vectors[0], vectors[3], coord)
                    && !IsCoordInRect(vectors[1], vectors[2], coord))
                {
                    return (int)data[i]["a1"].longNumber;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Inclusive range check from RESOURCE_ID.FUEL to TITANNIUM on the value passed in.
    /// </summary>
    static bool IsResourceTile(int tile_id)
    {
        if (tile_id >= (int)RESOURCE_ID.FUEL && tile_id <= (int)RESOURCE_ID.TITANNIUM)
        {
            return true;
        }

        return false;
    }

    static bool IsSpecialResourceTile(int val)
    {
        if (val == 5 || val == 4)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Inclusive bounds test. The corners may be given in any order because min and max are taken
    /// per axis.
    /// </summary>
    static bool IsCoordInRect(Vector2 p1, Vector2 p2, Coord coord)
    {
        int min_x = Mathf.Min((int)p1.x, (int)p2.x);
        int max_x = Mathf.Max((int)p1.x, (int)p2.x);
        int min_y = Mathf.Min((int)p1.y, (int)p2.y);
        int max_y = Mathf.Max((int)p1.y, (int)p2.y);
        if (coord.x >= min_x && coord.x <= max_x
            && coord.y >= min_y && coord.y <= max_y)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Euclidean distance between block centres in tile units. Example: two horizontally adjacent
    /// blocks have centres 5 apart.
    /// </summary>
    static float BlockDistance(int block0, int block1)
    {
        float res = 0;
        MapArea area0 = GetBlockArea(block0);
        MapArea area1 = GetBlockArea(block1);
        float middle_x0 = ((float)area0.right + (float)area0.left) / 2;
        float middle_y0 = ((float)area0.bottom + (float)area0.top) / 2;
        float middle_x1 = ((float)area1.right + (float)area1.left) / 2;
        float middle_y1 = ((float)area1.bottom + (float)area1.top) / 2;
        res = Mathf.Sqrt(Mathf.Pow((middle_x0 - middle_x1), 2)
            + Mathf.Pow((middle_y0 - middle_y1), 2));
        return res;
    }

    /// <summary>
    /// Orders points by x only. Points with equal x compare equal, and List.Sort does not promise
    /// to keep their order.
    /// </summary>
    static int cmp(Vector2 v1, Vector2 v2)
    {
        return v1.x.CompareTo(v2.x);
    }
}
