/*
 * Fills one pooled world-map cell with the visuals of the tile it stands for. SetMapBlock reads
 * the tile id from this GameObject's name, turns it into a coordinate and fetches the tile data
 * from MapModel. It hides the cell when the coordinate lies outside the map; otherwise it rebuilds
 * each layer under its own named root: main art, depth, city name, ownership flag, protection
 * shield, selection marker and level badge. Layer pieces come from the shared
 * WorldMapCamera.FreeMapGobjPool through GetChild and go back through ReturnChild. Selection state
 * is static and shared by every cell. Init must run first, since it creates kTransContainer and
 * sets the asset paths.
 */
using UnityEngine;

public class MapBlockControl : CellControl 
{
    // 用户组件集
    private TransContainer kTransContainer;

    public string MAP_ASSET_DIR;            // 块资源路径
    public string MAP_BUILD_DIR;

    /// <summary>
    /// Tile data for the coordinate in this cell's name. It is replaced on every SetMapBlock and
    /// read by every layer setter.
    /// </summary>
    private MapTileBase mMapBlock;          // 块数据

    /// <summary>
    /// Shared by all cells. Whichever cell's tile_id equals this value shows the selection marker
    /// the next time its select flag is refreshed.
    /// </summary>
    private static int mSelectedId = 0;     // 选中块id
    private static bool mSelectedLocalPosState = false;     // 选中块的id是否在本地用坐标获取的

    // 动态挂载
    private Transform mNameTransform;
    private Transform mNameSpTransform;
    private MyUIAnimation mUIAnimation;
    /// <summary>
    /// The select_root of the cell that currently shows the marker, kept so the next selected cell
    /// can clear it first.
    /// </summary>
    private static GameObject mSelectedSelf = null;      // 存储选中id的 clone

    // 临时变量
    private int NAME_DEFAULT_WIDTH = 128;

    #region 对接

    public override void Init()
    {
        // Creates the container and caches the six layer roots. Both asset paths are also set
        // here, so GetChild needs Init to have run.
        kTransContainer = new TransContainer(transform);
        MAP_BUILD_DIR = "prefab/scene/WorldMap/";
        MAP_ASSET_DIR = "prefab/scene/WorldMap/Prefab/";

        kTransContainer.Prepare(new string[]
        {
            "main_root",
            "city_name_root",
            "conquest_root",
            "protect_root",
            "select_root",
            "level_root",
        });
    }

    public override void SetMapBlock()
    {
        // The GameObject name must parse as an integer tile id; otherwise int.Parse throws.
        Coord _coord = DataUtil.IdToCoord(int.Parse(kTransContainer.MainGameObject.transform.name));//坐标
        mMapBlock = MapModel.GetTile(_coord); // 由坐标取得地块资源

        // Valid coordinates run from 1 to MAP_CELL_COUNT_WIDTH and from 1 to
        // MAP_CELL_COUNT_HEIGHT, inclusive. A cell outside that range is hidden and none of its
        // layers are touched.
        if (mMapBlock.coord.x < 1 || mMapBlock.coord.x > WorldMapCamera.MAP_CELL_COUNT_WIDTH
            || mMapBlock.coord.y < 1 || mMapBlock.coord.y > WorldMapCamera.MAP_CELL_COUNT_HEIGHT)
        {
            kTransContainer.MainGameObject.selfActive = false;
            return;
        }
        else
        {
            kTransContainer.MainGameObject.selfActive = true;
        }

        // Every setter reads mMapBlock, so this sequence runs only after mMapBlock has been
        // refreshed above.
        SetMainAsset();     // 主资源
        SetZAxis();         // 排序
        SetName();          // 名字
        SetConquestFlag();  // 阵营
        SetProtectFlag();   // 保护
        SetSelectFlag();    // 选中状态
        SetLevelSp();       // 等级
    }

    // 设置选中状态 无需刷新地图
    public void SetSelected()
    {
        // Only this cell is refreshed. The previously selected cell loses its marker through
        // mSelectedSelf in SetSelectFlag, so the map needs no full redraw.
        mSelectedId = mMapBlock.tile_id;
        SetSelectFlag();
    }

    public static void SetSelectedChild(int _id)
    {
        // Only records the id. No cell changes until its SetMapBlock or SetSelected runs.
        mSelectedId = _id;
    }
	

    // 用于所有跳转坐标
    private Vector3 SetMovePosition(Vector3 _startPosition)
    {
        // Shifts the given position up by 254 × 2 = 508 units; for example, (100, 0, 0) becomes
        // (100, 508, 0).
        Vector3 _endPosition = Vector3.zero;

        _endPosition += Vector3.up * 254f * 2;

        _startPosition += _endPosition;

        return _startPosition;
    }
    #endregion

    #region 地图 格子资源

    // 大中小 城市battleIcon
    private int GetCityTextureId(int _level)
    {
        // Maps level to icon size as ceil(level / 2.5), capped at 4. Levels 1–2 give 1, 3–5 give
        // 2, 6–7 give 3, and 8 or higher give 4; level 0 gives 0.
        int _order = Mathf.CeilToInt(_level / 2.5f);
                int _id = (_order > 4) ? 4 : _order;
        return _id;
    }

        // 小 岗 采集icon
        private int GetStoreTextureId(int _level)
        {
            // Maps level as ceil(level / 2), capped at 3. Levels 1–2 give 1, 3–4 give 2, and 5 or
            // higher give 3.
            int _order = Mathf.CeilToInt(_level / 2.0f);
            int _id = (_order > 3) ? 3 : _order;
            return _id;
        }

        // 怪物 icon
        private int GetBossTextureId(int _level)
        {
            // Same mapping as GetStoreTextureId: ceil(level / 2), capped at 3.
            int _order = Mathf.CeilToInt(_level / 2.0f);
            int _id = (_order > 3) ? 3 : _order;
            return _id;
        }

        // 野蛮人 icon
        private int GetTribeTextureId(int _level)
        {
            // Same mapping as GetStoreTextureId: ceil(level / 2), capped at 3.
            int _order = Mathf.CeilToInt(_level / 2.0f);
            int _id = (_order > 3) ? 3 : _order;
            return _id;
        }

        private string GetMainAssetName()
        {
            int _subType = mMapBlock.tile_type;
            int _order = 0;

            // The prefab name is 3-<tile_type>-<order>. The order comes from the level through the
            // city mapping for wild_type 101 and the store mapping for other types. wild_type 100
            // instead takes its suffix from GetLocalSpType. For example, tile_type 5, wild_type
            // 101 and level 6 give 3-5-3.
            if (mMapBlock.wild_type == 0)
            {
                _order = GetStoreTextureId(mMapBlock.locale_sub_type);
            }
            else if (mMapBlock.wild_type == 101)
            {
                _order = GetCityTextureId(mMapBlock.locale_sub_type);
            }
            else if (mMapBlock.wild_type == 100)
            {
                return "3-" + GetLocalSpType(mMapBlock.coord, mMapBlock.tile_type);
            }
            else
            {
                _order = GetStoreTextureId(mMapBlock.locale_sub_type);
            }
            return "3-" + _subType + "-" + _order;
        }

        // 地图静态资源
        private void SetMainAsset()
        {
            Transform _parent = kTransContainer["main_root"].transform;

            string _name = GetMainAssetName();

            // If main_root already holds a child with this name, the cell shows the same art as
            // before, so the pieces are kept and only re-activated. Otherwise all children go back
            // to the pool and the new set is built.
            if (kTransContainer["main_root"][_name] == null)
            {
                ReturnChild(_parent);
                // An invalid tile keeps main_root empty.
                if (mMapBlock.is_valid)
                {
                    Transform _instance = GetChild(_name);
                    if (_instance == null)
                    {
                        return;
                    }
                    kTransContainer[_instance].parent = _parent.transform;
                    //加载特效
                    int _ani_count = 0;          // 动画层级
                    // Optional extra pieces are found by probing <name>-a0, -a1 and so on until
                    // the first load fails, so the series must be numbered without gaps. The -p
                    // series below works the same way. These pieces are instantiated directly
                    // rather than taken from the pool.
                    while (true)
                    {
                        GameObject _special_ani = ResourceManager.LoadInstantiate(MAP_ASSET_DIR + _name + "-a" + _ani_count);
                        if (_special_ani == null)
                        {
                            break;
                        }
                        kTransContainer[_special_ani].parent = _parent.transform;
                        _ani_count++;
                    }
                    //加载小怪
                    int _point_count = 0;          // 动画层级
                    while (true)
                    {
                        GameObject _special_point = ResourceManager.LoadInstantiate(MAP_ASSET_DIR + _name + "-p" + _point_count);
                        if (_special_point == null)
                        {
                            break;
                        }
                        kTransContainer[_special_point].parent = _parent.transform;
                        _point_count++;
                    }
                }
            }
            else
            {
                if (mMapBlock.is_valid)
                {
                    kTransContainer[_parent].selfActive = true;
                }
            }
        }

        // 布置城池名
        private void SetName()
        {
            ReturnChild(kTransContainer["city_name_root"].transform);
            // Only tiles with wild_type 101 get a name plate. owner_type 0 uses the my_city_name
            // prefab with 20 units of padding; other owners use city_name with 5.
            if (mMapBlock.wild_type == 101)
            {
                int _sprint_width = 5;
                string _type = "city_name";
                if (mMapBlock.owner_type == 0)
                {
                    _sprint_width = 20;
                    _type = "my_city_name";
                }
                Transform _name_root = GetChild(_type);
                kTransContainer[_name_root].parent = kTransContainer["city_name_root"].transform;
                kTransContainer[_name_root].text = mMapBlock.tile_name;

                mNameTransform = kTransContainer[_name_root]["city_name_lb"].transform;
                mNameSpTransform = kTransContainer[_name_root]["city_name_sp"].transform;

                // The plate keeps the sprite's own height. Its width is NAME_DEFAULT_WIDTH (128)
                // for labels narrower than that, and label width plus padding otherwise. For
                // example, a 150-wide label on an own city gives 170, and a 100-wide label gives
                // 128.
                Vector2 _size = new Vector2(0, kTransContainer[mNameSpTransform].tex_size.y);
                // 根据夹角文字宽度，设置背景图尺寸。
                // 背景图宽度
                if (kTransContainer[mNameTransform].lb_size.x < NAME_DEFAULT_WIDTH)
                {
                    _size.x = NAME_DEFAULT_WIDTH;
                }
                else
                {
                    _size.x = kTransContainer[mNameTransform].lb_size.x + _sprint_width;
                }
                kTransContainer[mNameSpTransform].tex_size = _size;
                // 根据城池等级,选择不同级别的名字(3~4级有战斗效果)
                int _textureId = GetCityTextureId(mMapBlock.locale_sub_type);
                // Lifts the plate by city size: ids 1 to 4 give y = 0, 8, 20 and 32. Id 0 (level
                // 0) leaves the position it already had.
                switch (_textureId)
                {
                    case 1:
                        // 低级名
                        kTransContainer[_name_root].transform.localPosition = Vector3.zero;
                        break;
                    case 2:
                        kTransContainer[_name_root].transform.localPosition = new Vector3(0, 8.0f, 0);
                        break;
                    case 3:
                        kTransContainer[_name_root].transform.localPosition = new Vector3(0, 20.0f, 0);
                        break;
                    case 4:
                        kTransContainer[_name_root].transform.localPosition = new Vector3(0, 32.0f, 0);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Non-city tiles drop the label references left from an earlier use of this cell.
                mNameTransform = null;
                mNameSpTransform = null;
            }
        }

        // 阵营圈
        private void SetConquestFlag()
        {
            ReturnChild(kTransContainer["conquest_root"].transform);
            // owner_type 3 shows no ownership ring; any other value loads flag-<owner_type>.
            if (mMapBlock.owner_type == 3)
            {
                return;
            }

            Transform _parent = kTransContainer["conquest_root"].transform;
            string _flagName = GetConquestFlag();

            Transform _instantiate = GetChild(_flagName);
            _instantiate.parent = _parent;
            _instantiate.localPosition = Vector3.zero;

        }
        private string GetConquestFlag()
        {
            return "flag-" + mMapBlock.owner_type;
        }

        //保护罩 
        private void SetProtectFlag()
        {
            // Stops any poll left from this cell's previous tile before possibly starting a new
            // one, so polls do not stack.
            CancelInvoke("InvokeSetProtectFlag");

            Transform _parent = kTransContainer["protect_root"].transform;
            ReturnChild(_parent);
            // The shield shows while the protection end time is after the current game time. After
            // that, InvokeSetProtectFlag checks once a second and removes the shield when it
            // expires.
            if (mMapBlock.end_time > TimerManager.GameTime())
            {
                _parent.localScale = Vector3.one;

                string _building_name = "wild_protected";
                if (kTransContainer[_parent][_building_name] == null)
                {
                    Transform _instantiate = GetChild(_building_name);
                    if (_instantiate == null)
                    {
                        Debuger.LogError("[building not exist]: " + "wild_protected");
                        return;
                    }
                    kTransContainer[_instantiate].parent = _parent;
                    kTransContainer[_instantiate].layer = _parent.gameObject.layer;
                    kTransContainer[_instantiate].transform.localScale = Vector3.one * 0.8f;
                }
                kTransContainer[_parent].active = true;

                InvokeRepeating("InvokeSetProtectFlag", 1.0f, 1.0f);
            }
        }

        private void InvokeSetProtectFlag()
        {
            // A hidden cell stops polling. Its next SetMapBlock restarts the poll if it is still
            // needed.
            if (kTransContainer.MainGameObject.selfActive == false)
            {
                CancelInvoke("InvokeSetProtectFlag");
                return;
            }
            if (mMapBlock.end_time > TimerManager.GameTime())
            {
                if (kTransContainer["protect_root"].selfActive == false)
                {
                    kTransContainer["protect_root"].selfActive = true;
                }
            }
            else
            {
                ReturnChild(kTransContainer["protect_root"].transform);
                CancelInvoke("InvokeSetProtectFlag");
            }
        }

        // 选中标志
        private void SetSelectFlag()
        {
            GameObject _root = kTransContainer["select_root"].gameObject;

            // Any marker from the tile this cell showed before is cleared first. It is rebuilt
            // only when this tile is the selected one.
            ReturnChild(_root.transform);

            if (mSelectedId == mMapBlock.tile_id)
            {
                // Clears the marker on the cell that showed it before, so the old cell's marker
                // goes away when this one takes it.
                if (mSelectedSelf != null)
                {
                    ReturnChild(mSelectedSelf.transform);
                }
                mSelectedSelf = _root;

                if (kTransContainer[mSelectedSelf]["wild-selected"] == null)
                {
                    Transform _instantiate = GetChild("wild-selected");
                    if (_instantiate == null)
                    {
                        Debuger.LogError("[building not exist]: " + "wild_protected");
                        return;
                    }
                    kTransContainer[_instantiate].parent = _root.transform;
                    kTransContainer[_instantiate].transform.localPosition = Vector3.zero;
                    kTransContainer[_instantiate].layer = _root.layer;
                    kTransContainer[_instantiate].transform.localScale = Vector3.one;
                }
                kTransContainer[_root].selfActive = true;
            }
        }

        private void SetLevelSp()
        {
            // 等级
            ReturnChild(kTransContainer["level_root"].transform);
            // Adds the level badge level_<locale_sub_type> for tiles with wild_type 101 or 0,
            // placed at (20, -25) under level_root.
            if (mMapBlock.wild_type == 101 || mMapBlock.wild_type == 0)
            {
                Transform _instantiate = GetChild("level_" + mMapBlock.locale_sub_type);
                _instantiate.parent = kTransContainer["level_root"].transform;
                _instantiate.localPosition = new Vector3(20, -25, 0);
            }
        }

        #endregion

        #region 逻辑

        private void SetZAxis()
        {
            // Keeps x and y and sets z = coord.y × -0.5. For example, row 10 gets z -5 and row 20
            // gets z -10, so depth follows the row.
            kTransContainer.MainGameObject.transform.localPosition = new Vector3(kTransContainer.MainGameObject.transform.localPosition.x, kTransContainer.MainGameObject.transform.localPosition.y, mMapBlock.coord.y*(-0.5f));
        }

        private string GetLocalSpType(Coord _pos, int _type)
        {
            int _local_type = 0;
            int _local_id = 0;
            // Tile types 1001 and 1006 query local sub types 10 and 11, and types 1003 to 1005
            // query 4. Any other type keeps local id 0. For example, type 1003 with
            // GetTileLocalSubType returning 2 yields 1003-2. Type 1002 takes its name from
            // MapCreater.GetWaterType instead.
            switch (_type)
            {
                case 1001:
                    _local_type = 10;
                    break;
                case 1003:
                    _local_type = 4;
                    break;
                case 1004:
                    _local_type = 4;
                    break;
                case 1005:
                    _local_type = 4;
                    break;
                case 1006:
                    _local_type = 11;
                    break;
                default:
                    break;
            }

            if (_local_type != 0)
            {
                _local_id = MapModel.GetTileLocalSubType(_pos, _local_type);
            }

            string _res_name;
            if (_type != 1002)
            {
                _res_name = _type + "-" + _local_id;
            }
            else
            {
                _res_name = MapCreater.GetWaterType(_pos.x, _pos.y);
            }

            return _res_name;
        }

        public static void SelectLocalPos(Coord _pos)
        {
            // Selects a tile by coordinate; the flag records that the id came from a local
            // coordinate.
            mSelectedLocalPosState = true;
            mSelectedId = CityModel.CoordToId(_pos);
        }
        #endregion

        #region 通用
        private int GetDepth(Transform _trans)
        {
            // Truncates y toward zero, negates it and multiplies by 5. For example, y 12.7 gives
            // -60 and y -3.4 gives 15.
            return -(int)(_trans.localPosition.y) * 5;
        }

        private void ReturnChild(Transform _trans)
        {
            // Always takes child 0 until none remain, so Return must detach the child from _trans;
            // otherwise the loop never ends.
            while (_trans.childCount > 0)
            {
                WorldMapCamera.FreeMapGobjPool.Return(_trans.GetChild(0));
            }
        }

        private Transform GetChild(string _path)
        {
            // The pool gets a template for _path on first use, loaded from MAP_ASSET_DIR. A
            // missing asset logs the tile id and path, and the method returns null.
            if (!WorldMapCamera.FreeMapGobjPool.Check(_path))
            {
                GameObject _res = ResourceManager.Load(MAP_ASSET_DIR + _path) as GameObject;
                if (_res == null)
                {
                    Debuger.LogError("[building not exist]: " + mMapBlock.tile_id + ", " + _path);
                    return null;
                }
                WorldMapCamera.FreeMapGobjPool.Add(_res);
            }
            Transform _instantiate = WorldMapCamera.FreeMapGobjPool.Get(_path);
            return _instantiate;
        }
        #endregion
}
