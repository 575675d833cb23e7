/*
 * Decides when to show inspire prompts. Config entries and triggers are loaded from OpData and
 * keyed by tutorial id. The Check methods test each unfinished trigger against a click or a data
 * update; a matching trigger is flagged in triggerFlagMap, and its config entry is appended to
 * inspireQueue, which InspireHelper drains one entry at a time. Init has to run first, since it
 * clears the queue and flags, loads both lists, adds the helper and subscribes CheckDataUpdate to
 * the login update message.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

/// <summary>
/// One trigger row. target_ids holds the strings read from target_id; handlers parse them as ints,
/// except the main-scene check, which compares them as text. target_num is a count threshold or,
/// for build completion, an exact level.
/// </summary>
public class InspireTrigger
{
    public int tutorial_id;
    public int type;
    public List<object> target_ids;
    public int target_num;         
}

public class InspireDetail
{
    public int tutorial_id;
    public int level;
    public int icon_type;
    public List<int> label_ids;
}


public class InspireModel 
{
    /// <summary>
    /// InspireHelper seeds its deltaTime from this value.
    /// </summary>
    public static float InspireInterval = 3.0f;
    /// <summary>
    /// Maps a tutorial id, as a string, to true; set by RecordInspireByID, and a flagged id counts
    /// as finished for every Check method until Init clears the map.
    /// </summary>
    private static Hashtable triggerFlagMap = new Hashtable();
    /// <summary>
    /// First-in first-out queue of config entries to show; AddInspireDetail does not look for
    /// entries already queued, so one id can be queued again.
    /// </summary>
    private static List<InspireDetail> inspireQueue = new List<InspireDetail>();
    private static List<InspireTrigger> inspireTriggers = new List<InspireTrigger>();
    private static List<InspireDetail> inspireGuideConfigs = new List<InspireDetail>();
    /// <summary>
    /// While true, InspireHelper shows nothing from the queue.
    /// </summary>
    private static bool bIsOpenInspire = false;


    /// <summary>
    /// The two loaders clear their lists only after valid JSON arrives, so a failed fetch keeps the
    /// previous config and triggers.
    /// </summary>
    public static void Init()
    {
        bIsOpenInspire = false;
        inspireQueue.Clear();
        triggerFlagMap.Clear();
        GetInspireConfig();
        GetInspireTrigger();

        Manager.GetManagerObj().AddComponent<InspireHelper>();

        InitListener();
    }

    private static void InitListener()
    {
        MsgManager.AddListener("data:action_svr_login_update", CheckDataUpdate);
    }
    /// <summary>
    /// Keys that are not integers are skipped; each kept entry needs level, type and a label_id
    /// array.
    /// </summary>
    public static void GetInspireConfig()
    {
        JSONObject jo = OpData.GetInspireConfig();
        if (!JSONObject.IsValid(jo))
        {
            Debuger.LogError("GetInspireConfig failed");
            return;
        }

        inspireGuideConfigs.Clear();

        for( int i = 0; i < jo.keys.Count; i++)
        {
            JSONObject intemJo = jo[jo.keys[i]];
            InspireDetail insD = new InspireDetail();

            if(!int.TryParse(jo.keys[i], out insD.tutorial_id))
            {
                continue;
            }

            insD.level = (int)intemJo["level"].number;
            insD.icon_type = (int)intemJo["type"].number;

            insD.label_ids = new List<int>();

            for (int j = 0; j < intemJo["label_id"].list.Count; j++)
            {
                insD.label_ids.Add((int)intemJo["label_id"][j].number);
            }

            inspireGuideConfigs.Add(insD);
        }


    }

    //test
    public static void FakeLoadInspireConfig()
    {
        // Parses the same layout from the inspire_config object of a local file and returns
        // quietly if the file lacks that key.
        string fPath = Util.GetProtocolPath() + "inspire_config.json";
        string jsonStr = CFileUtil.LoadFile(fPath);

        JSONObject data = new JSONObject(jsonStr);

        if(!JSONObject.IsValid(data) || !data.HasField("inspire_config"))
        {
            return;
        }

        JSONObject jo = data["inspire_config"];

        if (!JSONObject.IsValid(jo))
        {
            Debuger.LogError("GetInspireConfig failed");
            return;
        }

        inspireGuideConfigs.Clear();

        for (int i = 0; i < jo.keys.Count; i++)
        {
            JSONObject intemJo = jo[jo.keys[i]];
            InspireDetail insD = new InspireDetail();

            if (!int.TryParse(jo.keys[i], out insD.tutorial_id))
            {
                continue;
            }

            insD.level = (int)intemJo["level"].number;
            insD.icon_type = (int)intemJo["type"].number;

            insD.label_ids = new List<int>();

            for (int j = 0; j < intemJo["label_id"].list.Count; j++)
            {
                insD.label_ids.Add((int)intemJo["label_id"][j].number);
            }

            inspireGuideConfigs.Add(insD);
        }
    }

    /// <summary>
    /// Each kept trigger takes type, the target_id array as strings and target_num; non-integer
    /// keys are skipped.
    /// </summary>
    public static void GetInspireTrigger()
    {
        JSONObject jo = OpData.GetInspireTrigger();
        if (!JSONObject.IsValid(jo))
        {
            Debuger.LogError("GetInspireTrigger failed");
            return;
        }

        inspireTriggers.Clear();

        for (int i = 0; i < jo.keys.Count; i++)
        {
            JSONObject intemJo = jo[jo.keys[i]];
            InspireTrigger insTri = new InspireTrigger();

            if (!int.TryParse(jo.keys[i], out insTri.tutorial_id))
            {
                continue;
            }

            JSONObject targetIdList = intemJo["target_id"];

            insTri.type = (int)intemJo["type"].number;
            insTri.target_ids = new List<object>();

            for (int j = 0; j < targetIdList.list.Count; j++)
            {
                object obj = targetIdList[j].str;
                insTri.target_ids.Add(obj);
            }

            insTri.target_num = (int)intemJo["target_num"].number;

            inspireTriggers.Add(insTri);
        }
    }

    //test
    public static void FakeLoadInspireTrigger()
    {
        // Reads the inspire_trigger object of the same local file that FakeLoadInspireConfig uses.
        string fPath = Util.GetProtocolPath() + "inspire_config.json";
        string jsonStr = CFileUtil.LoadFile(fPath);

        JSONObject data = new JSONObject(jsonStr);

        if (!JSONObject.IsValid(data) || !data.HasField("inspire_trigger"))
        {
            return;
        }

        JSONObject jo = data["inspire_trigger"];

        if (!JSONObject.IsValid(jo))
        {
            Debuger.LogError("GetInspireTrigger failed");
            return;
        }

        inspireTriggers.Clear();

        for (int i = 0; i < jo.keys.Count; i++)
        {
            JSONObject intemJo = jo[jo.keys[i]];
            InspireTrigger insTri = new InspireTrigger();

            if (!int.TryParse(jo.keys[i], out insTri.tutorial_id))
            {
                continue;
            }

            JSONObject targetIdList = intemJo["target_id"];

            insTri.type = (int)intemJo["type"].number;
            insTri.target_ids = new List<object>();

            for (int j = 0; j < targetIdList.list.Count; j++)
            {
                object obj = targetIdList[j].str;
                insTri.target_ids.Add(obj);
            }

            insTri.target_num = (int)intemJo["target_num"].number;

            inspireTriggers.Add(insTri);
        }
    }

    /// <summary>
    /// The first name parameter of the clicked button is a space position, and int.Parse throws if
    /// it is not a number. The space's type is compared with the first target id of each
    /// BUILD_CHOOSE trigger.
    /// </summary>
    public static void CheckBuildingChoose(Hashtable data)
    {
        Transform button = (Transform)data["button"];
        List<string> paramList = Util.GetParamList(button.name);
        if (paramList.Count < 1)
        {
            Debuger.LogWarning("trans error: " + button.name);
            return;
        }
        Debuger.LogWarning("click: " + button.name + " , " + paramList[0]);
        int spacePos = int.Parse(paramList[0]);

        SpaceInfo spaceInfo = CityModel.GetOneSpaceInfo(spacePos);
        int bIndex = spaceInfo.type;

        for(int i = 0, cnt = inspireTriggers.Count; i < cnt; i++)
        {
            InspireTrigger inspireTrigger = inspireTriggers[i];
            if (IsFinishWithPlayerData(inspireTrigger.tutorial_id))
            {
                continue;
            }

            if (inspireTrigger.type == (int)INSPIRE_TYPE.BUILD_CHOOSE)
            {
                HandleBuildChoose(inspireTrigger, bIndex);
            }
        }
    }

    /// <summary>
    /// Block names take the form "x,y"; a part that fails to parse becomes 0 and that coordinate is
    /// used. Each WORLDMAP_CHOOSE trigger compares its first target id with the tile's
    /// resource_type.
    /// </summary>
    public static void CheckWorldmapBlockClick(Hashtable data)
    {
        GameObject block = (GameObject)data["block"];
        string[] strArr = block.name.Split(new char[] { ',' });
        if (strArr.Length != 2)
        {
            Debuger.LogError("OnTweenColorCallBack name error: " + block.name);
            return;
        }

        int x;
        int.TryParse(strArr[0], out x);

        int y;
        int.TryParse(strArr[1], out y);

        MapTileBase mapTile = MapModel.GetTile(new Coord(x, y));

        Debuger.LogWarning(string.Empty + mapTile.tile_type +"," + mapTile.resource_type+","+ mapTile.wild_type);

        for (int i = 0, cnt = inspireTriggers.Count; i < cnt; i++)
        {
            InspireTrigger inspireTrigger = inspireTriggers[i];
            if (IsFinishWithPlayerData(inspireTrigger.tutorial_id))
            {
                continue;
            }

            if (inspireTrigger.type == (int)INSPIRE_TYPE.WORLDMAP_CHOOSE)
            {
                HandleWorldMapChoose(inspireTrigger, mapTile.resource_type);
            }
        }
    }

    /// <summary>
    /// Runs on each login data update; HERO_GET triggers do nothing and unlisted types are ignored.
    /// The UserData show list is queued afterwards on every call, whatever the triggers found.
    /// </summary>
    public static void CheckDataUpdate(Hashtable data)
    {
        for (int i = 0, cnt = inspireTriggers.Count; i < cnt; i++)
        {
            InspireTrigger inspireTrigger = inspireTriggers[i];
            if (IsFinishWithPlayerData(inspireTrigger.tutorial_id))
            {
                continue;
            }

            switch (inspireTrigger.type)
            {
                case (int)INSPIRE_TYPE.BUILD_COMPLETE :
                    HandleBuildComplete(inspireTrigger);
                    break;
                case (int)INSPIRE_TYPE.TRAIN_TROOPS :
                    HandleTrainTroops(inspireTrigger);
                    break;
                case (int)INSPIRE_TYPE.PRODUCTION :
                    HandleProduction(inspireTrigger);
                    break;
                case (int)INSPIRE_TYPE.HERO_GET :
                    HandleHeroGet(inspireTrigger);
                    break;
                case (int)INSPIRE_TYPE.QUEST_CLAIM :
                    HandleQuestClaim(inspireTrigger);
                    break;
                case (int)INSPIRE_TYPE.QUEST_COMPLETE:
                    HandleQuestComplete(inspireTrigger);
                    break;
            }
        }
        GetShowFlagInspire();
    }

    public static void CheckMainSceneItemChoose(Hashtable data)
    {
        string module = string.Empty;

        // Without a module key nothing is checked.
        if (!data.ContainsKey("module"))
        {
            return;
        }

        module = (string)data["module"];
        for (int i = 0, cnt = inspireTriggers.Count; i < cnt; i++)
        {
            InspireTrigger inspireTrigger = inspireTriggers[i];
            if (IsFinishWithPlayerData(inspireTrigger.tutorial_id))
            {
                continue;
            }

            if (inspireTrigger.type == (int)INSPIRE_TYPE.MAINSCENE_ITEM_CHOOSE)
            {
                HandleMainsceneItemChoose(inspireTrigger, module);
            }
        }
    }

    public static void SetIsOpenInspire(bool bIsOpen)
    {
        
        bIsOpenInspire = bIsOpen;
    }

    public static bool IsOpenInspire()
    {
        return bIsOpenInspire;
    }

    /// <summary>
    /// Flags in the map are only ever true, so a trigger counts as finished once it has fired since
    /// Init or GuideModel reports it claimed.
    /// </summary>
    public static bool IsFinishWithPlayerData(int key)
    {
        if (triggerFlagMap.ContainsKey(key.ToString()))
        {
            return (bool)triggerFlagMap[key.ToString()];
        }
        return IsClaim(key);
    }

    public static int GetInspireCount()
    {
        return inspireQueue.Count;
    }

    /// <summary>
    /// Peeks without removing; null when the queue is empty.
    /// </summary>
    public static InspireDetail GetTopInspireDetail()
    {
        if (inspireQueue.Count > 0)
        {
            return inspireQueue[0];
        }
        return null;
    }

    public static void RemoveTopInspireDetail()
    {
        if (inspireQueue.Count > 0)
        {
            inspireQueue.RemoveAt(0);
        }
    }

    public static bool IsClaim(int tutorial_id)
    {
        return GuideModel.IsClaim(tutorial_id);
    }

    /// <summary>
    /// Claimed tutorials are not queued. Otherwise the first config entry with this id is appended,
    /// and an id with no config entry queues nothing.
    /// </summary>
    public static void AddInspireDetail(int tutorial_id)
    {
        if (IsClaim(tutorial_id))
        {
            return;
        }
        
        for(int i = 0, cnt = inspireGuideConfigs.Count; i< cnt;i++)
        {
            if (tutorial_id == inspireGuideConfigs[i].tutorial_id)
            {
                inspireQueue.Add(inspireGuideConfigs[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Only builds the set_guide_flag parameters in queue 0 with the tutorial id as key0; sending
    /// them is left to the caller.
    /// </summary>
    public static MdNetParam RequestFinish(int tutorialId)
    {
        MdNetParam np = new MdNetParam(Const.s_x_request_url, "set_guide_flag",
                                    0, false, false);
        np.AddParam("key0", tutorialId);
        return np;
    }

    private static void RecordInspireByID(int id)
    {
        Debuger.LogWarning("inspire id = " + id);

        // Hashtable.Add throws on an existing key, so any old entry is removed first. The flag is
        // set before queuing, so later checks skip this trigger even when no config entry exists
        // for it.
        if (triggerFlagMap.ContainsKey(id.ToString()))
        {
            triggerFlagMap.Remove(id.ToString());
        }

        triggerFlagMap.Add(id.ToString(), true);

        AddInspireDetail(id);
    }

    private static void GetShowFlagInspire()
    {
        JSONObject ja = UserData.GetShowJson();
        if (!JSONObject.IsValid(ja))
        {
            return;
        }
        for (int i = 0, cnt = ja.list.Count; i < cnt; i++)
        {
            // Each show-list entry is a tutorial id, queued through AddInspireDetail, which skips
            // claimed ones.
            int id = (int)(ja[i].number);
            AddInspireDetail(id);
        }
    }

    /// <summary>
    /// Fires when the building index in the first target id has at least one building whose top
    /// level equals target_num exactly; with target_num 3, a top level of 4 does not fire.
    /// </summary>
    private static void HandleBuildComplete(InspireTrigger inspireTrigger)
    {
        int bindex = 0;
        if (inspireTrigger.target_ids.Count > 0 && int.TryParse((string)inspireTrigger.target_ids[0], out bindex) && BuildingModel.GetTotalCount(bindex) > 0 && BuildingModel.GetMaxLevel(bindex) == inspireTrigger.target_num)
        {
            RecordInspireByID(inspireTrigger.tutorial_id);
        }
    }

    private static void HandleBuildChoose(InspireTrigger inspireTrigger, int bindex)
    {
        if (inspireTrigger.target_ids.Count > 0)
        {
            int id = 0;
            if (!int.TryParse((string)inspireTrigger.target_ids[0], out id))
            {
                return;
            }

            if (bindex == id)
            {
                RecordInspireByID(inspireTrigger.tutorial_id);
            }
        }
    }

    private static void HandleMainsceneItemChoose(InspireTrigger inspireTrigger, string module)
    {
        if (inspireTrigger.target_ids.Count > 0 && module.Equals((string)inspireTrigger.target_ids[0]))
        {
            RecordInspireByID(inspireTrigger.tutorial_id);
        }
    }

    private static void HandleWorldMapChoose(InspireTrigger inspireTrigger, int resourceType)
    {
        int id;
        if (inspireTrigger.target_ids.Count > 0 && int.TryParse((string)inspireTrigger.target_ids[0], out id))
        {
            if (id == resourceType)
            {
                RecordInspireByID(inspireTrigger.tutorial_id);
            }
        }
    }

    /// <summary>
    /// Sums troop counts over every numeric target id, ignoring the rest, and fires at target_num
    /// or more: ids 1 and 2 with 30 and 25 troops meet a target of 50. A target_num of 0 fires on
    /// the first update.
    /// </summary>
    private static void HandleTrainTroops(InspireTrigger inspireTrigger)
    {
        int num = 0;
        for (int i = 0, cnt = inspireTrigger.target_ids.Count; i < cnt; i++)
        {
            int tid;
            if (int.TryParse((string)inspireTrigger.target_ids[i], out tid))
            {
                num += UserData.GetTroopNum(tid);
            }
        }
        if(num >= inspireTrigger.target_num)
        {
            RecordInspireByID(inspireTrigger.tutorial_id);
        }
    }

    /// <summary>
    /// Same summing rule as HandleTrainTroops, using each resource's total production.
    /// </summary>
    private static void HandleProduction(InspireTrigger inspireTrigger)
    {
        int num = 0;
        for (int i = 0, cnt = inspireTrigger.target_ids.Count; i < cnt; i++)
        {
            int tid;
            if (int.TryParse((string)inspireTrigger.target_ids[i], out tid))
            {
                num += ResourceModel.GetTotalProduction(tid);
            }
        }
        if (num >= inspireTrigger.target_num)
        {
            RecordInspireByID(inspireTrigger.tutorial_id);
        }
    }

    private static void HandleHeroGet(InspireTrigger inspireTrigger)
    {
        
    }

    /// <summary>
    /// Fires once QuestModel.IsFinish is true for the quest in the first target id.
    /// </summary>
    private static void HandleQuestClaim(InspireTrigger inspireTrigger)
    {
        int questId = 0;
        if (inspireTrigger.target_ids.Count > 0)
        {
            if (int.TryParse((string)inspireTrigger.target_ids[0], out questId))
            {
                if (QuestModel.IsFinish(questId))
                {
                    RecordInspireByID(inspireTrigger.tutorial_id);
                }
            }
        }
    }

    /// <summary>
    /// Fires once QuestModel.IsClaimed is true for the quest in the first target id.
    /// </summary>
    private static void HandleQuestComplete(InspireTrigger inspireTrigger)
    {
        if (inspireTrigger.target_ids.Count > 0)
        {
            int questId = 0;
            if (int.TryParse((string)inspireTrigger.target_ids[0], out questId))
            {
                if (QuestModel.IsClaimed(questId))
                {
                    RecordInspireByID(inspireTrigger.tutorial_id);
                }
            }
        }

    }
}
