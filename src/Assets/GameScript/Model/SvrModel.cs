/*
 * Lists servers from the server JSON held by UserData and builds the svr_get request that fetches
 * that list. Entries whose gsc equals SERVER_UNAVAILABLE are skipped. Each remaining entry is read
 * from its positional s array.
 */
using System.Collections.Generic;
using UnityEngine;
public class SvrModel
{
	public SvrModel ()
	{
		
	}
	// --------------------------------------
	public static List<Server> GetSvrList ()
	{
		List<Server> svrList = new List<Server> ();
		
		JSONObject jsonObj = UserData.GetSvrListJson ();
		if (JSONObject.IsValid (jsonObj)) {
			for (int i = 0; i < jsonObj.list.Count; i++) {
				
				if ((int)jsonObj [i] ["gsc"].number == Const.SERVER_UNAVAILABLE) {
					continue;
				}
				
				Server svrData = ParseSvrData (jsonObj [i]);
				
				svrList.Add (svrData);
				
			}
		}
		
		return svrList;
	}
	
	public static MdNetParam Request ()
	{
		//receiver, action, timeout, beForce, needEncript
		MdNetParam param = new MdNetParam (Const.s_x_request_url, "svr_get", 0, false);
		
		return param;
	}
	
	
	private static Server ParseSvrData (JSONObject obj)
	{
		//{"i":1,"s":[1,1,"国际服","",3,0,0,0,1]}
		//"s":[sid,gss,name,ip,goi, gnf,gef,gbp,mo]
		
		Server svrData = new Server ();
		// The name comes from DocmData by id, not from the array. Index 8 fills both mo and isMo,
		// and gnf and gef are true only for the value 1.
		JSONObject jsonObj = obj ["s"];
		svrData.id = (int)jsonObj [0].number;
		svrData.name = DocmData.GetServerName (svrData.id);
		svrData.goi = jsonObj [4].number;
		svrData.mo = (int)jsonObj [8].number;
		svrData.gnf = (int)jsonObj [5].number == 1 ? true : false;
		svrData.gef = (int)jsonObj [6].number == 1 ? true : false;
		svrData.isMo = (int)jsonObj[8].number == 1 ? true : false;	
		return svrData;
	}
}
