/*
 * Controls the march list window: it gathers each base's march actions into view parameters, shows
 * one action's details, and routes button presses to speed-up, recall and world-map jumps.
 * Handlers run through broadcast messages addressed by plugin and action name, and Init makes any
 * update to the action list rebuild the open list. The _action_detail field holds the action last
 * picked or opened with status 1. The speed-up, recall and march-location buttons read it, so one
 * of those must come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarchArmyCtl : WindowBaseCtl
{
	
	private ActionDetail _action_detail;
	
	public static void Init(){
		//行为列表更新时（如行军到达后返回），打开着的行军列表重新显示
		MsgManager.AddListener("data:action_svr_action_list_update", MsgHelper.Action("MarchArmy", "action_refresh"), false);
	}
	
	public override IEnumerator action_init(Hashtable param)
	{
		return base.action_init(param);
	}
	
	public override IEnumerator action_open( Hashtable data )
	{
		yield return StartCoroutine(base.action_open(data));
	
		// A missing status means 0, the list of marches; 1 opens straight onto the detail of the
		// action passed in.
		int status = 0;
		
		if ( data.ContainsKey( "status" ) ) {
			status = (int) data[ "status" ];
		}
		
		if ( status == 0 ) {
			GetSelfMarchList();
		} else if (status == 1) {
			ClearParam();
			
			ActionDetail action_detail = (ActionDetail)data["action_detail"];
			_action_detail = action_detail;
			AddParam("action_detail", action_detail);
		}
	
		// Added after both branches have cleared the parameters, so the status is kept.
		AddParam("status", status);
		
		yield return false;
	}
	
	private IEnumerator action_refresh( Hashtable data )
	{
		GetSelfMarchList();
		
		yield return false;
	}
	
	public override IEnumerator action_close( Hashtable data )
	{
		ClearParam();
		
		yield return false;
	}
	
	private IEnumerator action_close_btn( Hashtable data )
	{
		MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_close"), new Hashtable() );
		yield return false;
	}
	
	private IEnumerator action_back_btn( Hashtable data )
	{
		ClearParam();
		// Going back means rebuilding the list through the refresh handler.
		MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_refresh"), new Hashtable() );
		yield return false;
	}
	
	private IEnumerator action__d_march_army_item( Hashtable data )
	{
		ClearParam();
		
		Transform button = (Transform)data[ "button" ];
		// The item button's name carries the action id as its first parameter.
		List<string> param_list = Util.GetParamList(button.name);
		long id = long.Parse(param_list[0]);
		if(!long.TryParse(param_list[0], out id) )
		{
			Debuger.LogError("Parse error");
		}
		ActionDetail action_detail = ActionModel.GetActionDetail(id);
		_action_detail = action_detail;
		AddParam("action_detail", action_detail);
		// is_valid is false when the march targets a base.
		AddParam("is_valid", action_detail.action_target_type != ActionDetail.ATT_Base);
		
		yield return false;
	}
	
	private IEnumerator action_speed_up_btn( Hashtable data )
	{
		ClearParam();
		Hashtable param = new Hashtable();
		param.Add("action_id", _action_detail.action_id);
		MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), param );
		// This window closes only after the speed-up window has been asked to open for the same
		// action id.
		MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_close"), new Hashtable() );
		
		yield return false;
	}
	
	private IEnumerator action_recall_btn( Hashtable data )
	{
		MdNetParam mnp = ActionModel.RequestReCall(_action_detail.action_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(mnp, true));
		int result = NetProtocol.GetErrCode(mnp, true);
		if (result != 0)
		{
			Debuger.LogError("MdNet error");
		}
		// The list is rebuilt after the recall request whether or not it returned an error code.
		MsgManager.Broadcast(MsgHelper.Action("MarchArmy", "action_refresh"), new Hashtable() );
		
		yield return false;
	}
	
	private IEnumerator action_march_location( Hashtable data )
	{
		SwitchToWorldMap(_action_detail.m_Coord);
		yield return false;
	}
	
	private IEnumerator action_item_location( Hashtable data )
	{
		Transform button = (Transform)data[ "button" ];
		// This button sits inside the item, so the id is read from the parent's name.
		List<string> param_list = Util.GetParamList(button.parent.name);
		long id = long.Parse(param_list[0]);
		if(!long.TryParse(param_list[0], out id) )
		{
			Debuger.LogError("Parse error");
		}
		Debuger.LogWarning(id.ToString());
		ActionDetail action_detail = ActionModel.GetActionDetail(id);
		// Marches whose target is a base give no map jump.
		if (action_detail.action_target_type != ActionDetail.ATT_Base)
		{
			SwitchToWorldMap(action_detail.m_Coord);
		}
		yield return false;
	}
	private void SwitchToWorldMap( Coord coord )
	{
		MdUtil.SwitchToWorldMap(coord.x, coord.y, false);
		Hashtable data = new Hashtable();
		data.Add("position_id", CityModel.CoordToId(coord));
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), data );
		// Closes whichever plugin is current, after the map tip for the coordinate has opened.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
	}
	
	private void GetSelfMarchList()
	{
		ClearParam();
		
		int city_num = UserData.GetHasBaseNum();
		int action_count = 0;
		int z = 0;
		List<List <ActionDetail>> base_action_list = new List<List<ActionDetail>>();
		//存放所有的行军队列
	
		int curBid =  CityModel.CurrentBase();
		for(; z < city_num; z++)
		{
			List<ActionDetail> march_list = ActionModel.GetMarchList(z);
			if (march_list.Count > 0)
			{
				action_count += march_list.Count;
				// The current base's marches go first and the others keep base order. With bases
				// 0, 1 and 2 and the current base at 2, the order is 2, 0, 1. Bases with no
				// marches are skipped, so base_num can exceed the list count.
				if (curBid == march_list[0].base_id)
				{
					base_action_list.Insert(0, march_list);
				}
				else
				{
					base_action_list.Add(march_list);
				}
			}
		}
		AddParam("base_num", city_num);
		AddParam("action_count", action_count);
		AddParam("base_action_list", base_action_list);
	}
	
}
