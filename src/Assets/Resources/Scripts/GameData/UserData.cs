/*
 * Reads the client's copies of server tables, fetched by name from DataManager, and turns them
 * into player values, raw JSON nodes or small model objects for the rest of the game. The player
 * profile is parsed into one shared User instance and parsed again only when the svr_player
 * table's update time moves past the last stamp seen; Clear drops both so the next read rebuilds
 * it. City lookups go through svr_city_list, where each entry is one base, and a cityIndex of -1
 * means the base CityModel reports as current. Most getters fall back to null, 0 or an empty
 * result when a table is absent, and a few methods instead build MdNetParam requests for other
 * code to send.
 */
using UnityEngine;
using System.Collections.Generic;


public class UserData
{
  
    /// <summary>
    /// All data lives in static fields, so an instance carries nothing of its own.
    /// </summary>
    public UserData()
    {
    }

    /// <summary>
    /// Set only by SwitchServer; it is -1 until the first switch, and Clear does not reset it.
    /// </summary>
    private static int currentServerId = -1;

    /// <summary>
    /// Update time of the svr_player table when userInfo was last filled; resetting it to 0 makes
    /// the next GetUserInfo parse again whenever the table exists with a positive update time.
    /// </summary>
    private static long userDataTime = 0;

    /// <summary>
    /// Every caller of GetUserInfo receives this same object, so a write made through one reference
    /// is seen by every later reader until Clear replaces it.
    /// </summary>
    private static User userInfo = new User();
    /// <summary>
    /// References taken before this call keep pointing at the old User, which no longer refreshes.
    /// </summary>
    public static void Clear()
    {
        userDataTime = 0;
        userInfo = new User();
    }
    public static void SwitchServer(int _serverId){
        currentServerId = _serverId;
    }
    public static int GetServerId(){
        return currentServerId;
    }
    /// <summary>
    /// Refreshes userInfo in place only when svr_player exists and its updateTime is newer than
    /// userDataTime; otherwise the cached object is returned as it is, which before any table
    /// arrives is a freshly constructed User.
    /// </summary>
    public static User GetUserInfo(){
        DataTable svr_player = DataManager.GetTable("svr_player");

        if (svr_player == null || userDataTime >= svr_player.updateTime) {
            return userInfo;
        }

        // Fields come from the table's top-level JSON; the int casts truncate the parsed numbers,
        // while the three force values keep the raw number type.
        JSONObject user = svr_player.json;
        userInfo.svr_id = (int)user["sid"].number;
        userInfo.UserId = (int) user["uid"].number;
        userInfo.player_name = user["name"].str;

        userInfo.AllianceId = (int) user["aid"].number;
        userInfo.AlliancePosition = (int) user["alpos"].number;
        userInfo.AllianceName = user["alname"].str;

        userInfo.Status = (int) user["status"].number;

        userInfo.Level = (int) user["level"].number;
        userInfo.Exp = (int) user["exp"].number;
        userInfo.Force = user ["force"].number ;
        userInfo.ForceGot = user["force_got"].number ;
        userInfo.ForceKill = user["force_kill"].number ;

        userInfo.AlReqCnt = (int) user["req_al"].number;

        // The lookup uses the level above the current one, so a level 7 player gets the experience
        // GameData gives for level 8.
        userInfo.NextLevelExp = GameData.GetNextLevelExp (userInfo.Level + 1);

        // The list is rebuilt from scratch each refresh, so a level's position in it is its
        // research type id, which GetResearchLevel depends on.
        JSONObject research = user ["research"];
        userInfo.Research.Clear ();
        for(int i=0,maxi = research.list.Count;i<maxi;i++){
            int lv = (int)research[i].number;
            userInfo.Research.Add (lv);
        }

        // The stamp is taken from the same table read above, so the cache matches exactly this
        // update of svr_player.
        userDataTime = svr_player.updateTime;

        // CurrentCrystal is refreshed only on this parse path, so a change to item 118 alone
        // reaches it only after svr_player updates again or Clear runs.
        userInfo.CurrentCrystal = ItemModel.GetItemById (118);

        return userInfo;
    }

    /// <summary>
    /// This and the other short profile getters go through GetUserInfo, so each one triggers a
    /// refresh if svr_player has changed.
    /// </summary>
    public static int GetUserId(){
        return UserData.GetUserInfo ().UserId;
    }
    public static string GetUserName(){
        string userName = UserData.GetUserInfo ().player_name;

        return userName;
    }
    public static int GetAllianceId(){
        return UserData.GetUserInfo().AllianceId;
    }
    public static string GetAllianceName(){
        return UserData.GetUserInfo ().AllianceName;
    }
    public static int GetUserLevel(){
        return UserData.GetUserInfo ().Level;
    }
    /// <summary>
    /// Ids at or past the end of the research list give 0; with five stored levels, typeId 5
    /// answers 0.
    /// </summary>
    public static int GetResearchLevel(int typeId){
        if (UserData.GetUserInfo ().Research.Count > typeId) {
            return UserData.GetUserInfo ().Research [typeId];
        } else {
            return 0;
        }

    }
    /// <summary>
    /// Returns the whole bag table's JSON, or null when the table has not arrived.
    /// </summary>
    public static JSONObject GetUserItems(){
        DataTable svr_items = DataManager.GetTable("svr_bag");
        if (svr_items != null) {
            return svr_items.json;
        }

        return null;
                    
    }

    /// <summary>
    /// Produces one BaseBasic per city entry in table order, or an empty list when the table is
    /// absent.
    /// </summary>
    public static List<BaseBasic> GetBaseBasicList(){
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        List<BaseBasic> list = new List<BaseBasic>();
        
        if (svr_city_list != null) {

            JSONObject city_list = svr_city_list.json;
         

            for (int n = 0; n < city_list.list.Count; n++) {
                BaseBasic bb = UserData.ParseBaseBasic (city_list [n]["basic"]);         
                list.Add(bb);                   
            }           
        }
        
        
        return list;
    }

    /// <summary>
    /// The default result has a non-null Pos, so callers can read Pos even when the table is
    /// missing or cityIndex is past the end.
    /// </summary>
    public static BaseBasic GetCurrentBaseBasic(int cityIndex = -1){
        BaseBasic bb;
        bb = new BaseBasic ();
        bb.Pos=new Coord();
        // -1 is the sentinel for the current base as CityModel reports it.
        if (cityIndex == -1) {
            cityIndex = CityModel.CurrentBase();
        }
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null && svr_city_list.json.list.Count > cityIndex){
            bb = UserData.ParseBaseBasic (svr_city_list.json [cityIndex]["basic"]);         
        }       

        return bb;
    }
    /// <summary>
    /// Adds the visible and hidden counts for one troop id in the chosen city; with troop[2] = 50
    /// and hide_troop[2] = 10, troopId 2 gives 60.
    /// </summary>
    public static int GetTroopNum(int troopId, int cityIndex = -1){
        int troop = 0;
        if (cityIndex == -1) {
            cityIndex = CityModel.CurrentBase();
        }
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null && svr_city_list.json.list.Count > cityIndex){
            JSONObject arr = svr_city_list.json [cityIndex] ["troop"];
            // An array that is invalid or too short for troopId adds nothing, so a city without
            // hidden troops still returns its visible count.
            if(JSONObject.IsValid(arr) && arr.list.Count > troopId){
                troop = (int)arr[troopId].number;
            }

            arr = svr_city_list.json [cityIndex] ["hide_troop"];
            if(JSONObject.IsValid(arr) && arr.list.Count > troopId){
                troop += (int)arr[troopId].number;
            }

            return troop;
        }
        
        return 0;
    }

    /// <summary>
    /// Always reads the first city entry, whatever the current base is.
    /// </summary>
    public static JSONObject GetTroopWoundedList(){
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null && svr_city_list.json.list.Count > 0){
            return svr_city_list.json [0]["hos_troop"];
        }
        return null;
    }

    /// <summary>
    /// Like the wounded list, this always reads the first city entry.
    /// </summary>
    public static JSONObject GetTroopDiedList(){
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null && svr_city_list.json.list.Count > 0){
            return svr_city_list.json [0]["altar_troop"];
        }
        return null;
    }
    public static JSONObject GetAllianceSearchList(){
        DataTable svr_al = DataManager.GetTable ("svr_alliance_list");
        if (svr_al != null) {
            return svr_al.json;
        }
        return null;
    }
    public static JSONObject GetAllianceRecommendList(){
        DataTable svr_al = DataManager.GetTable ("svr_alliance_recommended");
        if (svr_al != null) {
            return svr_al.json;
        }
        return null;
    }
    public static JSONObject GetRankAllianceInfo(){
    
        DataTable svr_al_info = DataManager.GetTable("svr_al_info");
        if (svr_al_info != null) {
            return svr_al_info.json;
        }
        return null;
    }
    /// <summary>
    /// The gem count is truncated to int, and 0 is returned when the login table is absent.
    /// </summary>
    public static int GetGems(){
        DataTable svr_login = DataManager.GetTable("svr_login");
        if (svr_login != null) {
            return (int)svr_login.json["gem"].number;
        }
        return 0;
    }
   
    /// <summary>
    /// Read through longNumber rather than a cast, so the sequence value keeps its full range.
    /// </summary>
    public static long GetGemSeq(){
        DataTable svr_login = DataManager.GetTable("svr_login");
        if (svr_login != null) {
            return svr_login.json["gem_seq"].longNumber;
        }
        return 0;
    }

    /// <summary>
    /// True only when first_al_time is exactly 0; with no login table the answer is false.
    /// </summary>
    public static bool IsFirstJoinAlliance(){
        DataTable svr_login = DataManager.GetTable("svr_login");
        if (svr_login != null) {
            return svr_login.json["first_al_time"].number == 0;
        }
        return false;
    }



    public static JSONObject GetBuildingJson(int currentCityIndex = -1){
        JSONObject building = null;

        DataTable svr_city_list = DataManager.GetTable("svr_city_list");

        if (svr_city_list != null) {
            JSONObject cities = svr_city_list.json;
            // The same -1 sentinel as the other city lookups selects the current base; null is
            // returned only when the table is absent.
            if(currentCityIndex == -1){
                currentCityIndex = CityModel.CurrentBase();
            }
            building = cities[currentCityIndex]["building"];
        }

        return building;
    }
    /// <summary>
    /// Strictly greater: experience equal to GameData's maximum does not count as over the limit.
    /// </summary>
    public static bool IsUpperLimitExp(){
        return UserData.GetUserInfo ().Exp > GameData.GetMaxLevelExp ();
    }

    /// <summary>
    /// Only the number of entries in the first city's center_resource is used; names come from the
    /// resource description list at the same position and counts from ResourceModel, so resource
    /// ids are the positions 0 to n-1.
    /// </summary>
    public static List<Resource> GetBaseResoure()
    {
        List<Resource> resList = new List<Resource>();
        int centerIndex = 0;
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");       
        if (svr_city_list != null) {
            JSONObject center_resource = svr_city_list.json [centerIndex] ["center_resource"];
            JSONObject jsonList = DocmData.GetResourceDescList ();
            if(JSONObject.IsValid(center_resource)){
                for(int i=0; i < center_resource.list.Count; i++){
                    Resource res;
                    res = new Resource();                   
                    res.resourceId  = i;
                    res.name = jsonList[i]["name"].str;
                    res.count = ResourceModel.GetTotalResourceById(res.resourceId);
                    res.iconUrl = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, res.resourceId);
                    resList.Add(res);
                }
            }           
        }
        return resList;
    }

    public static JSONObject GetChestResult(){
        
            
        DataTable svr_chest = DataManager.GetTable ("svr_lottery_result");
        if (svr_chest != null) {
            return svr_chest.json;
        }
        return null;
        
    }
    
    /// <summary>
    /// Builds one BaseBrief per city entry, with parsed basic data, a main icon and a max level
    /// that depend on the base id, and one mark icon for each active action.
    /// </summary>
    public static List<BaseBrief> GetBaseList(){
        List<BaseBrief>  list = new List<BaseBrief>();

        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null) {
            JSONObject arr=svr_city_list.json;
            for(int i=0; i < arr.list.Count; i++){
                BaseBrief bb;
                bb = new BaseBrief();
                bb.basic = UserData.ParseBaseBasic(arr[i]["basic"]); 
                bb.cityMarkArr = new List<string>();
                // A base whose BaseId equals Const.BASE_DAMAGED gets icon variant 1 and passes 0
                // as the first GetMaxLevel argument; every other base gets icon 0 and passes 1.
                if(bb.basic.BaseId == Const.BASE_DAMAGED){
                    bb.mainIcon = DataUtil.GetIconName(ICON_TYPE.BASE_ICON, 1);
                    bb.maxCnt = BuildingModel.GetMaxLevel(0, bb.basic.BaseId);
                }else{
                    bb.mainIcon = DataUtil.GetIconName(ICON_TYPE.BASE_ICON, 0);
                    bb.maxCnt = BuildingModel.GetMaxLevel(1, bb.basic.BaseId);
                }
                // The bound is inclusive, so every action id from 0 up to and including
                // LOCATION_ACTION_MAX is checked, and each one ActionModel reports for this base
                // adds one icon in id order.
                for(int j=0; j <= (int) Const.LOCATION_ACTION.LOCATION_ACTION_MAX; j ++){
                    if(ActionModel.HasAction(j, bb.basic.BaseId)){
                        bb.cityMarkArr.Add(DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, j));
                    }
                }
                list.Add(bb);
            }
        }
        return list;
    }
    /// <summary>
    /// Here the default 0 means the first city entry, not the current base as it does in the
    /// methods that use -1.
    /// </summary>
    public static JSONObject GetBaseJson(int cityIndex = 0){
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null) {
            return svr_city_list.json[cityIndex];
        }
        return null;
        
    }

    public static JSONObject GetBasiesJson(){
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null) {
            return svr_city_list.json;
        }
        return null;

    }

   
    /// <summary>
    /// Returns the second element of the city's basic array, the value ParseBaseBasic stores as
    /// CenterCoord, or 0 when the table is absent.
    /// </summary>
    public static int CityId(int basePos){
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        
        if (svr_city_list == null) {
            return 0;
        }
        JSONObject city_list = svr_city_list.json;
        
        return (int)city_list[basePos]["basic"][1].number;
        
    }

    /// <summary>
    /// The basic array is positional: 0 is BaseId, 1 is the center coordinate id (also turned into
    /// Pos by DataUtil.IdToCoord), 2 is the name, 4 the map status, 5 the shield, 6 the city status
    /// and 7 the current state; index 3 is not read. Invalid input gives a default BaseBasic with
    /// Pos left unset.
    /// </summary>
    public static BaseBasic ParseBaseBasic(JSONObject basicObj){
        BaseBasic bb;
        bb = new BaseBasic();
        if(JSONObject.IsValid(basicObj)){
         
            bb.BaseId= (int)basicObj[0].number;
            bb.CenterCoord = (int)basicObj[1].number;
            bb.Pos = DataUtil.IdToCoord((int)basicObj[1].number);
            bb.Name= basicObj[2].str;
            bb.MapStatus= (int)basicObj[4].number;
            
            bb.Shield = (int)basicObj[5].number;
            bb.CityStatus= (int)basicObj[6].number;
            bb.CurrentState = (int)basicObj[7].number;


        }
        return bb;
    }



    /// <summary>
    /// Reads element 3 of the show-flag array when it has at least four entries; any shorter,
    /// invalid or missing table gives 0.
    /// </summary>
    public static int BeginnerProtectFlag(){
        int flag = 0;
        DataTable svr_client_show_flag = DataManager.GetTable("svr_client_show_flag");
        
        if (svr_client_show_flag != null) {

            JSONObject objs = svr_client_show_flag.json;
            if(JSONObject.IsValid(objs)){
                if(objs.list.Count > 3) {
                        flag = (int)objs[3].number;
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Request fields are positional: key0 is the new name, key1 the item id or -1, key2 the price,
    /// and key3 the base id.
    /// </summary>
    public static MdNetParam ChangeBaseName (int id, string name){
        MdNetParam p;
        p = new MdNetParam (Const.s_x_request_url, "base_name_change", 0, false, false);
        p.AddParam ("key0", name);
        Item item = ItemModel.GetItemById(119);
        // If item 119 is owned, key1 carries 119 and key2 carries 0; otherwise key1 is -1 and key2
        // is the item's Coin price, falling back to gem_count when Coin is 0.
        if (item.num > 0) {
            p.AddParam ("key1", 119);
            p.AddParam ("key2", 0);
        } else {
            p.AddParam ("key1", -1);

            p.AddParam("key2", item.Coin == 0? item.gem_count: item.Coin);
        }
        p.AddParam ("key3", id);

        return p;
    }
    /// <summary>
    /// A modifyFirst of -1 sends -1 and 0 without looking at items; any other value pays with item
    /// 118 or its price, following the same rule as ChangeBaseName.
    /// </summary>
    public static MdNetParam ChangePlayerName(string name,  int modifyFirst = 0){
        MdNetParam p;
        p = new MdNetParam(Const.s_x_request_url, "player_name_change", 0, false, false);
        p.AddParam("key0", name);
        
        if (modifyFirst == -1){
            p.AddParam("key1", -1);
            p.AddParam("key2", 0);
        }else{
            Item item = ItemModel.GetItemById(118);
            if(item.num > 0){
                p.AddParam("key1", 118);
                p.AddParam("key2", 0);
            }else{
                p.AddParam("key1", -1);
                p.AddParam("key2", item.Coin == 0? item.gem_count: item.Coin);
            }
        }

        return p;
    }


    /// <summary>
    /// troopId is compared with each index's category from TrainingModel, not with troop ids. If
    /// indexes 0, 1 and 2 have categories 1, 1 and 2, then troopId 1 sums troop[0], hide_troop[0],
    /// troop[1] and hide_troop[1]. The sum is kept in an int and widened to long on return.
    /// </summary>
    public static long GetTroopNumByCategory(int troopId, int cityIndex = -1){
        int troop = 0;
        if (cityIndex == -1) {
            cityIndex = CityModel.CurrentBase();
        }
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null && svr_city_list.json.list.Count > cityIndex){
            JSONObject arr = svr_city_list.json [cityIndex] ["troop"];
            JSONObject arr2 = svr_city_list.json [cityIndex] ["hide_troop"];


            // The loop bound comes from the troop array, and hide_troop is read at the same
            // indexes.
            for(int m = 0; m < arr.list.Count; m++){
                if(TrainingModel.GetTroopCategory(m) == troopId){
                    troop += (int)arr[m].number;
                    troop += (int)arr2[m].number;
                }
            }
            return troop;
        }
        
        return 0;
    }

    public static JSONObject GetAllianceJson(){
        DataTable svr_alliance = DataManager.GetTable("svr_alliance");
        if (svr_alliance != null) {
            return svr_alliance.json;
        }
        return null;
    }

    public static JSONObject GetMapJson( ){
        DataTable svr_map = DataManager.GetTable("svr_map");
        if (svr_map != null) {
            return svr_map.json;
        }
        return null;
    }

    public static JSONObject GetHeroListJson(){
        DataTable svr_hero_list = DataManager.GetTable ("svr_hero_list");
        if (svr_hero_list != null) {
            return svr_hero_list.json;
        }
        return null;
    }

    /// <summary>
    /// Returns the chosen city's production node, or null when the table is absent or the index is
    /// past the end.
    /// </summary>
    public static JSONObject GetProductionJson(int cityIndex = -1){
        if (cityIndex == -1) {
            cityIndex = CityModel.CurrentBase();
        }
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null && svr_city_list.json.list.Count > cityIndex){
            return svr_city_list.json [cityIndex] ["production"];
        }
        return null;
    }

    /// <summary>
    /// Returns the chosen city's wild_bonus_ifo node, with the same null cases as
    /// GetProductionJson.
    /// </summary>
    public static JSONObject GetWildBonus(int cityIndex = -1){
        if (cityIndex == -1) {
            cityIndex = CityModel.CurrentBase();
        }
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null && svr_city_list.json.list.Count > cityIndex){
            return svr_city_list.json [cityIndex] ["wild_bonus_ifo"];
        }
        return null;
    }

    /// <summary>
    /// Counts the city entries, and gives 0 when the table is absent.
    /// </summary>
    public static int GetHasBaseNum(){
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null) {
            return svr_city_list.json.list.Count;
        }
        return 0;
    }

    public static JSONObject GetAllianceMemberList(){
        DataTable svr_al_member_list = DataManager.GetTable("svr_al_member_list");
        if (svr_al_member_list != null) {
            return svr_al_member_list.json;
        }
        return null;
    }
    public static JSONObject GetAllianceApplyList(){
        DataTable svr_al_request_list = DataManager.GetTable("svr_al_request_list");
        if (svr_al_request_list != null) {
            return svr_al_request_list.json;
        }
        return null;
    }
    public static JSONObject GetAllianceWallMsgList(){
        DataTable svr_wall_msg = DataManager.GetTable("svr_wall_msg");
        if (svr_wall_msg != null) {
            return svr_wall_msg.json;
        }
        return null;
    }
    public static JSONObject GetAllianceReportList(){
        DataTable svr_al_report_list = DataManager.GetTable("svr_al_report_list");
        if (svr_al_report_list != null) {
            return svr_al_report_list.json;
        }
        return null;
    }

    /// <summary>
    /// Scans the cities in order, comparing the argument with basic[1], the center coordinate in
    /// ParseBaseBasic's layout, and returns basic[0] of the first match; -1 when nothing matches or
    /// the table is absent.
    /// </summary>
    public static int GetBaseIdByCoord(int cityid){
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null) {
            for(int i=0; i<svr_city_list.json.list.Count; i++){
                if(svr_city_list.json[i] ["basic"][1].number == cityid){
                    return (int) svr_city_list.json[i]["basic"][0].number;
                }
            }            
        }
        return -1;
    }

    /// <summary>
    /// This and the next three quest getters log an error and return null when either the table or
    /// the named field is missing.
    /// </summary>
    public static JSONObject GetTopQuestList()
    {
        DataTable svr_quest = DataManager.GetTable("svr_quest");
        if (svr_quest != null && svr_quest.json.HasField("top_quest_list")){
            return svr_quest.json["top_quest_list"];
        }

        Debug.LogError("no top quest list data");
        return null;
    }

    public static JSONObject GetTopQuestListToClaim()
    {
        DataTable svr_quest = DataManager.GetTable("svr_quest");
        if (svr_quest != null && svr_quest.json.HasField("top_quest_list_to_claim")){
            return svr_quest.json["top_quest_list_to_claim"];
        }
        
        Debug.LogError("no top quest to claim list data");
        return null;
    }

    public static JSONObject GetDailyQuestBrief()
    {
        DataTable svr_time_quest = DataManager.GetTable("svr_time_quest");
        if (svr_time_quest != null && svr_time_quest.json.HasField("daily")){
            return svr_time_quest.json["daily"];
        }
        
        Debug.LogError("no daily quest list data");
        return null;
    }

    public static JSONObject GetAllianceQuestBrief()
    {
        DataTable svr_time_quest = DataManager.GetTable("svr_time_quest");
        if (svr_time_quest != null && svr_time_quest.json.HasField("alliance")){
            return svr_time_quest.json["alliance"];
        }
        
        Debug.LogError("no alliance quest list data");
        return null;
    }


    /// <summary>
    /// Only ALLIANCE_RANK selects the alliance table; any other type value reads the player table.
    /// </summary>
    public static JSONObject GetChampionRank(int type = (int)RANK_CLASS.PLAYER_RANK){
        string tableName = "svr_player_champion";
        if (type == (int)RANK_CLASS.ALLIANCE_RANK){
            tableName = "svr_alliance_champion";
        }
        DataTable svr_champion = DataManager.GetTable(tableName);
        if (svr_champion != null) {
            return svr_champion.json;
        }
        return null;
    }

    /// <summary>
    /// Table choice follows the same rule as GetChampionRank.
    /// </summary>
    public static JSONObject GetRankByClass(int type = (int)RANK_CLASS.PLAYER_RANK){
        string tableName = "svr_player_rank";
        if (type == (int)RANK_CLASS.ALLIANCE_RANK){
            tableName = "svr_alliance_rank";
        }
        DataTable svr_player_rank = DataManager.GetTable(tableName);
        if (svr_player_rank != null) {
            return svr_player_rank.json;
        }
        
        return null;
        
    }

    /// <summary>
    /// Returns the guide_flag node of the login table; the node can be missing even when the table
    /// exists.
    /// </summary>
    public static JSONObject GetGuidJson( ){
        DataTable svr_login = DataManager.GetTable("svr_login");
        if (svr_login != null) {
            return svr_login.json["guide_flag"];
        }
        return null;
    }

    public static JSONObject GetShowJson( ){
        DataTable svr_login = DataManager.GetTable("svr_login");
        if (svr_login != null) {
            return svr_login.json["show_flag"];
        }
        return null;
    }

    public static JSONObject GetSvrListJson(){
        DataTable svr_list = DataManager.GetTable("svr_list");
        if (svr_list != null) {
            return svr_list.json;
        }
        return null;
    }

    public static JSONObject GetSvrCityListJson(){
        DataTable svr_list = DataManager.GetTable("svr_city_list");
        if (svr_list != null) {
            return svr_list.json;
        }
        return null;
    }

    public static JSONObject GetSvrTipsJson(){
        DataTable svr_tips = DataManager.GetTable("svr_tips");
        if (svr_tips != null) {
            return svr_tips.json;
        }
        return null;
    }



    /// <summary>
    /// Gives 0 when the player table or its new_protect_end field is missing.
    /// </summary>
    public static long GetNewProtectedTime() {
        
        DataTable svr_player = DataManager.GetTable ("svr_player");
        
        if(svr_player != null){
            if(svr_player.json.HasField("new_protect_end")){
                return  svr_player.json["new_protect_end"].longNumber;
            }
        }

        return 0;
    }

    /// <summary>
    /// Unlike GetTroopNum, this sums every entry of both arrays using longNumber, and gives 0 for a
    /// missing table or an index past the end.
    /// </summary>
    public static long GetTotalTroopNum(int cityIndex = -1){
        long total = 0;
        if (cityIndex == -1) {
            cityIndex = CityModel.CurrentBase();
        }
        DataTable svr_city_list = DataManager.GetTable("svr_city_list");
        if (svr_city_list != null && svr_city_list.json.list.Count > cityIndex){
            JSONObject arr = svr_city_list.json [cityIndex] ["troop"];
            if(JSONObject.IsValid(arr)){
                for(int i=0; i < arr.list.Count; i++){
                    total += arr[i].longNumber;
                }
            }

            arr = svr_city_list.json [cityIndex] ["hide_troop"];
            if(JSONObject.IsValid(arr)){
                for(int i=0; i < arr.list.Count; i++){
                    total += arr[i].longNumber;
                }
            }

            return total;
        }
        
        return 0;
        
    }

    /// <summary>
    /// The only parameter, key0, carries the player id being asked about.
    /// </summary>
    public static MdNetParam RequestUserInfo(int playerId){
        MdNetParam p;
        p = new MdNetParam (Const.s_x_request_url, "player_info_get", 0, false, false);
        p.AddParam ("key0", (int)playerId);
        return p;
    }

    /// <summary>
    /// The request carries only the action name, with no parameters.
    /// </summary>
    public static MdNetParam RequestGetMystery(){
        MdNetParam p;
        p = new MdNetParam (Const.s_x_request_url, "mistery_gift_collect", 0, false, false);

        return p;
    }

    /// <summary>
    /// Parses the first entry of svr_player_info_list through AllianceModel; when the table is
    /// absent or empty, an empty detail object is returned, never null.
    /// </summary>
    public static AllianceMemberDetail GetOtherUserInfo(){
        AllianceMemberDetail info;
        info = new AllianceMemberDetail ();

        DataTable svr_player_info_list = DataManager.GetTable("svr_player_info_list");
        if (svr_player_info_list != null) {
            JSONObject playerInfoJson = svr_player_info_list.json;

            if(playerInfoJson.list.Count > 0){
                info = AllianceModel.ParseAllianceMemberDetail(playerInfoJson[0]);

            }
        }
        return info;
    }

    /// <summary>
    /// openOrNot becomes true only when the mistery_gift node exists and its reward list is
    /// non-empty, and only the first reward is kept.
    /// </summary>
    public static MysteryGift GetMysteryGift(){
        MysteryGift giftObj;
        giftObj = new MysteryGift ();
        giftObj.openOrNot = false;
        DataTable svr_time_quest = DataManager.GetTable("svr_time_quest");
        if (svr_time_quest != null && svr_time_quest.json.HasField("mistery_gift")) {
            JSONObject eventObj = svr_time_quest.json["mistery_gift"];
            giftObj.validEndTime = (long)eventObj["end_time"].number;
            List<Reward> rList = DataUtil.ParseRewardList(eventObj["reward"]);
            if(rList.Count > 0){
                giftObj.mysteryGift = rList[0];
                giftObj.openOrNot = true;
            }
            

        }
        return giftObj;
    }

    /// <summary>
    /// The default 0B11111 (31, the five low bits set) is returned only when the login table is
    /// absent; otherwise apns_switch is returned as it is.
    /// </summary>
    public static int GetPushNotificationFlag(){
        int flag  = 0B11111;

        DataTable svr_login = DataManager.GetTable("svr_login");
        if (svr_login != null) {
            return (int)svr_login.json["apns_switch"].number;
        }

        return flag;
    }

    /// <summary>
    /// Returns "none" when DataManager's availability flag is false or the table is missing;
    /// otherwise the numeric id is turned into text with the number type's ToString.
    /// </summary>
    public static string GetOperateId()
    {
        if(DataManager.isOperateIdAvaliable)
        {
            DataTable svr_login = DataManager.GetTable("svr_operate_info");
            if (svr_login != null) {
                return svr_login.json["id"].number.ToString();
            }
        }

        return "none";
    }
}
