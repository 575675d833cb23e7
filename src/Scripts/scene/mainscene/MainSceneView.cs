/*
 * Builds the main city scene from a map prefab and a list of SpaceInfo records. view_init sets the
 * resource path prefixes, finds the place root and reads the animation config; it must run before
 * view_open. view_open swaps in the map chosen by CityModel.CurrentBase and gives its numbered
 * pieces their textures. It then either rebuilds one place per SpaceInfo from
 * param["space_info_list"] or redraws only the changed ones. SetScenePlace dresses each place by
 * status, and SetBuilding adds the building, level icon, level-up marker and animations.
 * view_svr_city_list_update then redraws single places by conId, using the lists that view_open
 * filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainSceneView : SceneBaseView
{
    /// <summary>
    /// Short alias for uit, the TransContainer that gives access to child objects by name and to
    /// their widgets.
    /// </summary>
    TransContainer ui { get { return uit; } }
    #region 成员定义
    /// <summary>
    /// Path prefixes for ResourceManager; they are empty until view_init sets them, so no load may
    /// run before it.
    /// </summary>
    string m_scene_prefab_path;
    string m_scene_prefab_building_path;
    string m_scene_texture_path;
    string m_scene_animation_path;
    string m_scene_bubble_path;

    ObjInstantian m_instantObj;
    Transform m_scene_place_root;
    GameObject m_scene_map_obj;
    SceneCamera m_map_drag_camera;
    /// <summary>
    /// Kept in step with m_space_list: entry i of each list is the same place, and conId from
    /// server updates is used as that shared index.
    /// </summary>
    List<Transform> m_place_list = new List<Transform>();
    List<SpaceInfo> m_space_list = new List<SpaceInfo>();

    /// <summary>
    /// Starts at -1 so that the first view_open builds the places, unless CurrentBase itself
    /// returns -1.
    /// </summary>
    int m_map_cur_num = -1;

    /// <summary>
    /// Maps a building picture name such as "12-3" (type-RibbonLength) to the
    /// List&lt;AnimationConfig&gt; read from animation_config.
    /// </summary>
    Hashtable animationConfigDict= new Hashtable();
    /// <summary>
    /// mConfigName is a prefab name under the animation path, and mConfigPos is the local position
    /// given to its "ani" child. positive comes from the optional "extra" field; entries with true
    /// load only alongside an extra animation.
    /// </summary>
    struct AnimationConfig
    {
        public string mConfigName;
        public Vector2 mConfigPos;
        public bool positive;
    }
    #endregion
    #region 生命周期函数
    /// <summary>
    /// Runs once before any open. It sets the paths, starts the bird and cloud effects and loads
    /// the animation position table.
    /// </summary>
    public override void view_init(Hashtable param)
    {
        m_scene_prefab_path = "prefab/scene/MainScene/";
        m_scene_prefab_building_path = "prefab/scene/MainScene/BuildingPrefab/";

        m_scene_texture_path = "prefab/scene/MainScene/Texture/";
        m_scene_animation_path = "prefab/scene/MainScene/BuildingAnimation/";
        m_scene_bubble_path = "prefab/scene/MainScene/BuildingBubble/";

        Transform cameraPlugin = ui["sceneCamera"].transform;
        SceneCamera sceneCamera = Util.GetOneWidget<SceneCamera>(cameraPlugin);
        sceneCamera.InitBirdCloud();    //初始化飞船和云朵
        m_scene_place_root = ui["EmptyPlaceRoot"].transform;
        ui.root.active = true;

        //获取建筑动画位置数据
        TextAsset config_json_txt = (TextAsset)ResourceManager.Load(m_scene_animation_path + "animation_config");
        ReadAnimationConfig(config_json_txt.text);

        Debuger.LogWarning(m_trans.name + ": view_init");
    }

    public override void view_uninit(Hashtable param)
    {
        Debuger.LogWarning(m_trans.name + ": view_uninit");
    }

    public override IEnumerator view_open(Hashtable param)
    {
        Debuger.LogWarning(m_trans.name + ": view_open");
        ui.root.selfActive = true;

        // Clears out the map from a previous open. Each piece's texture is released, using the
        // same "<base>-<i>" key the load used, before the map object is destroyed at once.
        if (m_scene_map_obj != null)
        {
            for (int i = 1; i < m_scene_map_obj.transform.childCount + 1; i++)
            {
                Transform tmp_map_piece_trans = ui[m_scene_map_obj][i.ToString()].transform;

                ui[tmp_map_piece_trans].texture = null;
                ResourceManager.UnLoad(m_scene_texture_path + CityModel.CurrentBase() + "-" + i);
            }
            DestroyImmediate(m_scene_map_obj);
            m_scene_map_obj = null;
        }

        // Bases above 1 share one map prefab. For example, base 3 loads MainSceneMap1 and base 0
        // loads MainSceneMap0.
        int back_num = CityModel.CurrentBase();
        if (back_num > 1)
        {
            back_num = 1;
        }
        m_scene_map_obj = (GameObject)ResourceManager.LoadInstantiate(m_scene_prefab_path + "MainSceneMap" + back_num);
        ui[m_scene_map_obj].parent = m_trans;
        // z = 1000 keeps the map behind the place objects in the same view.
        ui[m_scene_map_obj].transform.localPosition = new Vector3(0,0,1000);
        ui[m_scene_map_obj].layer = m_trans.gameObject.layer;

        // Map pieces are children named "1".."n". Each piece tries "Texture/<base>-<i>" first and
        // falls back to "Texture/1-<i>"; for example, base 2, piece 3 tries 2-3, then 1-3.
        for (int i = 1; i < m_scene_map_obj.transform.childCount + 1; i++)
        {
            Transform tmp_map_piece_trans = ui[m_scene_map_obj][i.ToString()].transform;
            Texture tmp_texture = (Texture)ResourceManager.Load(m_scene_texture_path + CityModel.CurrentBase() + "-" + i);
            if (tmp_texture == null)
            {
                tmp_texture = (Texture)ResourceManager.Load(m_scene_texture_path + "1-" + i);
            }

            ui[tmp_map_piece_trans].texture = tmp_texture;

            // Waits after every second piece so that texture loading is spread over several
            // frames.
            if (i % 2 == 0)
            {
                yield return new WaitForSeconds(0.01f);
            }
        }

        Transform cameraPlugin = ui["sceneCamera"].transform;
        SceneCamera sceneCamera = Util.GetOneWidget<SceneCamera>(cameraPlugin);
        m_map_drag_camera = sceneCamera;
        // m_map_drag_camera must be set here before ResetCamera below, which calls SetCameraSize
        // on it.
        m_map_drag_camera.InitSceneCamera(m_scene_map_obj);  //初始化场景图照相机父级
        //如果CurrentBase和上回有变化重新生成地块
        if (m_map_cur_num != CityModel.CurrentBase())
        {
            m_map_cur_num = CityModel.CurrentBase();

            // DestroyImmediate takes the child away at once, so index 0 always points at the next
            // remaining child until the root is empty.
            while (m_scene_place_root.childCount > 0)
            {
                DestroyImmediate(m_scene_place_root.GetChild(0).gameObject);
            }
            this.ResetCamera(m_map_cur_num);

            GameObject place_prefab = (GameObject)ResourceManager.Load(m_scene_prefab_path + "MainScenePlace");
            ObjInstantian instantObj = new ObjInstantian();
            m_instantObj = instantObj;
            instantObj.Init(m_scene_place_root, place_prefab, 0, 0, 1);

            m_space_list = (List<SpaceInfo>)param["space_info_list"];

            // Fills m_place_list with one clone of MainScenePlace per SpaceInfo, so that both
            // lists have the same count.
            instantObj.Instantiate(m_space_list.Count, ref m_place_list);
            int count = 0;
            for (int end = m_space_list.Count; count < end; count++)
            {
                SpaceInfo tmp = m_space_list[count];
                m_place_list[count].name = Util.AddParam(count) + "place";
                m_place_list[count].localScale = Vector3.one;
                SetScenePlace(m_place_list[count], m_space_list[count]);
            }
        }
        else
        {
            // The new list is read at the old list's indexes. Only entries for which
            // CityModel.CheckTwoSpaceInfo returns true are replaced and redrawn.
            List<SpaceInfo> tmpSpaceList = (List<SpaceInfo>)param["space_info_list"];
            for (int i = 0; i < m_space_list.Count; ++i)
            {
                if (CityModel.CheckTwoSpaceInfo(tmpSpaceList[i], m_space_list[i]) == true)
                {
                    m_space_list[i] = tmpSpaceList[i];
                    SpaceInfo spaceInfo = m_space_list[i];
                    m_place_list[i].name = Util.AddParam(i) + "place";
                    m_place_list[i].localScale = Vector3.one;
                    SetScenePlace(m_place_list[i], m_space_list[i]);
                }
            }
        }

        // Waits for the end of the frame before recording the base id and announcing that opening
        // has finished.
        yield return new WaitForEndOfFrame();

        CityModel.SetSceneBaseId();
        Hashtable tmpParam = new Hashtable();
        // The plugin name is the scene transform's name with SceneManager.SceneSign removed. It is
        // used both in the payload and as the message prefix.
        tmpParam.Add("plugin", m_trans.name.Replace(SceneManager.SceneSign, string.Empty));
        MsgManager.Broadcast(m_trans.name.Replace(SceneManager.SceneSign, string.Empty) + ":action_open:end", tmpParam);
        yield return false;
    }

    /// <summary>
    /// Expects m_scene_map_obj to be set by view_open. Textures are released by the
    /// "&lt;base&gt;-&lt;i&gt;" key, and then the map is destroyed with the deferred DestroyObject.
    /// </summary>
    public override IEnumerator view_close(Hashtable param)
    {
        for (int i = 1; i < m_scene_map_obj.transform.childCount + 1; i++)
        {
            Transform tmp_map_piece_trans = ui[m_scene_map_obj][i.ToString()].transform;

            ui[tmp_map_piece_trans].texture = null;
            ResourceManager.UnLoad(m_scene_texture_path + CityModel.CurrentBase() + "-" + i);
        }

        DestroyObject(m_scene_map_obj);
        m_scene_map_obj = null;

        ui.root.selfActive = false;
        Hashtable tmpParam = new Hashtable();
        tmpParam.Add("plugin", m_trans.name.Replace(SceneManager.SceneSign, string.Empty));
        MsgManager.Broadcast(m_trans.name.Replace(SceneManager.SceneSign, string.Empty) + ":action_close:end", tmpParam);
        Debuger.LogWarning(m_trans.name + ": view_close");
        yield return false;
    }
    #endregion

    #region get set 函数

    #endregion

    #region 逻辑处理
    /// <summary>
    /// Expected JSON: {"&lt;building pic name&gt;": {"&lt;animation prefab&gt;": {"x": n, "y": n,
    /// "extra": bool}}}. If the JSON fails JSONObject.IsValid, the table is left unchanged.
    /// </summary>
    private void ReadAnimationConfig(string data)
    {
        JSONObject jsonObject=new JSONObject(data);
        if (JSONObject.IsValid(jsonObject) == true)
        {
            for (int i = 0; i < jsonObject.keys.Count; ++i)
            {
                JSONObject jRecordArr = jsonObject[jsonObject.keys[i]];

                List<AnimationConfig> lists = new List<AnimationConfig>();
                for(int j=0;j<jRecordArr.keys.Count;++j)
                {
                    AnimationConfig aConfig=new AnimationConfig();
                    aConfig.mConfigName=jRecordArr.keys[j];
                    // x and y are read as JSON numbers and cast to float. A missing "extra" field
                    // leaves positive false.
                    aConfig.mConfigPos = new Vector2((float)jRecordArr[aConfig.mConfigName]["x"].number,(float)jRecordArr[aConfig.mConfigName]["y"].number);
                    if (jRecordArr[aConfig.mConfigName].HasField("extra"))
                    {
                        aConfig.positive = jRecordArr[aConfig.mConfigName]["extra"].boolean;
                    }
                    else
                    {
                        aConfig.positive = false;
                    }

                    lists.Add(aConfig);
                }
                animationConfigDict.Add(jsonObject.keys[i], lists);
            }
        }
    }
    /// <summary>
    /// On guide start, resets the camera zoom for the current base.
    /// </summary>
    void view_guide_begin(Hashtable param)
    {
        ResetCameraOrthographicSize(CityModel.CurrentBase());
    }
    //修改地块信息
    public IEnumerator view_svr_city_list_update(Hashtable param)
    {
        // Each changed SpaceInfo replaces the entry at its conId and redraws that place. conId
        // must be within the lists that view_open built.
        BetterList<SpaceInfo> tmp_list = CityModel.GetChangeSpaceInfo();
        Debuger.LogWarning("[view_svr_city_list_update]: " + tmp_list.size);
        for (int i = 0; i < tmp_list.size; i++)
        {
            SpaceInfo tmp_room = tmp_list[i];

            m_space_list[tmp_list[i].conId] = tmp_list[i];
            Transform tmp_place = m_place_list[tmp_room.conId];
            SetScenePlace(tmp_place, tmp_room);
        }
        yield return false;
    }
    #endregion

    #region 工具函数
    //还原地图初始位置
    void ResetCamera(int CurrentBase)
    {
        // Base 0 moves the camera to (-920, 438), and every other base moves it to the origin;
        // both set the camera size to 1.6.
        if (CurrentBase == 0)
        {
            ui["sceneCamera"].transform.localPosition = new Vector3(-920, 438, 0);
            m_map_drag_camera.SetCameraSize(1.6f);
        }
        else
        {
            ui["sceneCamera"].transform.localPosition = new Vector3(0, 0, 0);
            m_map_drag_camera.SetCameraSize(1.6f);
        }
    }
    /// <summary>
    /// Sets the drag camera size to 1.6 for every base value.
    /// </summary>
    void ResetCameraOrthographicSize(int CurrentBase)
    {
        if (CurrentBase == 0)
        {
            m_map_drag_camera.SetCameraSize(1.6f);
        }
        else
        {
            m_map_drag_camera.SetCameraSize(1.6f);
        }
    }
    //设置地块建筑物或空地
    void SetScenePlace(Transform place, SpaceInfo spaceInfo)
    {
        place.localPosition = spaceInfo.position.position;

        Transform place_root = ui[place]["building_root"].transform;
        Transform level_sp = ui[place]["level_sp"].transform;

        while (place_root.childCount > 0)
        {
            DestroyImmediate(place_root.GetChild(0).gameObject);
        }

        ui[level_sp].active = false;      
        ui[place].boxcollider.center = new Vector3(0, 30, 0);
        ui[place].boxcollider.size = new Vector3(140, 150, 0);
        ui[place].boxcollider.enabled = true;

        UITexture tmpUITexture = level_sp.GetComponent<UITexture>();
        if (tmpUITexture != null)
            tmpUITexture.mainTexture = null;
        switch (spaceInfo.status)
        {
            case (int)SpaceState.SPACE_UNCLL_PART:
                // A partly unlocked space is hidden while lockState is 0. Otherwise it shows a
                // lock variant chosen by SpaceId % 3, with clicks disabled; for example, SpaceId 7
                // loads Lock-1.
                if (spaceInfo.position.lockState == 0)
                {
                    ui[place].active = false;
                }
                else
                {
                    ui[place].active = true;
                    ui[place].boxcollider.enabled = false;
                    GameObject lock_obj = (GameObject)ResourceManager.LoadInstantiate(m_scene_prefab_building_path + "Lock-" + spaceInfo.position.SpaceId % 3);
                    ui[lock_obj].parent = place_root;
                    // A depth of -10000 keeps the lock graphic behind the buildings of the other
                    // places.
                    ui[lock_obj].depth = -10000;
                    Util.SetLayer(lock_obj, place_root.gameObject.layer);
                }
                break;
            // A fully unlocked empty space shows the Empty-0 prefab and gets a smaller collider
            // centred at the origin.
            case (int)SpaceState.SPACE_UNCLL_FULL:
                ui[place].active = true;
                ui[place].boxcollider.center = new Vector3(0, 0, 0);
                ui[place].boxcollider.size = new Vector3(128, 100, 0);
                //生成空地锁
                GameObject empty_obj = (GameObject)ResourceManager.LoadInstantiate(m_scene_prefab_building_path + "Empty-0");
                ui[empty_obj].parent = place_root;
                ui[empty_obj].depth = -10000;
                Util.SetLayer(empty_obj, place_root.gameObject.layer);
                break;
            // A space that is building or not yet called shows the building, hides its level icon
            // again and overlays the building-1 construction container.
            case (int)SpaceState.SPACE_BUILDING:
            case (int)SpaceState.SPACE_UNCALL:
                SetBuilding(place, spaceInfo);
                ui[level_sp].active = false;
                SetInBuilding(place_root, place, spaceInfo);
                break;
            // Only this state reaches the level-up marker, animation and bubble code in
            // SetBuilding, because that code checks for SPACE_BUILD_LEVEL.
            case (int)SpaceState.SPACE_BUILD_LEVEL:
                SetBuilding(place, spaceInfo);
                break;
            default:
                break;
        }
    }

    //设置地图建筑物
    void SetBuilding(Transform placeTrans, SpaceInfo spaceInfo)
    {
        ui[placeTrans].active = true;
        Transform building_root = ui[placeTrans]["building_root"].transform;
        Transform level_sp = ui[placeTrans]["level_sp"].transform;
        if (spaceInfo.BuildType == 0)
        {
            ui[placeTrans].boxcollider.center = new Vector3(0, 150, 0);
            ui[placeTrans].boxcollider.size = new Vector3(350, 450, 0);

            level_sp.localPosition = new Vector3(107, -83, 0);
        }
        else if (spaceInfo.BuildType == 1)
        {
            ui[placeTrans].boxcollider.center = new Vector3(0, 50, 0);
            ui[placeTrans].boxcollider.size = new Vector3(350, 300, 0);
            level_sp.localPosition = new Vector3(88, -69, 0);
        }
        else
        {
            level_sp.localPosition = new Vector3(32, -33, 0);
        }
        // For example, type 12 with RibbonLength 3 gives "12-3". This one name selects the
        // building prefab, its "-aN", "-pN" and extra animations, and its entry in
        // animationConfigDict.
        string building_pic_name = spaceInfo.type + "-" + spaceInfo.RibbonLength;
        Texture tmp_texture = (Texture)ResourceManager.Load(IconCtrl.pathIcon + "level_" + spaceInfo.level);
        ui[level_sp].active = true;
        ui[level_sp].texture = tmp_texture;

        GameObject tmp_building = (GameObject)ResourceManager.LoadInstantiate(m_scene_prefab_building_path + building_pic_name);
        // If the building prefab is missing, the method stops here: the level icon stays shown,
        // and no level-up marker or animations are added.
        if (tmp_building == null)
        {
            Debuger.LogError("[building not exist]: " + building_pic_name);
            return;
        }
        ui[tmp_building].parent = building_root;
        // The depth comes from the place's y position (see GetDepth). The level icon sits 10 above
        // the building and the level-up marker 10 above the icon.
        ui[tmp_building].depth = GetDepth(ui[placeTrans].transform);
        ui[level_sp].depth = ui[tmp_building].depth + 10;
        Util.SetLayer(tmp_building, building_root.gameObject.layer);

        if (spaceInfo.status == (int)SpaceState.SPACE_BUILD_LEVEL)  //如果是成长态时显示升级按钮
        {
            if (spaceInfo.HasConditionBuilding == true)
            {
                GameObject levelUp = (GameObject)ResourceManager.LoadInstantiate(m_scene_prefab_building_path + "can_level_up");
                ui[levelUp].parent = building_root;
                ui[levelUp].depth = ui[level_sp].depth + 10;
                if (spaceInfo.BuildType == 0)
                {
                    ui[levelUp].transform.localPosition = new Vector3(170, -45, 0);
                }
                else if (spaceInfo.BuildType == 1)
                {
                    ui[levelUp].transform.localPosition = new Vector3(142, -36, 0);
                }
                else
                {
                    ui[levelUp].transform.localPosition = new Vector3(69, -12, 0);
                }

                ui[levelUp]["level_up_sp"].icon = DataUtil.GetIconName(1000, 29);
                // A recommended upgrade makes the marker bob 20 units up and back, ping-pong,
                // every 0.5 seconds.
                if (spaceInfo.IsRecommended)
                {
                    TweenPosition scaleTween = ui[levelUp].gameObject.AddComponent<TweenPosition>();
                    scaleTween.from = ui[levelUp].transform.localPosition;
                    scaleTween.to = scaleTween.from + Vector3.up * 20;
                    scaleTween.style = UITweener.Style.PingPong;
                    scaleTween.duration = 0.5f;
                    scaleTween.PlayForward();
                }
            }
            // Loads "<name>-a1", "-a2" and so on until one is missing. The Nth gets depth building
            // + N.
            int tmp_i = 1;
            while (true)
            {
                GameObject tmp_animation = (GameObject)ResourceManager.LoadInstantiate(m_scene_animation_path + building_pic_name + "-a" + tmp_i);
                if (tmp_animation == null)
                {
                    break;
                }
                ui[tmp_animation].parent = building_root;
                ui[tmp_animation].layer = building_root.gameObject.layer;
                ui[tmp_animation].depth = ui[tmp_building].depth + tmp_i;
                ui[tmp_animation].active = true;
                tmp_i++;
            }

            //创建动画
            int index = 1;
            while (true)
            {
                GameObject tmp_animation = (GameObject)ResourceManager.LoadInstantiate(m_scene_animation_path + building_pic_name + "-p" + index);
                if (tmp_animation == null)
                {
                    break;
                }
                ui[tmp_animation].parent = building_root;
                ui[tmp_animation].layer = building_root.gameObject.layer;
                ui[tmp_animation].active = true;

                index++;
            }
            // Config entries with positive false are always loaded. Each one's depth is
            // building_root's depth + its list index + 1.
            if(animationConfigDict.Contains(building_pic_name))
            {
                List<AnimationConfig> lists=(List<AnimationConfig>)animationConfigDict[building_pic_name];
                for(int index0=0;index0<lists.Count;++index0)
                {
                    if (lists[index0].positive)
                    {
                        continue;
                    }
                    LoadConfigAnimation(lists[index0], building_root, ui[building_root].depth + index0 + 1);
                }
            }
        
            // An extra animation tries "-extra-p<N>" first and falls back to "-extra-a<N>". Only
            // the -a variant gets a depth, building + 1. After that, the config entries with
            // positive true are loaded.
            if (spaceInfo.ExtraAnimation > 0)
            {
                Debug.Log("[extra ani : ]" + building_pic_name + "-extra-p" + spaceInfo.ExtraAnimation);
                GameObject tmp_animation = (GameObject)ResourceManager.LoadInstantiate(m_scene_animation_path + building_pic_name + "-extra-p" + spaceInfo.ExtraAnimation);
                if (tmp_animation == null)
                {
                    tmp_animation = (GameObject)ResourceManager.LoadInstantiate(m_scene_animation_path + building_pic_name + "-extra-a" + spaceInfo.ExtraAnimation);
                    if (tmp_animation != null)
                    {
                        ui[tmp_animation].parent = building_root;
                        ui[tmp_animation].layer = building_root.gameObject.layer;
                        ui[tmp_animation].depth = ui[tmp_building].depth + 1;
                        ui[tmp_animation].active = true;
                    }
                }
                else
                {
                    ui[tmp_animation].parent = building_root;
                    ui[tmp_animation].layer = building_root.gameObject.layer;
                    ui[tmp_animation].active = true;
                }

                if (animationConfigDict.Contains(building_pic_name))
                {
                    List<AnimationConfig> lists = (List<AnimationConfig>)animationConfigDict[building_pic_name];
                    for (int index0 = 0; index0 < lists.Count; ++index0)
                    {
                        if (!lists[index0].positive)
                        {
                            continue;
                        }
                        LoadConfigAnimation(lists[index0], building_root, ui[building_root].depth + index0 + 1);
                    }
                }
            }
            // The bubble prefab is named "<type>-bubble-<id>" and placed at spaceInfo.BubblePos.
            // If the prefab is missing, it is skipped.
            if(spaceInfo.ExtraBubbleId>0)
            {                
                GameObject bubble_obj = (GameObject)ResourceManager.LoadInstantiate(m_scene_bubble_path + spaceInfo.type + "-bubble-" + spaceInfo.ExtraBubbleId);
                if (bubble_obj != null)
                {
                    ui[bubble_obj].parent = building_root;
                    ui[bubble_obj].layer = building_root.gameObject.layer;
                    ui[bubble_obj].depth = ui[tmp_building].depth + 1;
                    ui[bubble_obj].transform.localPosition = spaceInfo.BubblePos;
                }
            }
        }
    }

    /// <summary>
    /// Adds the construction overlay. Its parts are layered around the place depth: animation at
    /// +2, "30-1" at +1 and "30-2" at -1. For BuildType 0 and 1, the overlay is doubled in size.
    /// </summary>
    void SetInBuilding(Transform parentTrans, Transform placeTrans, SpaceInfo spaceInfo)
    {
        GameObject building_container = (GameObject)ResourceManager.LoadInstantiate(m_scene_prefab_building_path + "building-1");
        ui[building_container].parent = parentTrans;
        ui[building_container]["animation"].depth = GetDepth(ui[placeTrans].transform) + 2;
        ui[building_container]["30-1"].depth = GetDepth(ui[placeTrans].transform) + 1;
        ui[building_container]["30-2"].depth = GetDepth(ui[placeTrans].transform) - 1;
        Util.SetLayer(building_container, parentTrans.gameObject.layer);
        if (spaceInfo.BuildType == 0 || spaceInfo.BuildType == 1)
        {
            ui[building_container].transform.localScale = Vector3.one * 2;
            ui[building_container].my_animation.m_sprite_size = 0.7f;
        }
    }

    /// <summary>
    /// A missing prefab is skipped. Names containing "-p-" keep their prefab depth, and the others
    /// get the given depth.
    /// </summary>
    void LoadConfigAnimation(AnimationConfig mConfig,Transform parentTrans,int depth)
    {
        GameObject tmp_animation = (GameObject)ResourceManager.LoadInstantiate(m_scene_animation_path + mConfig.mConfigName);
        if (tmp_animation == null)
        {
            return;
        }
        if (mConfig.mConfigName.Contains("-p-"))
        {
            ui[tmp_animation].parent = parentTrans;
            ui[tmp_animation].layer = parentTrans.gameObject.layer;
        }
        else
        {
            ui[tmp_animation].parent = parentTrans;
            ui[tmp_animation].layer = parentTrans.gameObject.layer;
            ui[tmp_animation].depth = depth;
        }

        ui[tmp_animation].active = true;
        ui[tmp_animation]["ani"].transform.localPosition = mConfig.mConfigPos;
    }

    /// <summary>
    /// y is truncated to int, negated and multiplied by 5. For example, y = -120.7 gives 600 and y
    /// = 80.4 gives -400, so lower places are drawn in front.
    /// </summary>
    int GetDepth(Transform tmp_trans)
    {
        return -(int)tmp_trans.localPosition.y * 5;
    }

    #endregion
}
