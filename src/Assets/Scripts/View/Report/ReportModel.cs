/*
 * Keeps battle reports in a MailStream store and turns stored JSON records into ReportDetail
 * objects for display. Server arrays enter through Save, which parses each entry with
 * ParseReportDetail and writes those that parse, keyed by id and tagged with their derived
 * category. The list, count and page methods read records back by index or id, filter on that
 * category and parse them again. ParseReportDetail derives the category, the corrected result, the
 * icons and the description, and hands the content block to a dispatch, scout or aggression parser
 * chosen by war type. All state sits in the static mReportStream, so Initialize must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ReportModel  {

	/// <summary>
	/// Single backing store shared by every static method here; it stays null until Initialize
	/// runs, and only GetMaxReportId checks for null before using it.
	/// </summary>
	private static MailStream mReportStream;
	// Use this for initialization
	public static int Initialize()
	{

		// Creates the store with the argument passed through as given; calling Initialize again
		// replaces the instance held in mReportStream.
		mReportStream = new MailStream(2);
		return 0;
	}

	public static void FakeLoad()
	{
		// Feeds the JSON of the local svr_report_list table through Save, the same path a server
		// response takes, so parsing and storage behave as they do for real data.
		DataTable dt = DataManager.GetTable("svr_report_list");
		Save(dt.json);
	}


	/// <summary>
	/// Returns at most one page of reports, walking from the newest index down, optionally
	/// restricted to one category (0 means all). Matching entries are counted; the first (page - 1)
	/// * Const.etK matches are skipped and the following ones are read and parsed until the page is
	/// full. For example, with a page size of 10 and page 2, matches 1 to 10 are skipped and
	/// reading starts at match 11.
	/// </summary>
	public static List<ReportDetail> GetReportDetailList(int category , int page = 1){
		List<ReportDetail> list = new List<ReportDetail>();
		// The bound comes from GetTotalPageNum with no category argument, so it is the page count
		// over all stored reports, not over the filtered set.
		int max_page = GetTotalPageNum ();
		// Pages are 1-based; a page of 0, a negative page or one past the bound is logged and
		// gives an empty list.
		if (page > max_page || page <= 0) {
			Debuger.LogError ("invalid page no=" + page + ",page num=" + max_page);
			return list;
		}
		int total_num = GetTotalReportNum();
		int maxid = total_num-1;
		int start = 0;
		// Indices run from newest (highest) to oldest, so earlier pages hold the more recent
		// entries.
		for (int i = maxid; i >= 0; i--) {
			if(category != 0){
				// The category filter reads only the index entry for i, not the full report; an
				// index read that returns null is skipped and not counted toward the page offset.
				JSONObject json = mReportStream.ReadIndexFileByIndex(i);
				if(json == null)
					continue;
				int c = 0;
				// A missing or non-numeric category leaves c at 0, which never equals the nonzero
				// category being asked for, so such entries are filtered out.
				int.TryParse(json["category"].str, out c);
				if(category != c){
					continue;
				}
			}
			// start counts entries that pass the filter, whether or not their full record later
			// reads or parses.
			start ++;
			if(start > (page - 1)*Const.etK){
				// Full report body; a null read here is skipped, but it has already been counted
				// in start and so still uses up a slot of the skip offset.
				JSONObject json = mReportStream.ReadByIndex(i);
				if(json == null)
					continue;
				ReportDetail report = new ReportDetail();
				// A record that fails to parse is removed from the store at its index, so it drops
				// out of later lists and counts as well.
				if(ParseReportDetail(json,ref report)){
					list.Add(report);
					// Stops as soon as Const.etK reports have been collected for this page.
					if(list.Count >= Const.etK)
						break;
				}
				else{
					mReportStream.DeleteByIndex(i);
				}
			}
		}
		// Re-sorts the collected page by date, newest first, before returning it.
		Comparison<ReportDetail> cmp = ReportModel.Getcmp;
		list.Sort(cmp);
		
		return list;
		
	}

	/// <summary>
	/// Comparison for List.Sort giving descending date order: it compares y to x, so a later date
	/// sorts before an earlier one.
	/// </summary>
	private static int Getcmp(ReportDetail x, ReportDetail y)
	{
		return y.date.CompareTo(x.date);
	}

	/// <summary>
	/// Reads one report by id and parses it. uid is preset to -1 and ParseReportDetail overwrites
	/// it only when the JSON is valid, so a caller can test uid == -1 for a missing or invalid
	/// record; a failure later in parsing still logs but leaves uid set and other fields only
	/// partly filled.
	/// </summary>
	public static ReportDetail GetReportDetail(long id)
	{
		JSONObject json = mReportStream.Read(id);
		ReportDetail report = new ReportDetail();
		report.uid = -1;
		bool b = ParseReportDetail(json,ref report);
		if(!b){
			Debuger.LogError("GetReportDetail error! id:" + id);
		}
		return report;
	}


	/// <summary>
	/// Returns the store's highest read id, or 0. A net_call_type of 1 returns 0 before the store
	/// is touched; a null store, or any exception thrown by the store, also gives 0, with the
	/// exception message logged.
	/// </summary>
	public static int GetMaxReportId(int net_call_type = 0 )
	{
		if (net_call_type == 1) {
			return 0;
		}
		if(mReportStream != null)
		{
			try{
				int maxId = mReportStream.GetReadMaxId();
				return maxId;
			}catch(System.Exception e)
			{
				if(e != null && !string.IsNullOrEmpty(e.Message)){
					Debuger.LogError(e.Message);
				}else{
					Debuger.LogError("Exception null");
				}
				Debuger.LogError("Get Max Report Id Fail.");
			}	
		}
		return 0;
	}

		/// <summary>
	/// 保存
	/// </summary>
	public static int Save(JSONObject json)
	{
		// Accepts only a valid JSON array; anything else returns 0 and writes nothing. The
		// returned count includes every non-NULL entry, also those whose parse failed and which
		// were therefore not written.
		int c = 0;
		if(!JSONObject.IsValid(json) || json.type != JSONObject.Type.ARRAY)
		{
			return c;
		}
		for(int i=0;i<json.list.Count;i++)
		{
			JSONObject obj = json[i];
			// NULL elements of the array are skipped and not counted.
			if((int)obj.type == (int)JSONObject.Type.NULL)
				continue;
			ReportDetail detail = new ReportDetail();
			// Parsing first derives the category, which is passed to the store in a Hashtable
			// alongside the record; the record is keyed by its base[0] value, the same value
			// ParseReportDetail puts in uid.
			if(ParseReportDetail(obj,ref detail)){
				Hashtable ht = new Hashtable();
				ht.Add("category",detail.category);
				mReportStream.Write((long)obj["base"][0].number,obj,ht);
			}
			c++;
		}
		return c;
	}

	/// <summary>
	/// Page count for a category (0 for all), rounded up and never below 1: 25 reports at 10 per
	/// page give CeilToInt(2.5) = 3 pages, and 0 reports still give 1 page, so page 1 is always
	/// accepted by GetReportDetailList.
	/// </summary>
	public static int GetTotalPageNum(int category = 0){
		int total = GetTotalReportNum (category);
		int max_page = Mathf.CeilToInt ((float)total / (float)Const.etK);
		if (max_page == 0) {
			max_page = 1;
		}
		return max_page;
	}


	/// <summary>
	/// Category 0 returns the store's total directly; any other category scans every index entry,
	/// newest first, and counts the ones whose parsed category field matches. Invalid index entries
	/// are skipped.
	/// </summary>
	public static int GetTotalReportNum(int category = 0){
		if (category == 0) {
			return mReportStream.GetNum ();
		}
		int total_num = mReportStream.GetNum();
		int report_num = 0;
		for (int i = total_num - 1; i >= 0; i--) {
			JSONObject json = mReportStream.ReadIndexFileByIndex(i);
			if(!JSONObject.IsValid(json))
				continue;
			int category_tem = 0;
			int.TryParse(json["category"].str, out category_tem);
			if(category == category_tem){
				report_num ++;
			}
		}
		return report_num;
	}

	/// <summary>
	/// Fills detail from one report record and returns whether it can be used. base gives id, date
	/// and war type; from, to and name_info give both sides; category and result are then derived,
	/// the content block is parsed by the parser matching the war type, and icon and description
	/// labels are chosen. Invalid JSON gives false, and any exception inside the try block is
	/// logged and also gives false.
	/// </summary>
	public static bool ParseReportDetail(JSONObject json,ref ReportDetail detail)
	{
		if(JSONObject.IsValid(json))
		{
			//基础信息
			detail.uid = (long)json["base"][0].number;
			detail.date = (long)json["base"][1].number;
			detail.warType = (int)json["base"][2].number;
			// Read state comes from the store's own bookkeeping for this id, not from the record.
			detail.isRead = mReportStream.HasRead(detail.uid);
			try{

				//发起者
				detail.fromUid = (int)json["from"][0].number;
				detail.fromSPos = (int)json["from"][1].number;
				// Positions arrive as ids and are converted to coordinates, whose x and y feed the
				// description labels below.
				detail.fromCoord = DataUtil.IdToCoord(detail.fromSPos);
				detail.fromSGid = (int)json["from"][2].number;
				detail.fromAGid = (int)json["from"][3].number;
				detail.fromFlagId = (int)json["from"][4].number;
				detail.fromName = json["name_info"][0].str;
				detail.fromAName = json["name_info"][1].str;
				detail.fromFlagName = json["name_info"][2].str;


				//收件人
				detail.toUid = (int)json["to"][0].number;
				detail.toSPos = (int)json["to"][1].number;
				detail.toCoord = DataUtil.IdToCoord(detail.toSPos);
				detail.toAGid = (int)json["to"][2].number;
				detail.toTileType = (int)json["to"][3].number;
				detail.toTileLevel  = (int)json["to"][4].number;
				detail.toName = json["name_info"][3].str;
				detail.toAName = json["name_info"][4].str;	
				detail.toFlag = json["name_info"][5].str;
				//消息类型
				detail.iconType = DataUtil.GetIconName(ICON_TYPE.REPORT_TYPE,detail.warType);

				//消息分类
				if (detail.warType == 4) {
					// War type 4 is category 3 whoever sent it. Otherwise a report is category 1
					// when the user sent the troops, or when the sender's alliance is the user's,
					// is nonzero and differs from the target's alliance; every other report is
					// category 2.
					detail.category = 3;

				}
				else if (detail.fromUid == UserData.GetUserId ()) {
					detail.category = 1;

				} else if (detail.fromAGid == UserData.GetAllianceId()
				           && detail.toAGid != UserData.GetAllianceId ()
				           && detail.fromAGid != 0) {
					detail.category = 1;

				} else {
					detail.category = 2;
				}
				JSONObject content = json["content"];

				// result is read before the parser switch because both the correction below and
				// the choice of whether to parse content depend on it.
				detail.result = (int)content["result"].number;
				//修正输赢
				if(detail.warType != 5 && detail.warType != 4)
				{
					// For war types other than 4 and 5, category 2 reports swap results 0 and 1;
					// any other result is kept. For example, an incoming attack stored with result
					// 0 ends up with result 1.
					if (detail.result == 0) {
									
						if (detail.category == 2) {
							detail.result = 1;
						}
					} else if (detail.result == 1) {
									
						if (detail.category == 2) {
							detail.result = 0;
						}
					}
				}

				// Only results 0 and 1 have their content block parsed; for any other result the
				// target gets a freshly constructed, unfilled parameter object and parseResult
				// stays true.
				bool parseResult = true;
				switch(detail.warType)
				{
				
				// War types 4, 5 and 6 share the dispatch layout of troops, resources and an
				// optional hero.
				case 4:
				case 5:
				case 6:
                    ReportDispatchParam dispatch_param = new ReportDispatchParam();
					if(detail.result == 0 || detail.result == 1)
						parseResult = ParseDispatchParam(content,ref dispatch_param);
                    detail.target = dispatch_param;
					break;
				// War type 0 uses the scout layout.
				case 0:
				{
                    ReportScoutParam scout_param = new ReportScoutParam();
					if(detail.result == 0 || detail.result == 1)
						parseResult =ParseScoutParam(content,ref scout_param);
                    detail.target = scout_param;
					break;
				}
				// War types 1, 2, 3 and 7 use the aggression layout; a war type matching no case
				// leaves target unset.
				case 1:
				case 2:
				case 3:
				case 7:
				{
                    ReportAggressionParam aggression_param = new ReportAggressionParam();
					if(detail.result == 0 || detail.result == 1)
						parseResult =  ParseAggressionParam(content,ref aggression_param);
                    detail.target = aggression_param;
					break;
				}
				}
				// A failed content parse returns false before the icon and description are set;
				// Save then skips the record and GetReportDetailList deletes it from the store.
				if(!parseResult){
					return parseResult;
				}
				//头像
				detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,detail.warType);
				// The REPORT_ILLUST icon defaults to the one indexed by war type and is replaced
				// according to result; war types with no case under a given result keep that
				// default, and any result other than 0 or 1 uses index 9.
				if (detail.result == 0) {
					switch (detail.warType) {
					case 1:
					case 2:
					case 7:
						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,1);
						break;
					case 0:
						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,3);
						break;
					case 5:
						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,5);
						break;
					case 6:
						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,6);
						break;
					case 4:
						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,7);
						break;
					case 3:
						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,8);
						break;
					}

				} else if (detail.result == 1) {
					switch (detail.warType) {
					case 3:
						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 8);
                        break;
					case 1:
					case 2:
					case 7:

						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,2);
						break;
					case 0:
						detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,4);
						break;
					}

				} else {
					//无结果
					detail.iconName = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,9);
				}
				
				//描述   战报类型＋己方类型＋战果显示方式 共14id,可以继续向后添加
				switch(detail.warType)
				{
				// Each war type picks a label id and fills it with '&'-joined arguments, usually a
				// name then the x and y of a coordinate. Results outside 0 and 1 get their own
				// label; for 0 and 1 the label depends on category, and category 2 splits further
				// on whether the user is the target (toUid) or an ally is.
				case 1:
				{
					if(detail.result != 0 && detail.result != 1){
						detail.des = DocmData.GetEscLabel(31062, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y                                     
						                            
						                            );//您赶走了一支"敌人"在"坐标"执行\n攻打城市的任务.
					}else{
						if(detail.category == 1){
							detail.des = DocmData.GetEscLabel(31000, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y                                     
							                                  
							                                  );//您"向'坐标'指挥的部队"被击败，\n对方防守一方拥有有利地形.
						}else if(detail.category == 2){
							if(detail.toUid == UserData.GetUserId()){
								detail.des = DocmData.GetEscLabel(31001, detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y                                
								                                  
								                                  );//您成功地从在"'坐标'的玩家"中守住了城市，\n您拥有有利地形.
							}else{
								// The ally variant passes four arguments: target name, sender
								// name, then the sender's coordinate.
								detail.des = DocmData.GetEscLabel(31002, detail.toName + "&" + detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y                                
								                                  
								                                  );//"您的联盟成员"击败了在"坐标"的"'敌对玩家'"占领城市的企图，\n您的联盟成员拥有有利地形.
							}
						}else{
							detail.des = string.Empty;
						}
					}
						break;
				}
				case 2:
				{
					if(detail.result != 0 && detail.result != 1){
						
						// Targets of tile type 102 or 1500 are named with toName; other targets
						// are named with DocmData.TileName.
						if(detail.toTileType == 102 || detail.toTileType == 1500){
							detail.des = DocmData.GetEscLabel(31063, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您赶走了一支"敌人"在"坐标"执行攻打野蛮人的任务.
						}else{
							string targetName = string.Empty;
							if(detail.toTileType == 100){
								// For tile type 100 the type is not used directly: the tile type
								// at the target coordinate is looked up on the map and that type's
								// name is used.
								int type = MapModel.GetTileTypeByPos(detail.toCoord.x , detail.toCoord.y);
								targetName = DocmData.TileName(type) ;
							}else{
								targetName = DocmData.TileName(detail.toTileType);
							}
							detail.des = DocmData.GetEscLabel(31063, targetName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您赶走了一支"敌人"在"坐标"执行攻打"目标地形名"的任务.
						}

					}else{
						if(detail.category == 1){
							
							if(detail.toTileType == 102 || detail.toTileType == 1500){
								detail.des = DocmData.GetEscLabel(31013, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
								                                  
								                                  );//您"向'坐标'指挥的部队"被击败，其攻打野蛮人的意图被识破.

							}else{
								string targetName = string.Empty;
								if(detail.toTileType == 100){
									int type = MapModel.GetTileTypeByPos(detail.toCoord.x , detail.toCoord.y);
									targetName = DocmData.TileName(type) ;
								}else{
									targetName = DocmData.TileName(detail.toTileType);
								}
								detail.des = DocmData.GetEscLabel(31013, targetName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
								                                  
								                                  );//您"向'坐标'指挥的部队"被击败，其攻打"目标地形名"的意图被识破.
							}

						}else if(detail.category == 2){
							if(detail.toUid == UserData.GetUserId()){
								detail.des = DocmData.GetEscLabel(31014, detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y
								                                  
								                                  );                                 //您击败了在"坐标"的"'对方玩家'"\n试图抢夺土地的企图.
							}else{
								detail.des = DocmData.GetEscLabel(31015, detail.toName + "&" + detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y
								                                  
								                                  );                               //"您的联盟成员"击败了在"坐标"的"'敌对玩家'"试图抢夺土地的企图.
							}
						}else{
							detail.des = string.Empty;
						}
					}
					break;
				}
				case 7:
				{
					if(detail.result != 0 && detail.result != 1){
						detail.des = DocmData.GetEscLabel(31064, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
						                                  
						                                  );//您赶走了一支"敌人"在"坐标"执行掠夺水晶和电池的任务.
					}else{
						if(detail.category == 1){
							detail.des = DocmData.GetEscLabel(31026, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您"向'坐标'指挥的部队"被击败，\n其掠夺水晶和电池的意图被识破.
						}else if(detail.category == 2){
							if(detail.toUid == UserData.GetUserId()){
								detail.des = DocmData.GetEscLabel(31027, detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y
								                                  
								                                  );//您击败了在"坐标"的"'对方玩家'"\n试图掠夺资源的企图.
							}else{
								detail.des = DocmData.GetEscLabel(31028, detail.toName + "&" + detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y
								                                  
								                                  );                               //"您的联盟成员"击败了在"坐标"的"'敌对玩家'"试图掠夺资源的企图.
							}
						}else{
							detail.des = string.Empty;
						}
					}
						break;
				}
				case 0:
				{
					if(detail.result != 0 && detail.result != 1){
						if(detail.toTileType == 102 || detail.toTileType == 1500){
							detail.des = DocmData.GetEscLabel(31071, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您赶走了一支"敌人"在"坐标"执行攻打野蛮人的任务.
						}else{
							string targetName = string.Empty;
							if(detail.toTileType == 100){
								int type = MapModel.GetTileTypeByPos(detail.toCoord.x , detail.toCoord.y);
								targetName = DocmData.TileName(type) ;
							}else{
								targetName = DocmData.TileName(detail.toTileType);
							}
							detail.des = DocmData.GetEscLabel(31071, targetName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您赶走了一支"敌人"在"坐标"执行攻打"目标地形名"的任务.
						}
					}else{
						if(detail.category == 1){

							if(detail.toTileType == 102 || detail.toTileType == 1500){
								detail.des = DocmData.GetEscLabel(31039, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
								                                  
								                                  );//您"向'坐标'指挥的部队"被击败，其攻打野蛮人的意图被识破.
							}else{
								string targetName = string.Empty;
								if(detail.toTileType == 100){
									int type = MapModel.GetTileTypeByPos(detail.toCoord.x , detail.toCoord.y);
									targetName = DocmData.TileName(type) ;
								}else{
									targetName = DocmData.TileName(detail.toTileType);
								}
								detail.des = DocmData.GetEscLabel(31039, targetName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
								                                  
								                                  );//您"向'坐标'指挥的部队"被击败，其攻打"目标地形名"的意图被识破.
							}

						}else if(detail.category == 2){
							// In war type 0, category 2 uses one label whether the user or an ally
							// was the target.
							detail.des = DocmData.GetEscLabel(31040, detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y
							                                  
							                                  );//您击败了在"坐标"的"'对方玩家'"试图抢夺土地.
						}else{
							detail.des = string.Empty;
						}
					}
						break;
				}
				case 3:
				{
					if(detail.result != 0 && detail.result != 1){
						if(detail.toTileType == 102 || detail.toTileType == 1500){
							detail.des = DocmData.GetEscLabel(31076, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您赶走了一支"敌人"在"坐标"执行攻打野蛮人的任务.
						}else{
							string targetName = string.Empty;
							if(detail.toTileType == 100){
								int type = MapModel.GetTileTypeByPos(detail.toCoord.x , detail.toCoord.y);
								targetName = DocmData.TileName(type) ;
							}else{
								targetName = DocmData.TileName(detail.toTileType);
							}
							detail.des = DocmData.GetEscLabel(31076, targetName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您赶走了一支"敌人"在"坐标"执行攻打"目标地形名"的任务.
							
						}
					}else{
						// War type 3 ignores category for results 0 and 1; only the target's tile
						// type changes the first argument.
						if(detail.toTileType == 102 || detail.toTileType == 1500){
							detail.des = DocmData.GetEscLabel(31049,detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您击败了在"终点坐标"的"攻打野蛮人"的任务.
						}else{
							string targetName = string.Empty;
							if(detail.toTileType == 100){
								int type = MapModel.GetTileTypeByPos(detail.toCoord.x , detail.toCoord.y);
								targetName = DocmData.TileName(type) ;
							}else{
								targetName = DocmData.TileName(detail.toTileType);
							}
							detail.des = DocmData.GetEscLabel(31049, targetName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );//您击败了在"坐标"的"攻打'目标地形名'"的任务.
							
						}
					}
					break;
				}
				case 5:
				{
					// War type 5 tests results 2 and 5 instead of 0 and 1; for the remaining
					// results it picks the sender's or the receiver's label by comparing fromUid
					// with the user.
					if(detail.result != 2 && detail.result != 5){
						if(detail.fromUid == UserData.GetUserId()){
							detail.des = DocmData.GetEscLabel(31052, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                  
							                                  );
						}else {
							detail.des = DocmData.GetEscLabel(31053, detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y
							                                  
							                                  );
						}
					}else {
						detail.des = DocmData.GetEscLabel(31079, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
						                                  
						                                  );
					}
						break;
				}
				case 6:
				{
						if(detail.result != 0 && detail.result != 1){
							// War type 6 names the target alliance (toAName) instead of a player
							// in both labels.
							detail.des = DocmData.GetEscLabel(31083, detail.toAName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                );//您赶走了一支"敌人"在"坐标"执行进攻"联盟名字"的任务.
						}else {
							
							detail.des = DocmData.GetEscLabel(31056, detail.toAName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                ); //"您的联盟成员"击败了在"坐标"执行进攻"联盟名字"的企图.
							}
							break;
				}
				case 4:
				{
					if(detail.result != 0 && detail.result != 1){
						detail.des = DocmData.GetEscLabel(31086, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
						                                    );//您赶走了一支"敌人"在"坐标"执行驻扎的任务.
					}else{
						// For results 0 and 1, war type 4 picks the label by whether the user sent
						// the troops.
						if(detail.fromUid == UserData.GetUserId()){
							detail.des = DocmData.GetEscLabel(31058, detail.toName + "&" + detail.toCoord.x + "&" + detail.toCoord.y
							                                );//您的部队成功在<ff00ff>"坐标"驻扎</color>.
						} else {
							detail.des = DocmData.GetEscLabel(31059, detail.fromName + "&" + detail.fromCoord.x + "&" + detail.fromCoord.y
							                                );//"您的联盟成员"击败了在"坐标"试图驻扎的企图.
						}
					}
							break;
				}
				// Other war types get an empty description but still return true, with target left
				// unset.
				default:
					detail.des = string.Empty;
					break;	
				}
				
				return true;
			}catch(System.Exception e)
			{
				if(e != null && !string.IsNullOrEmpty(e.Message)){
					Debuger.LogError(e.Message);
				}else{
					Debuger.LogError("Exception null");
				}
                // The stack trace goes to Unity's Debug log after the message has gone through
                // Debuger.
                Debug.LogError(e.StackTrace);
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Parses the dispatch content block: troop and resource lists plus an optional hero. The hero
	/// array is read by position as id, uid, destroy level, kill count and a hit-dead flag; a hero
	/// id of 0 marks the hero invalid and leaves its other fields as they were. Any exception is
	/// logged and gives false.
	/// </summary>
	private static bool ParseDispatchParam(JSONObject content,ref ReportDispatchParam param)
	{
		if(JSONObject.IsValid(content))
		{
			try{

				param.troopSize = DataUtil.ParseTroopList(content["troop"]);
				param.resource = DataUtil.ParseResourceList(content["resource"]);
				if(content.HasField("hero"))
				{
					param.leaderHero.heroId = (int)content["hero"][0].number;
					if(param.leaderHero.heroId == 0)
					{
						param.leaderHero.dataValid = false;
					}else{
						param.leaderHero.uid = (int)content["hero"][1].number;
						param.leaderHero.destroyLevel = (int)content["hero"][2].number;
						param.leaderHero.killNum = (int)content["hero"][3].number;
						// Only an exact 1 sets isHitDead to 1; every other value is stored as 0.
						if((int)content["hero"][4].number == 1)
						{
							param.leaderHero.isHitDead = 1;
						}else{
							param.leaderHero.isHitDead = 0;
						}
						param.leaderHero.dataValid = true;
					}
				}else{
					// Without a hero field, heroId is also reset to 0 here, which the scout and
					// aggression parsers do not do.
					param.leaderHero.dataValid = false;
					param.leaderHero.heroId = 0;
				}

				return true;
			}catch(System.Exception e)
			{
				if(e != null && !string.IsNullOrEmpty(e.Message)){
					Debuger.LogError(e.Message);
				}else{
					Debuger.LogError("Exception null");
				}
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Parses the scout content block: scout level, attacker and defender troop breakdowns with
	/// totals, the attacker's optional hero, and an info block describing what was seen at the
	/// target. Each optional info section missing from the JSON becomes an empty list, and a
	/// missing base leaves type and status at 0.
	/// </summary>
	private static bool ParseScoutParam(JSONObject content,ref ReportScoutParam param)
	{
		if(JSONObject.IsValid(content))
		{
			try{
				param.lv = (int)content["scoutlv"].number;

				// Each side is built fresh, its four lists filled, then passed through
				// StatReportWarTroopsResult for totals and assigned back.
				param.attacker = new ReportWarTroopsResult();
				param.attacker.initTroops = DataUtil.ParseTroopList(content["attacker"]["rawtroop"]);
				param.attacker.troopLeft = DataUtil.ParseTroopList(content["attacker"]["lefttroop"]);
				param.attacker.troopDead = DataUtil.ParseTroopList(content["attacker"]["deadtroop"]);
				param.attacker.troopWound = DataUtil.ParseTroopList(content["attacker"]["woundedtroop"]);
				param.attacker = StatReportWarTroopsResult(param.attacker);
				if(content["attacker"].HasField("hero"))
				{
					param.heroInfo.heroId = (int)content["attacker"]["hero"][0].number;
					if(param.heroInfo.heroId == 0)
					{
						param.heroInfo.dataValid = false;
					}else{
						param.heroInfo.uid = (int)content["attacker"]["hero"][1].number;
						param.heroInfo.destroyLevel = (int)content["attacker"]["hero"][2].number;
						param.heroInfo.killNum = (int)content["attacker"]["hero"][3].number;
						if((int)content["attacker"]["hero"][4].number == 1)
						{
							param.heroInfo.isHitDead = 1;
						}else{
							param.heroInfo.isHitDead = 0;
						}
						param.heroInfo.dataValid = true;
					}
				}else{
					param.heroInfo.dataValid = false;
				}
				param.defender = new ReportWarTroopsResult();
				param.defender.initTroops = DataUtil.ParseTroopList(content["defender"]["rawtroop"]);
				param.defender.troopLeft = DataUtil.ParseTroopList(content["defender"]["lefttroop"]);
				param.defender.troopDead = DataUtil.ParseTroopList(content["defender"]["deadtroop"]);
				param.defender.troopWound = DataUtil.ParseTroopList(content["defender"]["woundedtroop"]);
				param.defender = StatReportWarTroopsResult(param.defender);

				JSONObject info = content["info"];
				if(info.HasField("base"))
				{
					param.destType = (int)info["base"][0].number;
					// base may hold only the type; a second element, when present, is the status,
					// otherwise the status is 0.
					if(info["base"].list.Count > 1){
						param.destStatus = (int)info["base"][1].number;
					}else{
						param.destStatus = 0;
					}
				}else{
					param.destType = 0;
					param.destStatus = 0;
				}
				if(info.HasField("resource"))
				{
					param.resInWarehouse = DataUtil.ParseScoutResourceList(info["resource"]);
				}else{
					param.resInWarehouse = new List<Resource>();
				}
				if(info.HasField("building")){
					param.building = DataUtil.ParseBuildingBasicList(info["building"]);
				}else{
					param.building = new List<BuildingBasic>();
				}
				if(info.HasField("research"))
				{
					param.tech = DataUtil.ParseResearchBasicList(info["research"]);
				}else{
					param.tech = new List<ResearchBasic>();
				}
				if(info.HasField("troop")){
					param.camp = DataUtil.ParseTroopList(info["troop"]);
				}else{
					param.camp = new List<TroopSize>();
				}

				// Created before the check, so after a successful parse the list exists even when
				// there are no reinforcements.
				param.helperReinforces = new List<ReportHelperReinforce>();
				if(info.HasField("defender_reinforce"))
				{
					JSONObject reinforce_json = info["defender_reinforce"];
					// Scout reinforcements carry a single troop list, stored as the initial
					// troops; left, dead and wounded are given empty lists before totals are
					// computed.
					for(int i=0,count =reinforce_json.list.Count;i<count;i++)
					{
						JSONObject reinforce_json_item = reinforce_json[i];
						ReportHelperReinforce helper = new ReportHelperReinforce();
						helper.uid = (int)reinforce_json_item["player_uid"].number;
						helper.uName = reinforce_json_item["player_name"].str;
						helper.bornPoint = DataUtil.IdToCoord((int)reinforce_json_item["player_spos"].number);
                        helper.reinforceTroops = new ReportWarTroopsResult();
                        helper.reinforceTroops.initTroops = DataUtil.ParseTroopList(reinforce_json_item["troop"]);
                        helper.reinforceTroops.troopLeft = new List<TroopSize>();
                        helper.reinforceTroops.troopDead = new List<TroopSize>();
                        helper.reinforceTroops.troopWound = new List<TroopSize>();
                        helper.reinforceTroops = StatReportWarTroopsResult(helper.reinforceTroops);
						param.helperReinforces.Add(helper);
					}
				}

				return true;
			}catch(System.Exception e)
			{
				if(e != null && !string.IsNullOrEmpty(e.Message)){
					Debuger.LogError(e.Message);
				}else{
					Debuger.LogError("Exception null");
				}
				return false;
			}
		}
		return false;
	}

    /// <summary>
    /// Parses the aggression content block: attacker and defender troop breakdowns with totals, the
    /// attacker's optional hero, gained resources, rewards and surprise rewards, and any defender
    /// reinforcements. Unlike the scout layout, each reinforcement here has its own rawtroop,
    /// lefttroop, deadtroop and woundedtroop lists and an optional hero read with the same
    /// positional layout as the attacker's.
    /// </summary>
    private static bool ParseAggressionParam(JSONObject content, ref ReportAggressionParam param)
    {
        if (JSONObject.IsValid(content))
        {
            try
            {
                param.attacker = new ReportWarTroopsResult();
                param.attacker.initTroops = DataUtil.ParseTroopList(content["attacker"]["rawtroop"]);
                param.attacker.troopLeft = DataUtil.ParseTroopList(content["attacker"]["lefttroop"]);
                param.attacker.troopDead = DataUtil.ParseTroopList(content["attacker"]["deadtroop"]);
                param.attacker.troopWound = DataUtil.ParseTroopList(content["attacker"]["woundedtroop"]);
                param.attacker = StatReportWarTroopsResult(param.attacker);
                if (content["attacker"].HasField("hero"))
                {
                    param.heroInfo.heroId = (int)content["attacker"]["hero"][0].number;
                    if (param.heroInfo.heroId == 0)
                    {
                        param.heroInfo.dataValid = false;
                    }
                    else
                    {
                        param.heroInfo.uid = (int)content["attacker"]["hero"][1].number;
                        param.heroInfo.destroyLevel = (int)content["attacker"]["hero"][2].number;
                        param.heroInfo.killNum = (int)content["attacker"]["hero"][3].number;
                        if ((int)content["attacker"]["hero"][4].number == 1)
                        {
                            param.heroInfo.isHitDead = 1;
                        }
                        else
                        {
                            param.heroInfo.isHitDead = 0;
                        }
                        param.heroInfo.dataValid = true;
                    }
                }
                else
                {
                    param.heroInfo.dataValid = false;
                }
                param.defender = new ReportWarTroopsResult();
                param.defender.initTroops = DataUtil.ParseTroopList(content["defender"]["rawtroop"]);
                param.defender.troopLeft = DataUtil.ParseTroopList(content["defender"]["lefttroop"]);
                param.defender.troopDead = DataUtil.ParseTroopList(content["defender"]["deadtroop"]);
                param.defender.troopWound = DataUtil.ParseTroopList(content["defender"]["woundedtroop"]);
                param.defender = StatReportWarTroopsResult(param.defender);
                // resource, reward and surprise are read without a HasField check, unlike the hero
                // and reinforcement sections.
                param.gainRes = DataUtil.ParseResourceList(content["resource"]);
                param.rewards = DataUtil.ParseRewardList(content["reward"]);        
                param.additionalRewards = DataUtil.ParseRewardList(content["surprise"]);
                param.helperReinforces = new List<ReportHelperReinforce>();
                if (content.HasField("defender_reinforce"))
                {
                    JSONObject reinforce_json = content["defender_reinforce"];
                    for (int i = 0, count = reinforce_json.list.Count; i < count; i ++)
                    {
                        JSONObject reinforce_json_item = reinforce_json[i];
                        ReportHelperReinforce helper = new ReportHelperReinforce();
                        helper.uid = (int)reinforce_json_item["player_uid"].number;
                        helper.uName = reinforce_json_item["player_name"].str;
                        helper.bornPoint = DataUtil.IdToCoord((int)reinforce_json_item["player_spos"].number);
                        helper.reinforceTroops = new ReportWarTroopsResult();
                        helper.reinforceTroops.initTroops = DataUtil.ParseTroopList(reinforce_json_item["rawtroop"]);
                        helper.reinforceTroops.troopLeft = DataUtil.ParseTroopList(reinforce_json_item["lefttroop"]);
                        helper.reinforceTroops.troopDead = DataUtil.ParseTroopList(reinforce_json_item["deadtroop"]);
                        helper.reinforceTroops.troopWound = DataUtil.ParseTroopList(reinforce_json_item["woundedtroop"]);
                        helper.reinforceTroops = StatReportWarTroopsResult(helper.reinforceTroops);
                        if (reinforce_json_item.HasField("hero"))
                        {
                            helper.helperHero.heroId = (int)reinforce_json_item["hero"][0].number;
                            if (helper.helperHero.heroId == 0)
                            {
                                helper.helperHero.dataValid = false;
                            }
                            else
                            {
                                helper.helperHero.uid = (int)reinforce_json_item["hero"][1].number;
                                helper.helperHero.destroyLevel = (int)reinforce_json_item["hero"][2].number;
                                helper.helperHero.killNum = (int)reinforce_json_item["hero"][3].number;
                                if ((int)reinforce_json_item["hero"][4].number == 1)
                                {
                                    helper.helperHero.isHitDead = 1;
                                }
                                else
                                {
                                    helper.helperHero.isHitDead = 0;
                                }
                                helper.helperHero.dataValid = true;
                            }
                        }
                        else
                        {
                            helper.helperHero.dataValid = false;
                        }
                        
                        param.helperReinforces.Add(helper);
                    }
                }
                return true;
            }
            catch (System.Exception e)
            {
                if (e != null && !string.IsNullOrEmpty(e.Message))
                {
                    Debuger.LogError(e.Message);
                }
                else
                {
                    Debuger.LogError("Exception null");
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets initNum, leftNum, deadNum and woundNum to what DataUtil.GetTotalTroopNum gives for the
    /// matching lists and returns source; every caller assigns the return value back, so the totals
    /// are kept whether the type is a class or a struct.
    /// </summary>
    private static ReportWarTroopsResult StatReportWarTroopsResult(ReportWarTroopsResult source)
    {
        source.initNum = DataUtil.GetTotalTroopNum(source.initTroops);
        source.leftNum = DataUtil.GetTotalTroopNum(source.troopLeft);
        source.deadNum = DataUtil.GetTotalTroopNum(source.troopDead);
        source.woundNum = DataUtil.GetTotalTroopNum(source.troopWound);
        return source;
    }

	private static string GetResultDesc(int result)
	{
		string des = string.Empty;
		switch(result){		
		case 5:
			des = DocmData.GetLabel(1);
			break;
		case 4:
			des = DocmData.GetLabel(1);
			break;
		case 2:
			des = DocmData.GetLabel(1);
			break;
		case 6:
			des = DocmData.GetLabel(1);
			break;
		case 3:
			des = DocmData.GetLabel(1);
			break;
		case 7:
			des = DocmData.GetLabel(1);
			break;

		}
		return des;
	}

	#region  网络回调

	/// <summary>
	/// This and the delete and mark-as-read methods below pass straight to the store and return its
	/// result unchanged.
	/// </summary>
	public static int GetUnReadeReportNum(){
		return mReportStream.GetUnreadNum();
	}

	public static int DeleteAllReport()
	{
		return mReportStream.Clear();
	}
	
	public static int DeleteReport(List<long> reports)
	{
		return mReportStream.Delete(reports);
	}
	
	public static int MarkReportAsRead(long id)
	{
		return mReportStream.MarkAsRead(id);
	}
	
	public static int MarkReportAsRead(List<long> id_list)
	{
		return mReportStream.MarkAsRead(id_list);
	}
	
	public static int MarkAllAsRead()
	{
		return mReportStream.MarkAllAsRead();
	}

    /// <summary>
    /// Builds, but does not send, the request description for fetching reports: the request URL
    /// constant and the report_get action, with the remaining arguments passed as given.
    /// </summary>
    public static MdNetParam RequestReport()
    {
        MdNetParam net_param = new MdNetParam(Const.s_x_request_url, "report_get", 3, false, false);

        return net_param;

    }

    #endregion

}
