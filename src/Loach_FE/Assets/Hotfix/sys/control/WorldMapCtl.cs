/*
 * Drives the world map scene by routing server map and march updates to its own coroutines and
 * handing the results to the scene's current plugin through AddParam. Opening it plays the world
 * music, can store a current coordinate, and asks the plugin to redraw the march arrows. A redraw
 * hides the arrow layer, collects the marches to show plus the map tasks under "map_task", then
 * shows the layer again. A tile click selects the block and opens the mask, then opens the map tip
 * for that tile and closes the mask.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;


public class WorldMapCtl : SceneBaseCtl {
	public string m_plugin_path = "prefab/scene/WorldMap/";
	private GameObject gga;
	
	/// <summary>
	/// Binds each data or system message to the WorldMap action with the given method name, passing
	/// false as the last argument every time.
	/// </summary>
	public static void Init(){
		MsgManager.AddListener("data:action_svr_map_update", 		MsgHelper.Action("WorldMap","action_svr_map_update"), 	false);
		MsgManager.AddListener("data:action_svr_lake_update", 		MsgHelper.Action("WorldMap","action_lake_update"), 		false);
		MsgManager.AddListener("system:action_logic_get_map", 		MsgHelper.Action("WorldMap","action_logic_get_map"), 	false);
		MsgManager.AddListener("data:action_svr_map_action_update", MsgHelper.Action("WorldMap","action_draw_map_arrow"), 	false);	
	}
	
	//----------------------------------------------------------------
	public override IEnumerator action_init( Hashtable hash ){
		// The base init gets an empty table, so the caller's hash is not passed on; ClearParam
		// then drops earlier params before the transform is published as "trans".
		yield return StartCoroutine(base.action_init( new Hashtable() ));
		
		m_trans = transform;
		Util.SetActive( m_trans, true );
		ClearParam();
		AddParam("trans", m_trans );
		yield break;
	}
	
	//释放资源
	public override IEnumerator action_uninit( Hashtable hash ){
		Debug.LogWarning( m_trans.name +" action_uninit");
		yield return null;
	}

	//打开界面
	public override IEnumerator action_open( Hashtable hash ){
		MusicManager.Play(Enum_Music.world_scene.ToString(),false,1f);
		
		Debug.LogWarning( m_trans.name + " action_open" );
		// "cur_coord" is added only when the caller supplies it, but the arrow redraw is broadcast
		// on every open.
		if( hash.ContainsKey( "cur_coord"  )){
			AddParam("cur_coord", hash["cur_coord"]);
		}
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_draw_map_arrow"), null);
		yield break;
	}
	
	//关闭
	public override IEnumerator action_close( Hashtable hash ){
		
		MusicManager.Stop(Enum_Music.world_scene.ToString());
	
		Debug.LogWarning( m_trans.name +" action_close");
		yield return null;
	}
	
	//初始化地图
	public IEnumerator action_logic_get_map(){
		yield break;
	}
	
	//部分地图有更新
	public IEnumerator action_svr_map_update( Hashtable hash ){
		Hashtable _hash = new Hashtable();
		BetterList<MapTileBase> list = MapModel.GetChangedMapList();
		Debuger.LogWarning ("[action_svr_map_update]: " + list.size);
			
		// The changed tiles are published before action_open runs with an empty table, so no
		// "cur_coord" is added and the arrows are redrawn.
		AddParam("changed_list", list );
		yield return  StartCoroutine( action_open(new Hashtable() ));
		
	}
	
	//湖有变化
	public IEnumerator action_lake_update( Hashtable hash){
			yield return false;
	}
	
	//开启战斗,采集 行军
	public IEnumerator action_draw_map_arrow( Hashtable hash ){
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,  "action_hide"), null);
		List<ActionDetail> list = new List<ActionDetail>(); 
		
		List<ActionDetail> march_list = ActionModel.GetMarchList(Const.ALL_BASE);
		foreach( ActionDetail _detail in march_list){
			// A march is kept only in start, changed or return status, and only if it is the
			// player's troop, the player's alliance, or a target that IsResDetail accepts; the log
			// line runs for every march in these statuses, kept or not.
			if( _detail.status == ActionStatus.ACTION_STATUS_START 
			|| _detail.status == ActionStatus.ACTION_STATUS_CHANGED
			|| _detail.status == ActionStatus.ACTION_STATUS_RETURN ){
				if( User.GetInstance().IsMyTroop(_detail.userId)){	
					list.Add( _detail );	
				}
				else if( User.GetInstance().IsMyAlliance(_detail.alliance_id) ){
					list.Add( _detail );	
				} else if( User.GetInstance().IsResDetail(_detail.target_id) ){
					list.Add(_detail);
				}
				Debug.LogErrorFormat("troop_id:{0},alliance_id:{1},status:{2}",_detail.userId,_detail.alliance_id , _detail.status);
			}
		}
		
		
		// Every map task is appended as well, with no status check.
		Dictionary<long, ActionDetail> detail_dict = MapModel.GetMapTask();
		foreach( KeyValuePair<long,ActionDetail> _kv in detail_dict ){
			list.Add( _kv.Value );
		}
		
		AddParam("map_task", list);
		
		
		// Yields a zero-second wait, so show runs on a later frame than hide.
		yield return new WaitForSeconds(  0f );
		
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin,  "action_show"), null);
		yield break;		
	}
	
	//重画行军箭头前隐藏箭头层
	public IEnumerator action_hide( Hashtable hash ){
		yield break;
	}
	
	//行军箭头重画后显示箭头层
	public IEnumerator action_show( Hashtable hash ){
		yield break;
	}
	
	//交互事件网格点击
	private IEnumerator action_block_click( Hashtable hash){
		MusicManager.Play(Enum_Music.a_normal_click.ToString(),false,1f);
		// The block is kept in gga because OnTweenColorCallBack reads it when it is called a few
		// lines below.
		GameObject _gameobject = (GameObject)hash["block"];
		gga = _gameobject;
		MapBlockControl _mapControl = gga.GetComponent<MapBlockControl>();
		if( _mapControl != null){
			_mapControl.SetSelected();
		}
		Hashtable _hash = new Hashtable();
		_hash.Add("status",1);
		MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), _hash);
		OnTweenColorCallBack();
		yield break;
	
	}

	IEnumerator action_map_task_click( Hashtable hash){
		Transform _gameobject = (Transform)hash["map_task"];
		WorldMapArrow _mapControl = _gameobject.GetComponent<WorldMapArrow>();
	
		_mapControl.ShowTroop();
		yield return false;
	
	}
	
	private void OnTweenColorCallBack(){
		Debuger.LogWarning("[action_block_click]: " + gga.name );
		int _id = 0;	
		// The block's name is read as the tile id; for example, "1025" gives position_id 1025, and
		// a name that is not a number gives 0.
		int.TryParse(gga.name, out _id);
		Hashtable _hash = new Hashtable();
		_hash.Add("position_id", _id);
		MsgManager.Broadcast(MsgHelper.Action("MapTip","action_open"), _hash);
		MsgManager.Broadcast(MsgHelper.Action("Mask","action_close"), new Hashtable());
	}
}
