/*
 * Builds rank requests and reads the rank data that UserData holds for a rank class into Rank,
 * RankBrief, RankDetail and RankPlayerInfo records. Each lookup first maps a rank type to its
 * class with GetRrankClass and reads that class's JSON. Records are then filled through ParseRank.
 * Display names and tips come from the DocmData rank text list, indexed by type. When the rank
 * data is missing, the lookups return empty lists or default records.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankModel
{
    public RankModel()
    {
    }

    #region request

    public static MdNetParam Request(int type, int rankClass, string param = "")
    {
        // The rank class is stored in md.type and also sent as key2, while key1 is added only for
        // a non-empty param.
        MdNetParam md = new MdNetParam(Const.s_rank_request_url, "rank", 0, false, false);
        md.type = rankClass;

        md.AddParam("key0", type);
        md.AddParam("key2", rankClass);     //页：RankCtl传的第二个参数是要看的页
        if (!string.IsNullOrEmpty(param))
        {
            md.AddParam("key1", param);
        }

        return md;
    }
    #endregion

    #region data

    /// <summary>
    /// Every entry gets the list's shared compute_time. Each name is looked up by the entry's own
    /// type, so one list can carry different names.
    /// </summary>
    public static List<RankBrief> GetChampionRankList(int type)
    {
        int rankClass = GetRrankClass(type);
        List<RankBrief> list = new List<RankBrief>();

        JSONObject champion = UserData.GetChampionRank(rankClass);
        if (JSONObject.IsValid(champion) && champion.HasField("rank_list"))
        {
            long updateTime = champion["compute_time"].longNumber;
            for (int i = 0; i < champion["rank_list"].list.Count; i++)
            {
                RankBrief rb = new RankBrief();
                rb.rankInfo = ParseRank(champion["rank_list"][i]);
                rb.typeName = GetRankDescByType((int)rb.rankInfo.type)["name"].str;
                rb.updateTime = updateTime;
                list.Add(rb);
            }
        }

        return list;
    }

    public static RankDetail GetRankDetail(int rType)
    {
        int rankClass = GetRrankClass(rType);
        RankDetail detail = new RankDetail();
        // top100s starts empty so the caller still gets a list when the class has no rank_list.
        // Tips and name are looked up by rType itself, not by its class.
        detail.top100s = new List<Rank>();

        JSONObject hall = UserData.GetRankByClass(rankClass);
        if (JSONObject.IsValid(hall) && hall.HasField("rank_list"))
        {
            detail.updateTime = hall["compute_time"].longNumber;
            detail.myRank = ParseRank(hall["self_rank"]);
            detail.top100s = ParseRankList(hall["rank_list"]);
            detail.size = (int)hall["total_num"].longNumber;

            detail.tips = GetRankDescByType(rType)["desc"].str;
            detail.type = GetRankDescByType(rType)["name"].str;
        }

        return detail;
    }

    /// <param name="rankClass">0 talent 1 forRank</param>
    /// <returns>self rank </returns>
    public static Rank GetSelfRank(int rankClass = 0)
    {
        // Returns a default Rank when the class has no self_rank.
        Rank self = new Rank();

        JSONObject json = UserData.GetRankByClass(rankClass);
        if (JSONObject.IsValid(json) && json.HasField("self_rank"))
        {
            self = ParseRank(json["self_rank"]);
        }

        return self;
    }

    /// <summary>
    /// An invalid json gives a default Rank. uid, uname and ulevel are read only when extra_info
    /// has them, while aid and alname are read in every case. The score comes from the value field.
    /// </summary>
    static Rank ParseRank(JSONObject json)
    {
        Rank rank = new Rank();

        if (JSONObject.IsValid(json))
        {
            rank.type = (int)json["type"].longNumber;
            rank.rank = (int)json["rank"].longNumber;
            rank.score = json["value"].longNumber;

            json = json["extra_info"];
            if (json.HasField("uid"))
            {
                rank.id = (int)json["uid"].longNumber;
            }
            if (json.HasField("uname"))
            {
                rank.name = json["uname"].str;
            }

            if (json.HasField("ulevel"))
            {
                rank.heroLevel = (int)json["ulevel"].longNumber;
            }

            rank.allianceId = (int)json["aid"].longNumber;
            rank.alliancelName = json["alname"].str;
        }

        return rank;
    }

    static List<Rank> ParseRankList(JSONObject json)
    {
        List<Rank> list = new List<Rank>();

        if (JSONObject.IsValid(json))
        {
            for (int i = 0; i < json.list.Count; i++)
            {
                list.Add(ParseRank(json[i]));
            }
        }

        return list;
    }

    /// <summary>
    /// The text list is indexed by type, so it must hold more than type entries. With 8 entries,
    /// types 0 to 7 resolve and 8 gives null.
    /// </summary>
    static JSONObject GetRankDescByType(int type)
    {
        JSONObject descList = DocmData.GetRankDescList();
        if (JSONObject.IsValid(descList) && descList.list.Count > type)
        {
            return descList[type];
        }

        return null;
    }
    #endregion
    
    #region about class

    // rank's class belongs to self power
    public static int GetRrankClass(int type)
    {
        // Types 0 to 3 map to class 0 and types 4 to 7 to class 1; any other value, negatives
        // included, falls back to class 0.
        int rankClass = 0;

        switch (type)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                rankClass = 0;
                break;

            case 4:
            case 5:
            case 6:
            case 7:
                rankClass = 1;
                break;
            default:
                rankClass = 0;
                break;
        }

        return rankClass;
    }
    #endregion

    #region player info


    /// <summary>
    /// Scans the class's rank_list in order for the first entry whose uid matches playerId. When
    /// none matches or the data is missing, the default info is returned.
    /// </summary>
    public static RankPlayerInfo GetRankPlayerInfo(int type, int playerId)
    {
        RankPlayerInfo info = new RankPlayerInfo();

        int rankClass = GetRrankClass(type);
        JSONObject list = UserData.GetRankByClass(rankClass);

        if (JSONObject.IsValid(list) && list.HasField("rank_list"))
        {
            JSONObject ranks = list["rank_list"];
            for (int i = 0; i < ranks.list.Count; ++i)
            {
                JSONObject rank = ranks.list[i]["extra_info"];
                if ((int)rank["uid"].longNumber == playerId)
                {
                    info.uid = (int)rank["uid"].longNumber;
                    info.name = rank["uname"].str;
                    info.ulevel = (int)rank["ulevel"].longNumber;
                    info.alname = rank["alname"].str;
                    info.alposition = (int)rank["alposition"].longNumber;
                    info.uforce = (int)rank["force"].longNumber;
                    info.aid = (int)rank["aid"].longNumber;
                    break;
                }
            }
        }

        return info;
    }

    #endregion
}
