/*
 * Builds and tracks lake tiles on a tile map whose coordinates run up to about 800 on each axis,
 * and derives a tile type for any coordinate. Seed arrays parsed by ReadLocalMapSeeds drive
 * GetTileTypeByPos. Lake coordinates live in shared static dictionaries, which are filled from a
 * network reply by Parse and LoadLake, grown at random by CreateLake, or toggled by
 * ClickToChangeLake. A water tile's type string comes from its eight-neighbour 0/1 string, matched
 * against a pattern table that is filled once. File helpers write seeds and lakes as JSON, merge
 * block files and export one connected lake; the file also holds scene-switch message helpers and
 * an exp progress bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Time = UnityEngine.Time;
using Random = UnityEngine.Random;
using System.Text;

/// <summary>
/// All state is static and shared by every caller of these methods.
/// </summary>
public class MapCreater {
    /// <summary>
    /// Values are stored and returned as ints; from seeds or chance GetTileTypeByPos yields only 0,
    /// 2, 3, 4 or 5, and yields 1 only through its lake check.
    /// </summary>
    public enum TILE_TYPE
    {
        GLASSLAND = 0,
        LAKE = 1,
        WOOD = 2,
        HILL = 3,
        MOUNTAIN = 4,
        PLAIN = 5,
        CITY = 6,
        RELIC = 7,
        STOREHOUSE = 8,
        BOSS = 9,
        TRIBE = 10,
        BLACK_WATER = 11,
        HONOUR_STELA = 12,
        DYNAMIC_TILE = 17,
    }
    /// <summary>
    /// Root folder under which CreateLocalMap, LogLakeBlock and MergeLakeFile build their
    /// server_&lt;cityIdx&gt;_lake paths.
    /// </summary>
    public static string map_path = "Assets/LocalMap/";
    /// <summary>
    /// X seeds followed by y seeds; GetTileTypeByPos reads the y seed at index 800 + y, so it needs
    /// at least 800 x entries.
    /// </summary>
    private static int[] mapSeeds;
    /// <summary>
    /// Maps eight-character neighbour strings to WaterDirectPivot values; filled once by
    /// LoadWaterTypeHash.
    /// </summary>
    private static Dictionary<string, int> coordTypeHash = new Dictionary<string, int>();
    /// <summary>
    /// Set of every water tile; the value is always true and only key presence is ever checked.
    /// </summary>
    public static Dictionary<Coord, bool> coord_to_lake_hash = new Dictionary<Coord, bool>();
    /// <summary>
    /// Per-lake tile lists keyed by the lake's starting coordinate, written by CreateLake and
    /// edited by ChangeCoordToHashList.
    /// </summary>
    public static Dictionary<Coord, List<Coord>> coord_to_lake_hash_list = new Dictionary<Coord, List<Coord>>();
    /// <summary>
    /// Growth steps per lake start, stored as pairs of candidate index and direction recorded by
    /// CreateLake.
    /// </summary>
    public static Dictionary<Coord, List<int>> coord_to_lake_hash_create_path = new Dictionary<Coord, List<int>>();
    /// <summary>
    /// Block ids, in the GetBlockIdByCoord format, that Parse has already handled, so RequestLake
    /// skips them.
    /// </summary>
    public static Dictionary<string, bool> block_exit_hash = new Dictionary<string, bool>();
    /// <summary>
    /// Leaves mapSeeds and coordTypeHash as they are, so seeds and the pattern table survive a
    /// clear.
    /// </summary>
    public static void Clear() {
        coord_to_lake_hash.Clear();
        coord_to_lake_hash_list.Clear();
        block_exit_hash.Clear();
        coord_to_lake_hash_create_path.Clear();
    }
    /// <summary>
    /// Parses JSON holding the arrays x_s and y_s into one int array with the x values first; a
    /// file from CreateLocalMap therefore puts its y seeds at 800..1599. Returns false for a null
    /// string and true otherwise.
    /// </summary>
    public static bool ReadLocalMapSeeds(string map_seed) {
        if (map_seed == null) {
            Debug.Log("null");
            return false;
        }

        JSONObject mapjson = new JSONObject(map_seed);
        int count = mapjson["x_s"].list.Count;
        int ycount = mapjson["y_s"].list.Count;
        int seedCount = count + ycount;
        mapSeeds = new int[seedCount];
        for (var i = 0; i < count; i++) {
            mapSeeds[i] = (int)mapjson["x_s"][i].number;
        }
        for (var i = 0; i < ycount; i++) {
            mapSeeds[count + i] = (int)mapjson["y_s"][i].number;
        }
        return true;
    }

    #region script create localmap lake
    public struct LakeCreatePath {
        public Coord pivot_coord;
        public short part_count;
        public BetterList<int> direction_index;
    }
    public enum WaterDirectPivot {
        Top, Bottom, Left, Right,
        TopB, BottomB, LeftB, RightB,
        TopLeft, TopRight, BottomLeft, BottomRight,
        TopEdge, BottomEdge, LeftEdge, RightEdge,
        Center, CenterLR, CenterTB,
    }
    public enum WaterOffset {
        left, top_left, top, top_right, right, bottom_right, bottom, bottom_left,
    }
    /// <summary>
    /// Writes a new seed file in the same x_s/y_s layout that ReadLocalMapSeeds parses, with 800
    /// values per array. Each value comes from Random.Range(0, 20), which for ints gives 0 to 19.
    /// The file is named &lt;cityIdx&gt;_lake_bytes_map.bytes under the server_&lt;cityIdx&gt;_lake
    /// path.
    /// </summary>
    public static void CreateLocalMap(int cityIdx = 0) {
        JSONObject _bytejson = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject _x_arrayjson = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < 800; i++) {
            int value = UnityEngine.Random.Range(0, 20);

            _x_arrayjson.Add(new JSONObject(value));
        }
        _bytejson.AddField("x_s", _x_arrayjson);
        JSONObject _y_arrayjson = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < 800; i++) {
            int value = UnityEngine.Random.Range(0, 20);
            _y_arrayjson.Add(new JSONObject(value));
        }
        _bytejson.AddField("y_s", _y_arrayjson);
        string block_bytes = _bytejson.ToString();
        CFileUtil.WriteBinary(map_path + "server_"+cityIdx + "_lake", cityIdx + "_lake_bytes_map.bytes",
            System.Text.Encoding.Default.GetBytes(block_bytes));
    }

    /// <summary>
    /// 1：0-5 lake ，permanent block
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public static int GetTileTypeByPos(int x, int y) {
        // A water tile counts as LAKE only when its neighbour string matches a pattern; a water
        // tile with no match falls through to the rules below.
        if (CheckIsWaterPlain(x, y) && GetWaterType(x, y) != string.Empty) {
            return (int)TILE_TYPE.LAKE;
        }
        // Without seeds the type is drawn at random on each call, so the same tile can come back
        // with a different type.
        if (mapSeeds == null) {
            int type = UnityEngine.Random.Range(0, 6);
            if (type == 1) { type = 2; }
            return type;
        }
        // Shifts to a 0-based index and clamps it to 0..799: x=1 gives 0, x=0 gives -1 and then 0,
        // and any x of 799 or more gives 799.
        x = (x >= 799 ? 799 : x - 1);
        y = (y >= 799 ? 799 : y - 1);
        x = (x < 0 ? 0 : x);
        y = (y < 0 ? 0 : y);
        // Example: x=10 and y=20 become 9 and 19; with mapSeeds[9]=3 and mapSeeds[809]=4 the sum
        // is 3+4+9+19 = 35, and 35 % 6 = 5, which is PLAIN. A result of 1 (LAKE) is turned into 2
        // so that only the check above yields LAKE.
        int rand = ((mapSeeds[x] + mapSeeds[800 + y] + x + y) % 6);
        if (rand == 1) { rand = 2; }
        return rand;
    }
    /// <summary>
    /// True once Parse has recorded the block that holds pos, whether or not that block contained
    /// any lake.
    /// </summary>
    private static bool ContainLake(Coord pos) {
        string blockId = GetBlockIdByCoord(pos.x, pos.y);
        return ContainsBlock(blockId);
    }
    private static bool ContainsBlock(string blockId) {
        return block_exit_hash.ContainsKey(blockId);
    }
    //返回中心点id
    private static string GetBlockIdByCoord(int x, int y) {
        // Subtracting 1 before dividing by 200 groups coordinates 1..200, 201..400 and so on.
        // Example: (450, 130) gives block indexes 2 and 0, so the id is 2*200*1000 + 0 = "400000".
        // That is the x*1000+y encoding of CoordToServerCoord applied to (400, 0).
        x = ((x - 1) / 200);
        y = ((y - 1) / 200);
        string blockId = ((x * 200 * 1000) + (y * 200)).ToString();
        return blockId;
    }
    /// <summary>
    /// Asks the server for a block's lake file only while that block is not yet in block_exit_hash.
    /// The file key is the server id plus the block id, and Parse handles the reply.
    /// </summary>
    public static void RequestLake(Coord req_pos) {
        if (!ContainLake(req_pos)) {
            MdNetParam param = new MdNetParam(Const.s_x_request_url, "lake", 5, true, true);
            string file_path = (UserData.GetServerId() + "_lake_bytes_" + GetBlockIdByCoord(req_pos.x, req_pos.y));

            Debuger.Log("begin load lake:" + Time.realtimeSinceStartup + "," + req_pos.x + ", " + req_pos.y + " , " + file_path);
            param.AddParam("key0", file_path);
            param.callback = Parse;
            NetProtocol.AsyncRequest(param);
        }
    }
    /// <summary>
    /// 1：0-5 lake ，permanent block
    /// </summary>
    /// <param name="param"></param>
    public static void Parse(NetParam param) {
        // Uses the value of the last entry in path_param as the file name; with the single key0
        // added by RequestLake, this is the requested path.
        string fileName = string.Empty;
        foreach (DictionaryEntry keyValuePair in param.path_param) {
            fileName = keyValuePair.Value.ToString();
        }
        string blockId = GetBlockIdByFileName(fileName);
        // The block is marked before its table is read, so a block whose data is missing still
        // counts as handled and is not requested again.
        if (!block_exit_hash.ContainsKey(blockId)) {
            block_exit_hash.Add(blockId, true);
        } else {
            return;
        }
        // Lake bytes are decoded with Encoding.Default, the same encoding LakeHashToBytes uses.
        // After loading, listeners are told through data:action_svr_lake_update.
        DataTable table = DataManager.GetTable(fileName);
        if (table == null || table.bs == null) {
            return;
        }
        LoadLake(new JSONObject(System.Text.Encoding.Default.GetString(table.bs)));
        MsgManager.Broadcast("data:action_svr_lake_update", new Hashtable());
    }
    private static string GetBlockIdByFileName(string fileName) {
        if (string.IsNullOrEmpty(fileName)) {
            return string.Empty;
        }
        return CFileUtil.GetSubPath(fileName, "_");
    }

    public static bool CheckIsWaterPlain(int x, int y) {
        return coord_to_lake_hash.ContainsKey(new Coord(x, y));
    }
    /// <summary>
    /// Does nothing when the tile is already water.
    /// </summary>
    private static void AddWaterPlain(Coord coord) {
        if (!coord_to_lake_hash.ContainsKey(coord)) {
            coord_to_lake_hash.Add(coord, true);
        }
    }
    /// <summary>
    /// 编辑地形
    /// </summary>
    /// <param name="map_coord"></param>
    public static void ClickToChangeLake(Coord map_coord) {
        // Toggles the tile. A dry tile becomes water and joins a neighbouring lake's list; a water
        // tile leaves the set and that list.
        if (!coord_to_lake_hash.ContainsKey(map_coord)) {
            coord_to_lake_hash.Add(map_coord, true);
            ChangeCoordToHashList(1, map_coord);
        } else {
            coord_to_lake_hash.Remove(map_coord);
            ChangeCoordToHashList(0, map_coord);
        }
    }
    static void ChangeCoordToHashList(int change_type, Coord coord) {
        // Looks for a lake list holding a tile at squared distance 1 from coord, which means one
        // step along exactly one axis. The break leaves only the inner loop, so when several lakes
        // qualify the last one enumerated wins. If no lake qualifies, closeKey keeps its default
        // value.
        int distance = 1;
        Coord closeKey = new Coord();
        foreach (KeyValuePair<Coord, List<Coord>> item in coord_to_lake_hash_list) {
            for (int i = 0; i < item.Value.Count; i++) {
                if (MyDistance(item.Value[i], coord) == distance) {
                    closeKey = item.Key;
                    break;
                }
            }
        }
        if (coord_to_lake_hash_list.ContainsKey(closeKey)) {
            List<Coord> coordList = coord_to_lake_hash_list[closeKey];
            // change_type 1 adds and 0 removes; any other value changes nothing.
            if (change_type == 1) {
                coordList.Add(coord);
            } else if (change_type == 0) {
                coordList.Remove(coord);
            }
            coordList = coord_to_lake_hash_list[closeKey];
        }
    }

    /// <summary>
    /// Squared Euclidean distance with no square root: (0,0) to (3,4) gives 25.
    /// </summary>
    public static int MyDistance(Coord start, Coord end) {
        return (start.x - end.x) * (start.x - end.x) + (start.y - end.y) * (start.y - end.y);
    }
    /// <summary>
    /// Replaces any earlier list stored for the same start instead of merging with it.
    /// </summary>
    public static void AddWaterPlainList(Coord start_coord, List<Coord> lakeCoordList) {
        if (coord_to_lake_hash_list.ContainsKey(start_coord)) {
            coord_to_lake_hash_list.Remove(start_coord);
        }
        coord_to_lake_hash_list.Add(start_coord, lakeCoordList);
    }

    /// <summary>
    /// Replaces any earlier path stored for the same start instead of merging with it.
    /// </summary>
    public static void AddCreateLakePath(Coord start_coord, List<int> path_array) {
        if (coord_to_lake_hash_create_path.ContainsKey(start_coord)) {
            coord_to_lake_hash_create_path.Remove(start_coord);
        }
        coord_to_lake_hash_create_path.Add(start_coord, path_array);
    }

    /// <summary>
    /// Example: a tile whose eight neighbours are all water gives "11111111", which maps to Center
    /// (16), so the result is "1002-16". A tile with no matching pattern gives an empty string.
    /// </summary>
    public static string GetWaterType(int x, int y) {
        string direction = GetWaterDirection(x, y);
        if (GetWaterSpType(direction) == -1) {
            Debug.Log("invalid water:" + x + "," + y);
            return string.Empty;
        }
        string type = (1002 + "-" + GetWaterSpType(direction));
        return type;
    }
    /// <summary>
    /// Builds an eight-character string of '0' and '1', one per neighbour, in WaterOffset order
    /// from left through bottom_left.
    /// </summary>
    private static string GetWaterDirection(int x, int y) {
        string result = string.Empty;
        for (int i = 0; i < 8; i++) {
            var returnCoord = GetTileOffsetCoord(x, y, (WaterOffset)i);
            result += CheckIsWater(returnCoord.x, returnCoord.y);
        }
        return result;
    }
    private static Coord GetTileOffsetCoord(int x, int y, WaterOffset direction) {
        // Rows are staggered. Diagonal neighbours lie in rows y±1, at x and x+1 on even rows and
        // at x-1 and x on odd rows, while top and bottom lie two rows away in the same column.
        // Example: (5,4) has top_left (5,3) and top_right (6,3); (5,3) has top_left (4,2) and
        // top_right (5,2).
        int start = ((y % 2 == 0) ? (x) : (x - 1));
        int end = ((y % 2 == 0) ? (x + 1) : (x));
        switch (direction) {
            case WaterOffset.left: { return new Coord(x - 1, y); }
            case WaterOffset.top_left: { return new Coord(start, y - 1); }
            case WaterOffset.top: { return new Coord(x, y - 2); }
            case WaterOffset.top_right: { return new Coord(end, y - 1); }
            case WaterOffset.right: { return new Coord(x + 1, y); }
            case WaterOffset.bottom_right: { return new Coord(end, y + 1); }
            case WaterOffset.bottom: { return new Coord(x, y + 2); }
            case WaterOffset.bottom_left: { return new Coord(start, y + 1); }
            default: { return new Coord(0, 0); }
        }
    }
    private static string CheckIsWater(int returnX, int returnY) {
        return (CheckIsWaterPlain(returnX, returnY) ? 1 : 0).ToString();
    }
    private static int GetWaterSpType(string print) {
        // Tries an exact match first. Otherwise it returns the value of the first pattern, in
        // dictionary enumeration order, that fits with '2' as a wildcard; -1 means no pattern
        // fits.
        LoadWaterTypeHash();
        if (coordTypeHash.ContainsKey(print)) {
            return coordTypeHash[print];
        } else {
            foreach (KeyValuePair<string, int> item in coordTypeHash) {
                if (CheckIsValidWater(print, item.Key)) {
                    return item.Value;
                }
            }
        }
        return -1;
    }
    private static bool CheckIsValidWater(string print, string item) {
        // Each position must match unless the pattern has '2' there. Example: "11110001" fits
        // "11112221", because positions 4 to 6 are wildcards and the rest agree, which gives
        // TopLeft.
        if (print.Length > item.Length) { return false; }
        for (int i = 0; i < print.Length; i++) {
            if (item[i].ToString() == "2" || print[i] == item[i]) {
                continue;
            }
            return false;
        }
        return true;
    }
    public static void LoadWaterTypeHash() {
        // Fills the table only while it is empty. Every key is distinct, so Dictionary.Add does
        // not throw.
        if (coordTypeHash.Count != 0) { return; }
        coordTypeHash.Add("11112221", (short)MapCreater.WaterDirectPivot.TopLeft);
        coordTypeHash.Add("21111122", (short)MapCreater.WaterDirectPivot.TopRight);
        coordTypeHash.Add("22211111", (short)MapCreater.WaterDirectPivot.BottomRight);
        coordTypeHash.Add("11222111", (short)MapCreater.WaterDirectPivot.BottomLeft);
        coordTypeHash.Add("21112222", (short)MapCreater.WaterDirectPivot.Top);
        coordTypeHash.Add("22222111", (short)MapCreater.WaterDirectPivot.Bottom);
        coordTypeHash.Add("11222221", (short)MapCreater.WaterDirectPivot.Left);
        coordTypeHash.Add("22211122", (short)MapCreater.WaterDirectPivot.Right);
        coordTypeHash.Add("11111101", (short)MapCreater.WaterDirectPivot.TopB);
        coordTypeHash.Add("11110111", (short)MapCreater.WaterDirectPivot.LeftB);
        coordTypeHash.Add("01111111", (short)MapCreater.WaterDirectPivot.RightB);
        coordTypeHash.Add("11011111", (short)MapCreater.WaterDirectPivot.BottomB);

        coordTypeHash.Add("01110000", (short)MapCreater.WaterDirectPivot.TopEdge);
        coordTypeHash.Add("11000001", (short)MapCreater.WaterDirectPivot.LeftEdge);

        coordTypeHash.Add("11111111", (short)MapCreater.WaterDirectPivot.Center);
        coordTypeHash.Add("11011101", (short)MapCreater.WaterDirectPivot.CenterLR);
        coordTypeHash.Add("01110111", (short)MapCreater.WaterDirectPivot.CenterTB);
    }

    #region other method
    public static void CreateLake(Coord start_coord, int random) {
        // Grows a lake from start_coord until about random tiles have been added. Nothing happens
        // when the start lies outside 2..799 on either axis, or when it is already surrounded by
        // water (Center).
        if (!CheckValidPos(start_coord)) {
            return;
        }
        if (GetWaterSpType(GetWaterDirection(start_coord.x, start_coord.y)) == (short)WaterDirectPivot.Center)
        {
            return;
        }
        Coord coord = new Coord(start_coord.x, start_coord.y);
        List<Coord> lakeCoordList = new List<Coord>();
        List<Coord> validMoveList = new List<Coord>();
        List<int> path_array = new List<int>();
        // The start tile is made water first, so it is already part of the neighbour strings the
        // growth loop reads.
        AddWaterPlain(coord);
        lakeCoordList.Add(coord);
        while (random > 0) {
            // Candidates are lake tiles inside the valid range that are not yet surrounded by
            // water. If none remain, the method returns at once, leaving the tiles already added
            // in coord_to_lake_hash and storing no list.
            validMoveList.Clear();
            for (int i = 0; i < lakeCoordList.Count; i++) {
                if (GetWaterSpType(GetWaterDirection(lakeCoordList[i].x, lakeCoordList[i].y)) 
                    != (short)WaterDirectPivot.Center 
                    && CheckValidPos(lakeCoordList[i]))
                {
                    validMoveList.Add(lakeCoordList[i]);
                }
            }
            if (validMoveList.Count == 0) {
                Debug.LogError("can't add part of lake.");
                return;
            }
            // move_earth 0..3 picks a side, which CheckAndAddPart turns into a main offset plus
            // its two ring neighbours.
            int index = UnityEngine.Random.Range(0, validMoveList.Count);
            int move_earth = UnityEngine.Random.Range(0, 4);
            string oldDirection = GetWaterDirection(validMoveList[index].x, validMoveList[index].y);
            List<Coord> waterList = CheckAndAddPart(validMoveList[index], move_earth);
            if (waterList.Count > 0) {
                // A pair is recorded only when the step added tiles. index is a position in that
                // step's validMoveList, not in lakeCoordList.
                path_array.Add(index); path_array.Add(move_earth);
            }
            for (int i = 0; i < waterList.Count; i++) {
                lakeCoordList.Add(waterList[i]);
            }
            // A step adds up to three tiles, so the total can overshoot: with random = 4, two
            // steps of three end at -2 with six new tiles. A step that adds nothing leaves random
            // unchanged, and the loop tries again.
            random -= waterList.Count;
        }
        // On failure, every tile in the list, the start included, is taken out of
        // coord_to_lake_hash.
        if (CheckIsValidLake(lakeCoordList)) {
            AddWaterPlainList(start_coord, lakeCoordList);
            if (path_array.Count > 0) {
                AddCreateLakePath(start_coord, path_array);
            }
        } else {
            Debug.LogError("Lake not valid: " + start_coord);
            for (int i = 0; i < lakeCoordList.Count; i++) {
                if (coord_to_lake_hash.ContainsKey(lakeCoordList[i])) {
                    coord_to_lake_hash.Remove(lakeCoordList[i]);
                }
            }
        }
    }

    private static bool CheckIsValidLake(List<Coord> lakeList) {
        // Bounds here are 0..800 inclusive, wider than those of CheckValidPos. The lake also fails
        // when any tile's neighbour string matches no pattern.
        for (int i = 0; i < lakeList.Count; i++) {
            if (lakeList[i].x < 0 || lakeList[i].x > 800 || lakeList[i].y < 0 || lakeList[i].y > 800) {
                Debug.LogError("CheckIsValidLake not valid: " + lakeList[i]);
                return false;
            }
            string direction = GetWaterDirection(lakeList[i].x, lakeList[i].y);
            if (GetWaterSpType(direction) == -1) {
                return false;
            }

        }
        return true;
    }

    /// <summary>
    /// 水的位置
    /// </summary>
    /// <param name="curPos"></param>
    /// <returns></returns>
    private static bool CheckValidPos(Coord curPos) {
        // Both axes must lie in 2..799 inclusive.
        if (curPos.x <= 1 || curPos.x > 799 || curPos.y <= 1 || curPos.y > 799) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 在周围随机移动一格添加水块
    /// </summary>
    /// <param name="curPos"></param>
    /// <param name="index"></param>
    private static List<Coord> CheckAndAddPart(Coord curPos, int index) {
        string oldDirection = GetWaterDirection(curPos.x, curPos.y);
        List<Coord> waterList = new List<Coord>();

        // tag = index*2 selects left, top, right or bottom, and tag±1, wrapped within 0..7, adds
        // the two diagonals beside it. Example: index 3 gives bottom (6), bottom_left (7) and
        // bottom_right (5); index 0 wraps to bottom_left (7). Tiles are added without a range
        // check, and CheckIsValidLake later rejects the lake if one lies outside 0..800.
        int tag = index * 2;
        Coord lakeTile = GetTileOffsetCoord(curPos.x, curPos.y, (WaterOffset)(tag));
        if (CheckAndAddToMap(lakeTile))
        {
            waterList.Add(lakeTile);
        }

        int tyTag = ((tag + 1) > 7 ? 0 : tag + 1);
        lakeTile = GetTileOffsetCoord(curPos.x, curPos.y, (WaterOffset)(tyTag));
        if (CheckAndAddToMap(lakeTile))
        {
            waterList.Add(lakeTile);
        }

        tyTag = ((tag - 1) < 0 ? 7 : tag - 1);
        lakeTile = GetTileOffsetCoord(curPos.x, curPos.y, (WaterOffset)(tyTag));
        if (CheckAndAddToMap(lakeTile))
        {
            waterList.Add(lakeTile);
        }
        return waterList;
    }
    /// <summary>
    /// 是水域就不添加
    /// </summary>
    /// <param name="lakeTile"></param>
    /// <returns></returns>
    private static bool CheckAndAddToMap(Coord lakeTile) {
        // Returns true only for a tile that was dry and is now water, so the caller's list holds
        // only new tiles.
        if (!CheckIsWaterPlain(lakeTile.x, lakeTile.y)) {
            AddWaterPlain(lakeTile);
            return true;
        }
        return false;
    }
    #endregion

    public static void LogAllLake(string blockId, int cityIdx = 0) {
        // Writes the current water set to a file named by blockId before clearing the water set,
        // the lake lists and the growth paths. The logged count is that of the growth paths.
        LogLakeBlock(blockId, cityIdx);
        coord_to_lake_hash_list.Clear();
        coord_to_lake_hash.Clear();
        Debug.Log("CMap.coord_to_lake_hash.Count:" + coord_to_lake_hash_create_path.Count);
        coord_to_lake_hash_create_path.Clear();   
    }
    private static void LogLakeBlock(string fileName, int cityIdx = 0) {
        CFileUtil.WriteBinary(map_path + "server_" + cityIdx+"_lake", fileName,
            LakeHashToBytes());
    }
    public static byte[] LakeHashToBytes() {
        // Each water tile becomes one number x*1000+y in a JSON array, turned into bytes with
        // Encoding.Default; LoadLake reads this format back.
        JSONObject _lakearray = new JSONObject(JSONObject.Type.ARRAY);
        foreach (KeyValuePair<Coord, bool> item in coord_to_lake_hash) {
            int serverCoord = CoordToServerCoord(item.Key);
            _lakearray.Add(new JSONObject(serverCoord));
        }
        byte[] bytes = System.Text.Encoding.Default.GetBytes(_lakearray.ToString());
        return bytes;
    }

    /// <summary>
    /// protocol_coord = x*1000+y
    /// </summary>
    /// <param name="coord"></param>
    /// <returns></returns>
    public static int CoordToServerCoord(Coord coord) {
        // Example: (12, 345) gives 12345. It round-trips through ServerCoordToCoord only while y
        // stays between 0 and 999.
        return coord.x * 1000 + coord.y;
    }

    /// <summary>
    /// protocol_coord = x*1000+y
    /// </summary>
    /// <param name="serverCoord"></param>
    /// <returns></returns>
    public static Coord ServerCoordToCoord(int serverCoord) {
        // Example: 12345 gives (12, 345).
        return new Coord(serverCoord / 1000, serverCoord % 1000);
    }
    /// <summary>
    /// 加载服务器的湖泊坐标
    /// </summary>
    /// <param name="lakeJsonArray"></param>
    /// <returns></returns>
    public static bool LoadLake(JSONObject lakeJsonArray) {
        // Adds every entry to coord_to_lake_hash without clearing it first, so loaded blocks
        // accumulate; lake lists and paths are not rebuilt. Returns false only when the JSON is
        // not valid.
        if (!JSONObject.IsValid(lakeJsonArray)) {
            return false;
        }
        Coord start_coord_from_svr;
        for (int i = 0; i < lakeJsonArray.list.Count; i++) {
            start_coord_from_svr = ServerCoordToCoord((int)lakeJsonArray[i].longNumber);
            AddWaterPlain(start_coord_from_svr);
        }
        return true;
    }

   public static void MergeLakeFile(int cityIdx) {
        //读取center
        string tmpPath = map_path + "server_" + cityIdx + "_lake/";
       // Appends every entry of center_lake.bytes to each block file in a 4 by 4 grid, skipping
       // (2, 2), so 15 files are rewritten. Entries are appended as they are, with no check for
       // ones already present.
       byte[] bytes = CFileUtil.ReadBinary(tmpPath, "center_lake.bytes");
       string str = System.Text.Encoding.Default.GetString(bytes);
        JSONObject centerArray = new JSONObject(str);
        int begin_x = 0, begin_y = 0;
        while (begin_y < 4) {
            // begin_x must advance before continue, because otherwise the loop would revisit this
            // cell forever.
            if (begin_x == 2 && begin_y == 2) {
                begin_x++;
                continue;
            }
           // The name uses the same id as GetBlockIdByCoord: begin_x=1 and begin_y=3 give
           // <cityIdx>_lake_bytes_200600.bytes.
           byte[] _bytes1 = CFileUtil.ReadBinary(tmpPath, ( cityIdx + "_lake_bytes_" +( begin_x * 200 * 1000 + begin_y * 200) + ".bytes"));
            string str1 = System.Text.Encoding.Default.GetString(_bytes1);
            JSONObject tmpArray = new JSONObject(str1);
            for (int i = 0; i < centerArray.list.Count; i++) {
                tmpArray.Add(centerArray[i]);
            }

            CFileUtil.WriteStringFile(tmpPath, cityIdx + "_lake_bytes_" + (begin_x * 200 * 1000 + begin_y * 200) + ".bytes", tmpArray.ToString());
            begin_x++;
            if (begin_x >= 4) {
                begin_x = 0;
                begin_y++;
            }
        }
    }

   public static void GetLakeBySelect(Coord selectBt) {
        // Does nothing unless the selected tile is water.
        if (CheckIsWater(selectBt.x,selectBt.y) != "1") {
            return;
        }
        BetterList<int> list = new BetterList<int>();
        list.Add(CoordToServerCoord(selectBt));
        bool change = true;
        // Breadth-first search over the eight neighbours. list.size is re-read on each pass, so
        // tiles appended inside the loop are visited later, and list itself doubles as the visited
        // set.
        for (int i = 0; i < list.size; i++) {
            selectBt = ServerCoordToCoord(list[i]);
            for (int j = 0; j < 8; j++) {
                var returnCoord = GetTileOffsetCoord(selectBt.x, selectBt.y, (WaterOffset)j);
                if (CheckIsWater(returnCoord.x, returnCoord.y) == "1" && !list.Contains(CoordToServerCoord(returnCoord)))
                {
                    list.Add(CoordToServerCoord(returnCoord));
                    change = true;
                }
            }
        }
        // Packs each coordinate code as four BitConverter bytes, in the platform's byte order, one
        // after another.
        byte[] byteList = new byte[list.size * 4];
        for (int i = 0; i < list.size; i++) {
            var bytes =  BitConverter.GetBytes(list[i]);
            bytes.CopyTo(byteList, i * 4);
        }
        // The last value is read back from the packed bytes only for the log line.
        int test1 = BitConverter.ToInt32(byteList, (list.size - 1) * 4);
        Debug.LogError("GetLakeBySelect count:" + list.size + "," + list[list.size - 1] + "," + test1);
        CFileUtil.WriteBinary("Assets/Resources/config", "selectd_lake.bytes", byteList);
    }
   #endregion
}

#region my progress
/// <summary>
/// Scene switches here happen by broadcasting action messages through MsgManager.
/// </summary>
public class MdUtil {
    /// <summary>
    /// 三联屏主界面现在界面
    /// </summary>
    public static void SwitchToMainScene() {
        // The action list closes WorldMap when it is the current scene and always opens MainScene;
        // it travels inside the Cloud open message. A separate system message then requests the
        // MAIN scene change with a 0.5 delay.
        List<string> action_list = new List<string>();
        if (SceneManager.GetCurScene() == "WorldMap") {
            action_list.Add(MsgHelper.Action("WorldMap", "action_close"));

        }
        action_list.Add(MsgHelper.Action("MainScene", "action_open"));

        Hashtable param = new Hashtable();
        param.Add("action_list", action_list);
        MsgManager.Broadcast(MsgHelper.Action("Cloud", "action_open"), param);

        Hashtable changeParam = new Hashtable();
        changeParam.Add("cur_scene", (int)SCENE_TYPE.MAIN);
        changeParam.Add("delay", 0.5f);
        MsgManager.Broadcast(MsgHelper.Action("system", "action_change_to_scene"), changeParam);
    }
    /// <summary>
    /// 三联屏世界现在界面
    /// </summary>
    /// <param name="coord_x"></param>
    /// <param name="coord_y"></param>
    /// <param name="isBack">是否为返回，没返回地图就打云</param>
    public static void SwitchToWorldMap(int coord_x = 0, int coord_y = 0, bool isBack = false)
    {
        // From MainScene, opening WorldMap goes into the Cloud message's action list. From any
        // other scene, WorldMap is opened directly with the coordinate, even (0, 0).
        if (SceneManager.GetCurScene() == "MainScene")
        {
            List<string> action_list = new List<string>();
            // action_param_list stays index-aligned with action_list, holding one Hashtable per
            // action.
            List<Hashtable> action_param_list = new List<Hashtable>();
            action_list.Add(MsgHelper.Action("MainScene", "action_close"));
            action_param_list.Add(new Hashtable());
            action_list.Add(MsgHelper.Action("WorldMap", "action_open"));
            // A 0 on either axis means no coordinate is passed to WorldMap.
            if (coord_x == 0 || coord_y == 0) {
                action_param_list.Add(new Hashtable());
            } else {
                Hashtable coordHash = new Hashtable();
                coordHash.Add("cur_coord", new Coord(coord_x, coord_y));
                action_param_list.Add(coordHash);
            }
            Hashtable param = new Hashtable();
            param.Add("action_list", action_list);
            param.Add("action_param_list", action_param_list);
            // With isBack, call_back_action maps the WorldMap open action to a position_id that
            // CityModel.CoordToId derives from the coordinate.
            if (isBack) {
                Hashtable internalHash = new Hashtable();
                internalHash.Add("position_id", CityModel.CoordToId(new Coord(coord_x, coord_y)));
                param.Add("call_back_action", CallBackHash(MsgHelper.Action("WorldMap", "action_open"), internalHash));
            }
            MsgManager.Broadcast(MsgHelper.Action("Cloud", "action_open"), param);
        } else {
            Coord cur_pos = new Coord(coord_x, coord_y);
            Hashtable coordHash = new Hashtable();
            coordHash.Add("cur_coord", cur_pos);
            MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_open"), coordHash);
        }
        // The scene-change message is sent from both branches, always with the given coordinate.
        Hashtable changeParam = new Hashtable();
        changeParam.Add("cur_scene", (int)SCENE_TYPE.WORLD_MAP);
        changeParam.Add("delay", 0.5f);
        changeParam.Add("cur_coord", new Coord(coord_x, coord_y));
        MsgManager.Broadcast(MsgHelper.Action("system", "action_change_to_scene"), changeParam);
    }
    public static void SelectCenterChild(Coord coord) {
        int gridIdx = CityModel.CoordToId(coord);
        MapBlockControl.SetSelectedChild(gridIdx);
    }

    /// <summary>
    /// Wraps hash as the single value under the key model, giving {"&lt;action&gt;": hash}.
    /// </summary>
    public static Hashtable CallBackHash(string model, Hashtable hash) {
        Hashtable param = new Hashtable();
        param.Add(model, hash);
        return param;
    }
}

/// <summary>
/// Expects a UISlider on the same GameObject and a child named exp_value. Marker items come from a
/// prefab that Init loads on the first InitProgress call.
/// </summary>
public class MyProgress : MonoBehaviour {
    bool isInit = false;
    private static string progressUrl = "prefab/ui/ui_use_item/progress_thumb";
    void Init() {
        item.Init(transform, ResourceManager.Load(progressUrl) as GameObject, 0, 0, 1);
    }
    ObjInstantian item = new ObjInstantian();
    Transform thumb;
    public void InitProgress(List<int> Values, int exp) {
        if (!isInit) {
            Init(); isInit = true;
        }
        if (Values == null || Values.Count == 0) {
            Debug.LogError("Values error!");
            return;
        }
        // Inserts 0 into the caller's own list so the bar starts at 0, which changes the list for
        // the caller as well. Example: [100, 200, 300] becomes [0, 100, 200, 300].
        Values.Insert(0, 0);
        UISlider slider = GetComponent<UISlider>();
        UiUtil.SetLabel(Util.GetTrans(transform, "exp_value"), exp.ToString());
        item.ReturnAllItem();
        // Markers are spaced evenly rather than by value. With a foreground 300 wide and four
        // values, one marker goes every 100 units from the foreground's local x.
        float width = slider.foregroundWidget.width / (Values.Count - 1);
        float transPositionX = slider.foregroundWidget.transform.localPosition.x;
        for (int i = 0; i < Values.Count; i++) {
            Transform tmpItem = item.AddItem();
            float x = transPositionX + width * i;
            Vector3 localVec3 = new Vector3(x, 0, 0);
            tmpItem.localPosition = localVec3;
            UiUtil.SetLabel(Util.GetTrans(tmpItem, "label"), Values[i].ToString());
        }
        // The thumb is taken from the slider once and the slider's reference is cleared. From then
        // on this method places the thumb itself from the computed rate.
        if (thumb == null) {
            thumb = slider.thumb;
            slider.thumb = null;
        }
        float _pos = CalculateProgressValueRate(Values, exp);
        thumb.localPosition = new Vector3(transPositionX + (slider.foregroundWidget.width * _pos), thumb.localPosition.y);
        slider.sliderValue = CalculateProgressValueRate(Values, exp);

    }

    private float CalculateProgressValueRate(List<int> lvl_exp_arr, int exp) {
        // Finds the first value above exp and interpolates within that segment, each segment
        // taking an equal share of the bar. Example: values [0, 100, 200, 300] and exp 150 give i
        // = 2 and fraction (150-100)/(200-100) = 0.5, so the result is (1 + 0.5) / 3 = 0.5. At or
        // above the last value the result stays 1.
        float result = 1;
        for (int i = 0; i < lvl_exp_arr.Count; i++) {
            // The list must be ascending and exp at least its first value, so the first hit has i
            // of at least 1 and i - 1 is a valid index.
            if (exp < lvl_exp_arr[i]) {
                result = (1f * (i - 1 + ((exp - lvl_exp_arr[i - 1]) * 1f / (lvl_exp_arr[i] - lvl_exp_arr[i - 1])))) / (lvl_exp_arr.Count - 1);
                break;
            }
        }
        return (result > 1 ? 1f : result);
    }
}
#endregion
