/*
 * Holds the player's account, alliance and progress values as public fields. Its helpers compare
 * ids with UserData's current user and check whether a map coordinate id is a resource tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class User {
	
	public int in_database = 0;
	public int sns_id = 0;
	public string player_name;
	public int svr_id = 0;
	public string svr_name;
	public int rank = 0;
	public int day_count = 0;
	public int alert_count = 0;
	public int gems = 0;
	public int rnd_idx = 0;
	public long last_chat_logid = 0;
	public long last_building_lefttime = 0;
	public long last_research_lefttime = 0;
	public int rmb_type = 0;
	public Item last_item = null;
	public List<int> svr_tips_list = new List<int>();
	public int UserId;
	public int AllianceId;
	public int AlliancePosition;
	public string AllianceName;
	public int Status;
	public int Level;
	public int Exp;
	public double Force;
	public double ForceGot;
	public double ForceKill;
	public int AlReqCnt;
	public int NextLevelExp;
	public List<int> Research = new List<int>();
	public Item CurrentCrystal;

	/// <summary>
	/// The instance comes from UserData, not from this class.
	/// </summary>
	public static User GetInstance() { return UserData.GetUserInfo(); }
	public bool IsMyTroop(int userId) { return userId == UserData.GetUserId(); }
	/// <summary>
	/// An id of zero or below never matches, so players without an alliance are never counted as
	/// sharing one.
	/// </summary>
	public bool IsMyAlliance(int allianceId) { return allianceId > 0 && allianceId == UserData.GetAllianceId(); }
	public bool IsResDetail(int coordId) { return MapModel.GetTile(CityModel.IdToCoord(coordId)).is_resource_tile; }	//行军的目标是资源地
}
