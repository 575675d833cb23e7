/*
 * Shows a tip window for one map tile and turns its buttons into broadcasts that open other
 * windows. Init wires up the messages: a camera drag closes the tip, and map or lake tip updates
 * from the server rerun action_set_tip. action_open stores the tile's position id. After the base
 * open it reads the tile from MapModel, caches the owner name for mail and whether the tile is old
 * land for attack, and hands the tile to the view as "map_tip". Each button handler builds a
 * Hashtable from positionId and broadcasts an open to another window, and most then broadcast this
 * window's own close.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MapTipCtl : WindowBaseCtl
{

	/// <summary>
	/// True when the last tile read has wild_type OLDLAND; only action_attack_btn reads it, to
	/// switch the march type from 3 to 7.
	/// </summary>
	private bool specialTile;

	/// <summary>
	/// Stays -1 until an open passes "position_id"; every button handler turns it into a
	/// coordinate, so the handlers depend on an open having set it.
	/// </summary>
	private int positionId = -1;

	/// <summary>
	/// Player name of the last tile read, refreshed with the tile and sent to SendMail as
	/// "address"; empty until a tile is read.
	/// </summary>
	private string mailAddress = string.Empty;

	/// <summary>
	/// Static, so it runs apart from any instance; the listeners route by the window name "MapTip"
	/// rather than to one object.
	/// </summary>
	public static void Init()
	{
		MsgManager.AddListener(MsgHelper.Action("system", "action_camera_drag"), MsgHelper.Action("MapTip", "action_close"), false);
		MsgManager.AddListener("data:action_svr_map_tip_update", MsgHelper.Action("MapTip", "action_set_tip"), true);
		MsgManager.AddListener("data:action_svr_lake_tip_update", MsgHelper.Action("MapTip", "action_set_tip"), false);
	}

	public override IEnumerator action_init(Hashtable a)
	{
		return base.action_init(a);
	}

	public override IEnumerator action_open(Hashtable param)
	{
		if (param.ContainsKey("position_id") && param["position_id"] != null)
		{
			positionId = (int)param["position_id"];    // set before the open: the map's answer may come while the window opens (action_set_tip)
		}
		yield return StartCoroutine(base.action_open(param));
		// The tile lookup runs only when the caller passed a position id; without one, no tile is
		// read and the cached name and flag keep their earlier values.
		if (param.ContainsKey("position_id") && param["position_id"] != null)
		{
			MapTileBase tile = MapModel.GetTile(CityModel.IdToCoord(positionId));
			mailAddress = tile.playerName;
			specialTile = tile.wild_type == (int)CLNT_WILD_TYPE.OLDLAND;
			// Clearing before AddParam means the view gets only the current tile, not one left
			// over from an earlier open.
			ClearParam();
			AddParam("map_tip", tile);
			yield return false;
		}
	}

	public override IEnumerator action_close(Hashtable param)
	{
		// Params are cleared on close, so a later open does not start out showing the old tile.
		ClearParam();
		return base.action_close(param);
	}

	private IEnumerator action_set_tip(Hashtable a)
	{
		// The update listener fires even while the tip is hidden; this check skips the tile read
		// and param refresh in that case.
		if (gameObject.activeInHierarchy)
		{
			MapTileBase tile = MapModel.GetTile(CityModel.IdToCoord(positionId));
			mailAddress = tile.playerName;
			specialTile = tile.wild_type == (int)CLNT_WILD_TYPE.OLDLAND;
			ClearParam();
			AddParam("map_tip", tile);
			yield return false;
		}
	}

	private IEnumerator action_transport_btn(Hashtable param)
	{
		// The number is the march kind sent to MarchSelect as "type"; the march handlers differ
		// mainly in this value, for example transport 4, reinforce 5 and reassign 6.
		int marchType = 4;
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		// Closing goes out as a broadcast, the same path the camera drag uses, so action_close
		// runs and clears the params.
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_reinforce_btn(Hashtable param)
	{
		int marchType = 5;
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_reassign_btn(Hashtable a)
	{
		// Reassigning needs at least two bases: with one or none it shows error 10103 through
		// SetErrWindow, and no march window opens.
		if (UserData.GetBaseList().Count <= 1)
		{
			string errorText = DocmData.GetErrorDesc(10103);
			SetErrWindow(errorText, 0);
			yield break;
		}
		int marchType = 6;
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_reinforcement_btn(Hashtable a)
	{
		// Params are cleared before the base check, so on the no-base path the view loses its tile
		// while the window stays open.
		ClearParam();
		// The position id is looked up among the user's bases; -1 means none of them is at this
		// spot.
		int baseId = UserData.GetBaseIdByCoord(positionId);
		if (baseId == -1)
		{
			UnityEngine.Debug.LogError("~~~~~~has no base");
			yield break;
		}
		// The camp list of that base and the name of the building at the position go to the
		// Reinforce window along with the coordinate.
		List<EnCampBrief> campList = EmbassyModel.GetCampListByBase(baseId);
		BuildingDetail building = BuildingModel.GetBuildingDetailByPos(positionId, -1);
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("coord", coord);
		hashtable.Add("name", building.name);
		hashtable.Add("encamped_list", campList);
		MsgManager.Broadcast(MsgHelper.Action("Reinforce", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_viewcity_btn(Hashtable param)
	{
		int baseId = UserData.GetBaseIdByCoord(positionId);
		// The current base switches to the one at this tile before the main scene loads, so the
		// scene shows that base.
		CityModel.SwitchBase(baseId);
		MdUtil.SwitchToMainScene();
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_attack_btn(Hashtable a)
	{
		int marchType = 3;
		// On an old-land tile, attack sends type 7 instead of 3.
		if (specialTile)
		{
			marchType = 7;
		}
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_scout_btn(Hashtable param)
	{
		int marchType = 1;
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_raid_btn(Hashtable param)
	{
		int marchType = 2;
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_occupy_btn(Hashtable param)
	{
		int marchType = 3;
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_scout_space_btn(Hashtable a)
	{
		int marchType = 1;
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_build_btn(Hashtable param)
	{
		// Three checks run in order, and the first one that fails shows its error and stops:
		// new-hand protection, base count at its maximum, then GetMaxLevel(0, 0) below 9.
		// MarchSelect opens with type 0 only when all three pass.
		if (MarchModel.IsNewhandProtected())
		{
			Hashtable protectedError = new Hashtable();
			// These two errors go straight to Error without the "status" key that SetErrWindow
			// adds.
			protectedError.Add("content", DocmData.GetErrorDesc(20016));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), protectedError);
			yield break;
		}
		if (MarchModel.BaseReachedTheMax())
		{
			Hashtable maxBaseError = new Hashtable();
			maxBaseError.Add("content", DocmData.GetErrorDesc(10101));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), maxBaseError);
			yield break;
		}
		if (BuildingModel.GetMaxLevel(0, 0) < 9)
		{
			// The text for error 10098 has the current base's name filled in through GetEscLabel.
			string errorText = DocmData.GetEscLabel(DocmData.GetErrorDesc(10098), UserData.GetCurrentBaseBasic(0).Name);
			SetErrWindow(errorText, 0);
			yield break;
		}
		int marchType = 0;
		Coord coord = DataUtil.IdToCoord(positionId);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", marchType);
		hashtable.Add("coord", coord);
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_mail_btn(Hashtable a)
	{
		int mailType = 0;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("type", mailType);
		hashtable.Add("address", mailAddress);
		MsgManager.Broadcast(MsgHelper.Action("SendMail", "action_open"), hashtable);
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	private IEnumerator action_help_btn(Hashtable a)
	{
		// The help id is picked from the tile. wildnessType 1002 is tested first and wins even
		// when mapTileType would also match. Next, mapTileType 0 gives 103 and mapTileType 100
		// gives 104. Any other tile opens nothing, and unlike the other buttons this one leaves
		// the tip open.
		MapTileBase tile = MapModel.GetTile(CityModel.IdToCoord(positionId));
		if (tile.wildnessType == 1002)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("help_id", 106);
			MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hashtable);
		}
		else if (tile.mapTileType == 0)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("help_id", 103);
			MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hashtable);
		}
		else if (tile.mapTileType == 100)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("help_id", 104);
			MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hashtable);
		}
		yield return false;
	}

	private IEnumerator action_close_btn(Hashtable a)
	{
		MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_close"), new Hashtable());
		yield return false;
	}

	/// <summary>
	/// Opens the Error window with "status" 0 and the given text; every caller here passes code 0.
	/// </summary>
	private void SetErrWindow(string content, int code = 0)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("status", 0);
		hashtable.Add("content", content);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hashtable);
	}
}
