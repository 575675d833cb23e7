/*
 * Builds item, inventory and chest views from three JSON sources: the static item table from
 * GameData.GetItemList, the player's owned counts under "item_list" in UserData.GetUserItems, and
 * the localized text from DocmData. It also builds MdNetParam requests for buying, using and
 * relocating. Raw table rows become Item objects through ParseItem, which the shop, by-function
 * and all-item queries share. PlayerItem views are filled directly from the same row keys, and
 * owned counts come from GetItemOwn. Shop lists are further filtered by NeedShowInShop against the
 * user's base count and temple building levels. Lists sort by the row's a7 value, then by item id,
 * and every member is static with no fields of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemModel : MonoBehaviour
{
    /// <summary>
    /// Returns the shop entries of one category. A row is kept when its a1 category equals type,
    /// its a3 flag is nonzero and NeedShowInShop accepts the parsed item. For example, with type 2,
    /// a row with a1=2, a3=1 is kept and a row with a1=2, a3=0 is dropped. A type outside 0 to
    /// ITEM_CATEGORY.NONE-1 or an invalid item table gives an empty list.
    /// </summary>
    static public List<Item> GetShopItemList(int type = 0)
    {
        
        List<Item> result = new List<Item>();
        JSONObject jsonItemList = GameData.GetItemList();
        if (JSONObject.IsValid(jsonItemList))
        {
            if (type < 0 || type >= (int)ITEM_CATEGORY.NONE)
            {
                return result;
            }
            for (int i = 0; i < jsonItemList.keys.Count; i++)
            {
                string itemId = jsonItemList.keys[i].ToString();
                JSONObject itemInfo = jsonItemList[itemId];
                
                // Category and the a3 flag are read from the raw row first, so rows of other
                // categories or with a3=0 are never passed to ParseItem.
                ITEM_CATEGORY category = (ITEM_CATEGORY)(int)itemInfo["a1"].number;
                //是否需要加入列表
                bool needAdd = Convert.ToBoolean((int)itemInfo["a3"].number);
                if (category == (ITEM_CATEGORY)type && needAdd)
                {
                    Item item = ParseItem(itemId, jsonItemList[itemId]);
                    if (NeedShowInShop(item))
                    {
                        result.Add(item);
                    }
                }
            }
            // The order is ascending sort_index (row a7), with item id breaking ties. For example,
            // (a7=1, id 30), (a7=1, id 12) and (a7=0, id 50) sort to 50, 12, 30.
            result.Sort(
            delegate(Item x, Item y)
            {
                if (x.sort_index != y.sort_index)
                {
                    return x.sort_index.CompareTo(y.sort_index);
                }
                return x.item_id.CompareTo(y.item_id);
            });
        }
        return result;
    }
    //需要根据前置条件来取消显示Tag2/3
    static bool NeedShowInShop(Item item)
    {
        // Base build items each show at exactly one base count: SUB_BASE2_BUILD needs
        // GetHasBaseNum() to be 1, SUB_BASE3_BUILD needs 2, and so on up to SUB_BASE10_BUILD at 9.
        // So with 3 bases only SUB_BASE4_BUILD of these is offered. Items not listed in this
        // switch fall to default and show.
        switch (item.item_id)
        {
            case (int)ITEM_ID.SUB_BASE2_BUILD:
                return UserData.GetHasBaseNum() == 1;
            case (int)ITEM_ID.SUB_BASE3_BUILD:
                return UserData.GetHasBaseNum() == 2;
            case (int)ITEM_ID.SUB_BASE4_BUILD:
                return UserData.GetHasBaseNum() == 3;
            case (int)ITEM_ID.SUB_BASE5_BUILD:
                return UserData.GetHasBaseNum() == 4;
            case (int)ITEM_ID.SUB_BASE6_BUILD:
                return UserData.GetHasBaseNum() == 5;
            case (int)ITEM_ID.SUB_BASE7_BUILD:
                return UserData.GetHasBaseNum() == 6;
            case (int)ITEM_ID.SUB_BASE8_BUILD:
                return UserData.GetHasBaseNum() == 7;
            case (int)ITEM_ID.SUB_BASE9_BUILD:
                return UserData.GetHasBaseNum() == 8;
            case (int)ITEM_ID.SUB_BASE10_BUILD:
                return UserData.GetHasBaseNum() == 9;

            // The three MAIN_BASE upgrade items test the highest tmsj level from
            // BuildingModel.GetMaxLevel(0, ...) against adjoining ranges. The ranges are: below
            // TMSJ_LVL_2; from TMSJ_LVL_2 to below TMSJ_LVL_4; and from TMSJ_LVL_4 to below the
            // SHOP_TEMPLE_MCX_LVL basic factor. When those limits increase in that order, at most
            // one of the three shows at a time.
            case (int)ITEM_ID.MAIN_BASE13_UPFRADE:
                int level1 = BuildingModel.GetMaxLevel(0, (int)Const.buildingId.tmsj);
                return level1 < (int)Const.eTempleLevel.TMSJ_LVL_2;
            case (int)ITEM_ID.MAIN_BASE17_UPFRADE:
                int level2 = BuildingModel.GetMaxLevel(0, (int)Const.buildingId.tmsj);
                return level2 >= (int)Const.eTempleLevel.TMSJ_LVL_2 && level2 < (int)Const.eTempleLevel.TMSJ_LVL_4;
            case (int)ITEM_ID.MAIN_BASE20_UPFRADE:
                int level3 = BuildingModel.GetMaxLevel(0, (int)Const.buildingId.tmsj);
                return level3 >= (int)Const.eTempleLevel.TMSJ_LVL_4 && level3 < GameData.GetBasicFactor((int)Const.eBasicFactor.SHOP_TEMPLE_MCX_LVL);

            // The SUB_BASE upgrade items use the same level ranges, with the lowest also requiring
            // at least TMSJ_LVL_1. They check every tmsj level from GetLevelListInAll and show as
            // soon as any one is in range, so several of them can show together. An empty level
            // list hides them.
            case (int)ITEM_ID.SUB_BASE13_UPGRADE:
                {
                    List<int> levelListInAll = BuildingModel.GetLevelListInAll((int)Const.buildingId.tmsj);
                    foreach (int templeLevel in levelListInAll)
                    {
                        if (templeLevel >= (int)Const.eTempleLevel.TMSJ_LVL_1 && templeLevel < (int)Const.eTempleLevel.TMSJ_LVL_2)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            case (int)ITEM_ID.SUB_BASE17_UPGRADE:
                {
                    List<int> levelListInAllTwo = BuildingModel.GetLevelListInAll((int)Const.buildingId.tmsj);
                    foreach (int templeLevel in levelListInAllTwo)
                    {
                        if (templeLevel >= (int)Const.eTempleLevel.TMSJ_LVL_2 && templeLevel < (int)Const.eTempleLevel.TMSJ_LVL_4)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            case (int)ITEM_ID.SUB_BASE20_UPGRADE:
                {
                    List<int> levelListInAllThree = BuildingModel.GetLevelListInAll((int)Const.buildingId.tmsj);
                    // The upper bound comes from the SHOP_TEMPLE_MCX_LVL basic factor, the same
                    // limit MAIN_BASE20_UPFRADE uses, and is read once before the loop.
                    int maxTempleLevel = GameData.GetBasicFactor((int)Const.eBasicFactor.SHOP_TEMPLE_MCX_LVL);
                    foreach (int templeLevel in levelListInAllThree)
                    {
                        if (templeLevel >= (int)Const.eTempleLevel.TMSJ_LVL_4 && templeLevel < maxTempleLevel)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            default:
                return true;
        }
    }
    /// <summary>
    /// Builds PlayerItem views of the owned items of one category. It walks the user's item_list
    /// keys and looks each id up in the static table, skipping owned ids that have no table row.
    /// The count comes from the user list, AllowUse from a4, Rank from a7, and name and desc from
    /// GetItemDesc with empty-string fallbacks. An invalid source or an out-of-range type gives an
    /// empty list.
    /// </summary>
    static public List<PlayerItem> GetMyItemList(int type = 0)
    {
        List<PlayerItem> playerItemList = new List<PlayerItem>();
        JSONObject userItems = UserData.GetUserItems();
        JSONObject jsonUserItemList = null;
        JSONObject jsonItemList = GameData.GetItemList();
        // The user's level is read once here and used by the type 4 check inside the loop.
        int level = UserData.GetUserInfo().Level;
        if (JSONObject.IsValid(userItems))
        {
            jsonUserItemList = userItems["item_list"];
        }
        if (JSONObject.IsValid(jsonUserItemList) && JSONObject.IsValid(jsonItemList))
        {
            if (type < 0 || type >= (int)ITEM_CATEGORY.NONE)
            {
                return playerItemList;
            }
            for (int i = 0; i < jsonUserItemList.keys.Count; i++)
            {
                string itemId = jsonUserItemList.keys[i].ToString();
                JSONObject itemInfo = jsonItemList[itemId];
                if (!JSONObject.IsValid(itemInfo))
                {
                    continue;
                }

                if ((int)itemInfo["a1"].number == type)
                {
                    PlayerItem playerItem = new PlayerItem();
                    playerItem.itemId = int.Parse(itemId);
                    playerItem.count = (int)jsonUserItemList[itemId].number;
                    playerItem.type = (int)itemInfo["a1"].number;
                    playerItem.AllowUse = Convert.ToBoolean((int)itemInfo["a4"].number);
                    // Items of type 4 are also blocked when the user's level is below the row's a6
                    // value, which ParseItem stores as user_level. For example, a6=10 at level 8
                    // gives AllowUse false even when a4 is 1.
                    if (playerItem.type == 4
                        && level < (int)itemInfo["a6"].number)
                    {
                        playerItem.AllowUse = false;
                    }
                    playerItem.Rank = (int)itemInfo["a7"].number;
                    JSONObject itemDescInfo = GetItemDesc(playerItem.itemId);
                    playerItem.name = JSONObject.IsValid(itemDescInfo) ? itemDescInfo["name"].str : string.Empty;
                    // With Const.GM set, the id is prefixed to the shown name, for example item
                    // 1001 named Key becomes 1001-Key.
                    if (Const.GM)
                    {
                        playerItem.name = playerItem.itemId + "-" + playerItem.name;
                    }
                    playerItem.desc = JSONObject.IsValid(itemDescInfo) ? itemDescInfo["desc"].str : string.Empty;
                    playerItem.icon = GetItemIconName(playerItem.itemId);
                    playerItemList.Add(playerItem);
                }
            }
            // Sorts by Rank, then itemId, the same order CompareItemByRankAndId gives.
            playerItemList.Sort(
            delegate(PlayerItem x, PlayerItem y)
            {
                if (x.Rank != y.Rank)
                {
                    return x.Rank.CompareTo(y.Rank);
                }
                return x.itemId.CompareTo(y.itemId);
            });
        }
        return playerItemList;
    }

    /// <summary>
    /// Joins the chest table row for id with the item row of the same id. The chest's a0 becomes
    /// TimeToLive and its a1 is parsed into the reward list, while the item supplies name, icon,
    /// prices and time limit. Without a chest row, the result is a Chest holding only the empty
    /// reward list created here.
    /// </summary>
    static public Chest GetChestById(int id)
    {
        Chest chest = new Chest();
        chest.list = new List<Reward>();
        JSONObject chestList = GameData.GetChestList();
        if (JSONObject.IsValid(chestList) && chestList.HasField(id.ToString()))
        {
            JSONObject chestInfo = chestList[id.ToString()];
            chest.TimeToLive = (int)chestInfo["a0"].number;
            // GetItemById returns a default Item when the item table lacks the id, so these fields
            // then take default values.
            Item item = GetItemById(id);
            chest.chestName = item.itemName;
            JSONObject itemDescInfo = GetItemDesc(item.item_id);
            chest.chestDes = JSONObject.IsValid(itemDescInfo) ? itemDescInfo["chest_desc"].str : string.Empty;
            chest.iconID = GetItemIconName(item.item_id);
            chest.chestID = item.item_id;
            // canBuy here carries the discount flag, which is set when a5 is below a0, not the
            // item's a3 flag.
            chest.canBuy = item.discount_item;
            chest.NowPrice = item.gem_count;
            chest.OriginPrice = item.base_gem_count;
            chest.TimeLimit = item.Time;
            chest.count = GetItemOwn(id);
            chest.canUse = false;
            // The chest is usable only when its a17 flag (isCanOpen) is set and the user's level
            // is at least its user_level. For example, user_level 5 opens at level 5 but not at
            // level 4.
            if (item.isCanOpen && item.user_level <= UserData.GetUserInfo().Level)
            {
                chest.canUse = true;
            }
            //开箱子时展示
            chest.list = DataUtil.ParseRewardList(chestInfo["a1"]);
        }
        return chest;
    }

    /// <summary>
    /// Returns the parsed row for id, or a new default Item when the table is invalid or has no
    /// such key. Callers always get an Item and must check fields such as item_id to tell the two
    /// apart.
    /// </summary>
    static public Item GetItemById(int id)
    {
        Item item = new Item();
        JSONObject itemList = GameData.GetItemList();
        if (JSONObject.IsValid(itemList) && itemList.HasField(id.ToString()))
        {
            item = ParseItem(id.ToString(), itemList[id.ToString()]);
        }
        return item;
    }

    /// <summary>
    /// Returns gem_count when ParseItem marked the item as discounted (a5 below a0), else
    /// base_gem_count, which makes it the lower of the two. For example, a0=100, a5=80 gives 80,
    /// while a0=100, a5=120 gives 100.
    /// </summary>
    static public int GetItemNowPrice(int id)
    {
        Item item = GetItemById(id);
        if (item.discount_item)
        {
            return item.gem_count;
        }
        return item.base_gem_count;
    }

    /// <summary>
    /// 箱子总数
    /// </summary>
    /// <returns></returns>
    static public int GetChestNum()
    {
        // Sums owned counts of chest-category items whose AllowUse survives GetMyItemList's
        // checks, so chests the user cannot use yet are left out. For example, 3 usable and 2
        // blocked chests give 3.
        int num = 0;
        List<PlayerItem> list = GetMyItemList((int)ITEM_CATEGORY.CHEST);
        for (int i = 0; i < list.Count; i++)
        {
            if(list[i].AllowUse)
            {
                num += list[i].count;
            }
        }
        return num;
    }

    /// <summary>
    /// Maps raw row keys a0 through a17 onto Item fields, deriving discount_item as a5 &lt; a0.
    /// ModuleId and buildingId come from entries 1 and 2 of the a16 array and are set only when the
    /// array is long enough. A two-entry a16 sets ModuleId but leaves buildingId at its default. An
    /// invalid row yields a default Item with no id.
    /// </summary>
    static private Item ParseItem(string itemId, JSONObject itemInfo)
    {
        Item item = new Item();
        if (JSONObject.IsValid(itemInfo))
        {
            item.item_id = int.Parse(itemId);

            //增加字段-美术图标名称
            item.itemNameIcon = GetItemIconName(item.item_id);
            
            item.base_gem_count = (int)itemInfo["a0"].number;
            item.Category = (int)itemInfo["a1"].number;
            item.Function = (int)itemInfo["a2"].number;
            item.canBuy = Convert.ToBoolean((int)itemInfo["a3"].number);
            item.useable = Convert.ToBoolean((int)itemInfo["a4"].number);
            item.gem_count = (int)itemInfo["a5"].number;
            item.discount_item = (item.gem_count < item.base_gem_count ? true : false);
            item.user_level = (int)itemInfo["a6"].number;
            item.sort_index = (int)itemInfo["a7"].number;
            item.isShowTime = Convert.ToBoolean((int)itemInfo["a8"].number);
            item.Time = (int)itemInfo["a9"].number; //时限
            item.UseParam = (int)itemInfo["a10"].number;
            item.GuideId = (int)itemInfo["a11"].number;
            item.Coin = (int)itemInfo["a12"].number;
            if (itemInfo["a16"].list.Count > 1)
            {
                item.ModuleId = (int)itemInfo["a16"][1].number;
            }
            if (itemInfo["a16"].list.Count > 2)
            {
                item.buildingId = (int)itemInfo["a16"][2].number;
            }
            item.isCanOpen = Convert.ToBoolean((int)itemInfo["a17"].number);
            JSONObject itemDescInfo = GetItemDesc(item.item_id);
            // Without a text entry, the item is returned with its numbers filled but no name, desc
            // or owned count.
            if (!JSONObject.IsValid(itemDescInfo))
            {
                Debug.LogError("no item desc");
                return item;
            }
            item.itemName = itemDescInfo["name"].str;
            if (Const.GM)
            {
                item.itemName = item.item_id + "-" + item.itemName;
            }
            item.desc = itemDescInfo["desc"].str;
            // num is the owned count. GetMoveParam reads it to decide whether the move is paid.
            item.num = GetItemOwn(item.item_id);
        }
        return item;
    }

    /// <summary>
    /// Collects items whose a2 function equals function, in table key order with no sorting. Rows
    /// with the a3 flag set are always taken. With containsCanNotBeBought, rows with a3=0 are also
    /// taken, but only when their key parses as an int and the user owns at least one.
    /// </summary>
    static public List<Item> GetItemsByFunction(int function, bool containsCanNotBeBought = false)
    {
        List<Item> items = new List<Item>();
        JSONObject itemList = GameData.GetItemList();
        if (JSONObject.IsValid(itemList))
        {
            for (int i = 0; i < itemList.keys.Count; i++)
            {
                string itemId = itemList.keys[i].ToString();
                int id = -1;
                if ((int)itemList[itemId]["a2"].number == function)
                {
                    if (Convert.ToBoolean((int)itemList[itemId]["a3"].number))
                    {
                        items.Add(ParseItem(itemId, itemList[itemId]));
                    }
                    else
                    {
                        if (containsCanNotBeBought && int.TryParse(itemId, out id))
                        {
                            if (GetItemOwn(id) > 0)
                            {
                                items.Add(ParseItem(itemId, itemList[itemId]));
                            }
                        }
                    }
                }
            }
        }
        return items;
    }
    /// <summary>
    /// Matches any function in functionList and ignores both the a3 flag and owned counts. A null
    /// list gives an empty result.
    /// </summary>
    static public List<Item> GetItemsByFunction(List<int> functionList)
    {
        List<Item> items = new List<Item>();
        JSONObject itemList = GameData.GetItemList();
        if (JSONObject.IsValid(itemList) && functionList != null)
        {
            for (int i = 0; i < itemList.keys.Count; i++)
            {
                string itemId = itemList.keys[i].ToString();
                int function = (int)itemList[itemId]["a2"].number;
                if (functionList.Contains(function))
                {
                    items.Add(ParseItem(itemId, itemList[itemId]));
                }
            }
        }
        return items;
    }


    

 

    

    

    

    

    

    

    /// <summary>
    /// Builds an item_buy request with the item id as key0 and GetItemNowPrice as key1. For an item
    /// with a0=100 and a5=80, key1 is therefore 80.
    /// </summary>
    static public MdNetParam ItemBuy(int itemId)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "item_buy", 0, false, false);
        param.AddParam("key0", itemId);
        param.AddParam("key1", GetItemNowPrice(itemId));
        return param;
    }

    /// <summary>
    /// Builds an item_use request with the item id as key0 and objId as key1, where objId is -1
    /// when no target is given. For the two move items, MapModel.Fresh runs for the current city
    /// while the request is being built. The request's callback then broadcasts
    /// system:action_logic_get_map.
    /// </summary>
    static public MdNetParam ItemUse(int itemId,long objId=-1)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "item_use", 0, false, false);

        param.AddParam("key0", itemId);
        param.AddParam("key1", objId);
        if (itemId == (int)ITEM_ID.BASE_RANDOM_MOVE || itemId == (int)ITEM_ID.BASE_EXACT_MOVE)
        {
            MapModel.Fresh(CityModel.GetCurrId());
            param.callback =
                delegate(NetParam np)
                {
                    MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
                    return;
                };
        }
        return param;
    }

    /// <summary>
    /// Same as ItemUse but builds item_buy_and_use, with keyId added as key2. The move-item
    /// handling is unchanged.
    /// </summary>
    static public MdNetParam ItemBuyUse(int itemId,int keyId, long objId = -1)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "item_buy_and_use", 0, false, false);

        param.AddParam("key0", itemId);
        param.AddParam("key1", objId);
        param.AddParam("key2", keyId);

        if (itemId == (int)ITEM_ID.BASE_RANDOM_MOVE || itemId == (int)ITEM_ID.BASE_EXACT_MOVE)
        {
            MapModel.Fresh(CityModel.GetCurrId());
            param.callback =
                delegate(NetParam np)
                {
                    MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
                    return;
                };
        }
        return param;
    }

    //获得道具的拥有数
    static public int GetItemOwn(int itemId)
    {
        // Looks the id up in the user's item_list and returns its number. It returns 0 when the
        // user items, the list or the key are missing.
        JSONObject userItems = UserData.GetUserItems();
        JSONObject jsonUserItemList = null;
        if (JSONObject.IsValid(userItems))
        {
            jsonUserItemList = userItems["item_list"];
            if (JSONObject.IsValid(jsonUserItemList) && jsonUserItemList.HasField(itemId.ToString()))
            {
                return (int)jsonUserItemList[itemId.ToString()].number;
            }
        }
        return 0;
    }


    /// <summary>
    /// Parses every table row and sorts by sort_index, then item id, using
    /// CompareItemByCategoryAndId.
    /// </summary>
    static public List<Item> GetAllItemList()
    {
        List<Item> items = new List<Item>();
        JSONObject itemList = GameData.GetItemList();
        if (JSONObject.IsValid(itemList))
        {
            for (int i = 0; i < itemList.keys.Count; i++)
            {
                string itemId = itemList.keys[i].ToString();
                items.Add(ParseItem(itemId, itemList[itemId]));
            }
            items.Sort(CompareItemByCategoryAndId);
        }
        return items;
    }

    /// <summary>
    /// Returns the localized text entry for the id. When the text table is invalid or lacks the id,
    /// it logs an error and returns null, so callers test the result with JSONObject.IsValid before
    /// reading name or desc.
    /// </summary>
    static public JSONObject GetItemDesc(int itemId)
    {
        JSONObject itemDescs = DocmData.GetItemDescList();
        if (JSONObject.IsValid(itemDescs) && itemDescs.HasField(itemId.ToString()))
        {
            return itemDescs[itemId.ToString()];
        }
        Debug.LogError("no document of item");
        return null;
    }

    /// <summary>
    /// Starts from GetChestById. Unless TimeToLive equals CHEST.INFINITE, it replaces the table's
    /// reward list with the list parsed from UserData.GetChestResult.
    /// </summary>
    static public Chest GetUseChestReward(int id)
    {
        Chest chest = GetChestById(id);
        if (chest.TimeToLive != (int)CHEST.INFINITE)
        {
            chest.list = DataUtil.ParseRewardList(UserData.GetChestResult());
        }
        return chest;
    }

    static public int GetAddResourcePercentageFunctionId(int buildingId)
    {
        // Returns 0 for every building id.
        return 0;
    }

    static public string GetItemIconName(int type)
    {
        string strIconName = string.Empty;
        //时光城后继添加红利
        if (type >= (int)ITEM_ID.FEAST_1 && type <= (int)ITEM_ID.FEAST_20)
        {
            strIconName = DataUtil.GetIconName(ICON_TYPE.ITEM, (int)ITEM_ID.FEAST_1);
        }
        else
        {
            strIconName = DataUtil.GetIconName(ICON_TYPE.ITEM, type);
        }
        return strIconName;
    }

   

    /// <summary>
    /// Builds one PlayerItem with the same field rules as GetMyItemList, including the type 4 level
    /// check, for any id, owned or not. The count falls back to 0 when the user's list lacks the
    /// id. An id with no table row is logged and returns a default PlayerItem without itemId, and
    /// so does an invalid user list or table.
    /// </summary>
    static public PlayerItem GetPlayerItemById(int itemId)
    {
        JSONObject jsonItemList = GameData.GetItemList();
        JSONObject userItems = UserData.GetUserItems();
        JSONObject jsonUserItemList = null;
        PlayerItem playerItem = new PlayerItem();
        if (JSONObject.IsValid(userItems))
        {
            jsonUserItemList = userItems["item_list"];
        }
        if (JSONObject.IsValid(jsonUserItemList) && JSONObject.IsValid(jsonItemList))
        {
            string activeItemId = itemId.ToString();
            JSONObject itemInfo = jsonItemList[activeItemId];
            if (!JSONObject.IsValid(itemInfo))
            {
                Debuger.LogError("Error Item Id:" + activeItemId);
                return playerItem;
            }
            playerItem.itemId = itemId;
            playerItem.type = (int)itemInfo["a1"].number;
            playerItem.AllowUse = Convert.ToBoolean((int)itemInfo["a4"].number);
            if (playerItem.type == 4
                && UserData.GetUserInfo().Level < (int)itemInfo["a6"].number)
            {
                playerItem.AllowUse = false;
            }
            playerItem.Rank = (int)itemInfo["a7"].number;
            JSONObject itemDescInfo = GetItemDesc(playerItem.itemId);
            playerItem.name = JSONObject.IsValid(itemDescInfo) ? itemDescInfo["name"].str : string.Empty;
            if (Const.GM)
            {
                playerItem.name = playerItem.itemId + "-" + playerItem.name;
            }
            playerItem.desc = JSONObject.IsValid(itemDescInfo) ? itemDescInfo["desc"].str : string.Empty;
            playerItem.icon = GetItemIconName(playerItem.itemId);
            JSONObject userItem = jsonUserItemList[activeItemId];
            if (JSONObject.IsValid(userItem))
            {
                playerItem.count = (int)userItem.number;
            }
            else
            {
                playerItem.count = 0;
            }            
        }
        return playerItem;
    }

   /// <summary>
   /// 查看是否需要二次确认
   /// </summary>
   /// <returns>The confirm.</returns>
   /// <param name="itemId">Item identifier.</param>
   /// <param name="desc">Desc.</param>
   static public bool NeedConfirm(int itemId, ref string desc)
   {
        // RELOCATION always asks for confirmation, with label 69 as the text, before the item
        // table is consulted.
        switch (itemId)
        {
            case (int)ITEM_ID.RELOCATION:
                desc = DocmData.GetLabel(69);
                return true;
        }

        //看是否在类型有buff中
        Item item = GetItemById(itemId);
        // Each resource function listed here sets the same error text 20116 and goes on to the
        // buff check. Any other function returns false and leaves desc unchanged.
        switch (item.Function)
        {
            case (int)ITEM_FUNCTION.WOOD_20:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.WOOD_40:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.WOOD_60:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.WOOD_100:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.STORE_30:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.STORE_50:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.STORE_70:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.METAL_30:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.METAL_20:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.METAL_40:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.STONE_30:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.STONE_40:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.STONE_50:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.FOOD_50:
                desc = DocmData.GetErrorDesc(20116);
                break;

            case (int)ITEM_FUNCTION.FOOD_75:
                desc = DocmData.GetErrorDesc(20116);
                break;


            default:
                return false;
        }

        // The last buff whose buffEffectIDList contains the item's function is kept. With no
        // match, buff stays a fresh BuffInfoBrief, and the count check below relies on that new
        // object's buffEffectIDList being empty.
        List<BuffInfoBrief> listBuff = BuffInfoModel.GetBuffBriefList();
        BuffInfoBrief buff = new BuffInfoBrief();

        foreach (BuffInfoBrief var in listBuff)
        {
            if (var.buffEffectIDList.Contains(item.Function))
            {
                buff = var;
            }
        }

        //不存在该类型的buff，无需弹窗..
        if (buff.buffEffectIDList.Count <= 0)
        {
            return false;
        }

        //该类型有buff,判断相等与不等
        if (buff.isPostiveState && buff.param != item.ModuleId)
        {
            // Confirmation is asked only when the matching buff is positive and its param differs
            // from the item's ModuleId (a16 entry 1). In every false case reached after the
            // function switch, desc has already been set to text 20116.
            return true;
        }

        return false;
   }

    /// <summary>
    /// 传送道具
    /// </summary>
    /// <param name="city_id">The target city id.</param>
    static public MdNetParam GetMoveParam(long city_id)
    {
        // Builds a move_city request to city_id (key0) using the BASE_EXACT_MOVE item (key2). key1
        // is 0 when the user owns at least one of that item, otherwise it is the item's gem_count
        // (a5). Like ItemUse, it refreshes the current city's map while building, and its callback
        // broadcasts system:action_logic_get_map.
        MdNetParam netParam = new MdNetParam(Const.s_x_request_url, "move_city", 0, false, false);
        Item item = GetItemById((int)ITEM_ID.BASE_EXACT_MOVE);
        //用户有道具，则不需要金币
        if (item.num > 0)
        {
            netParam.AddParam("key1", 0);
        }
        else
        {
            netParam.AddParam("key1", item.gem_count);
        }
        netParam.AddParam("key2", item.item_id);
        netParam.AddParam("key0", city_id);
        MapModel.Fresh(CityModel.GetCurrId());
        netParam.callback =
            delegate(NetParam np)
            {
                MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
                return;
            };
        return netParam;
    }

    /// <summary>
    /// Orders by sort_index, then item_id. GetAllItemList sorts with it.
    /// </summary>
    static private int CompareItemByCategoryAndId(Item x, Item y)
    {
        if (x.sort_index != y.sort_index)
        {
            return x.sort_index.CompareTo(y.sort_index);
        }
        return x.item_id.CompareTo(y.item_id);
    }

    /// <summary>
    /// Orders PlayerItem entries by Rank, then itemId.
    /// </summary>
    static private int CompareItemByRankAndId(PlayerItem x, PlayerItem y)
    {
        if (x.Rank != y.Rank)
        {
            return x.Rank.CompareTo(y.Rank);
        }
        return x.itemId.CompareTo(y.itemId);
    }

    /// <summary>
    /// Gives the same ordering as CompareItemByCategoryAndId.
    /// </summary>
    static private int CompareItemByCatgoryAndId(Item x, Item y)
    {
        if (x.sort_index != y.sort_index)
        {
            return x.sort_index.CompareTo(y.sort_index);
        }
        return x.item_id.CompareTo(y.item_id);
    }
}
