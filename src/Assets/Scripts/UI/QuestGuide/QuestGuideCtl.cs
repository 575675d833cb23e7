/*
 * Runs the quest guide window's open step: it reads a guide type and target id from the open
 * message, remaps them against the player's current base and building slots, and then starts a
 * BaseGuideUtil or reports an error and closes. BaseGuidePrepare and BuildOrUpgrade fill the
 * shared fields need_update_base, has_empty_space and switch_to_base, which action_open then reads
 * to pick the final guide type and checkpoint. The base that was active before the guide starts is
 * recorded first, so it can be switched back to when the guide turns out to be invalid.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class QuestGuideCtl : WindowBaseCtl {

	/// <summary>
	/// Set before BaseGuideUtil is built, and passed to it together with checkpoint; action_open
	/// resets both on each open, before preparation runs.
	/// </summary>
	private bool need_checkpoint_begin = false;
	private int checkpoint = 0;

	/// <summary>
	/// Set only by BuildOrUpgrade, when the target building has no empty slot; reset to false on
	/// each prepare.
	/// </summary>
	private bool need_update_base = false;
	private int quest_guide_type = -1;
	private int id = -1;
	/// <summary>
	/// Base that was active when preparation began; restored only when the built guide reports
	/// itself invalid.
	/// </summary>
	private int switch_to_base = -1;
	private bool has_empty_space = true;

	public QuestGuideCtl() : base() {
	}

	public override IEnumerator action_open(Hashtable result)
	{
		yield return StartCoroutine(base.action_open(result));
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		if (result.ContainsKey("quest_guide_type"))
		{
			quest_guide_type = (int)result["quest_guide_type"];
			if (quest_guide_type == -1)
			{
				// A missing key and a value of -1 both end the open here, with no guide started.
				yield break;
			}
		}
		else
		{
			yield break;
		}

		if (result.ContainsKey("id"))
		{
			id = (int)result["id"];
		}
		need_checkpoint_begin = false;
		checkpoint = 0;

		BaseGuidePrepare();
		if (quest_guide_type == (int)Const.QUEST_GUIDE_TYPE.BASE_BUILD || 
			quest_guide_type == (int)Const.QUEST_GUIDE_TYPE.BASE_UPGRADE)
		{
			// No upgrade is needed, so a free slot exists; the guide becomes the PVE_1 flow from
			// its start.
			if (!need_update_base)
			{

				quest_guide_type = (int)Const.QUEST_GUIDE_TYPE.BASE_WORLD_MAP_ATTACK_PVE_1;
				need_checkpoint_begin = true;
			}
			else
			{
				// The slot is full but a lower-level copy can still be raised, so the change-world
				// guide runs from checkpoint 1.
				if (has_empty_space)
				{
					quest_guide_type = (int)Const.QUEST_GUIDE_TYPE.BASE_CHAMGE_WORLD;
					need_checkpoint_begin = true;
					checkpoint = 1;
				}
				else
				{
					Hashtable msg = new Hashtable ();
					msg.Add ("content", DocmData.GetErrorDesc (20054)); 
					MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), msg);
					Debug.Log ("[raise production abort]");
					MsgManager.Broadcast (MsgHelper.Action ("QuestGuide", "action_close"), null);
					yield break;
				}
			}
		}

		// TECH may already have been turned into TECH_UPG during preparation, so both values must
		// be checked here.
		if (quest_guide_type == (int)Const.QUEST_GUIDE_TYPE.BASE_TECH || 
			quest_guide_type == (int)Const.QUEST_GUIDE_TYPE.BASE_TECH_UPG)
		{
			if (BuildingModel.GetMaxLevelLocation (4, Const.AREA_BUILDINGS_INNER_MAIN) == -1) 
			{
				Hashtable msg = new Hashtable ();
				msg.Add ("content", DocmData.GetErrorDesc (10007));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), msg);
				Debug.Log ("[research abort]");
				MsgManager.Broadcast (MsgHelper.Action ("QuestGuide", "action_close"), null);
				yield break;
			}
		} 

		// After a build has been redirected to PVE_1 this check always passes, because that
		// redirect only happens when a slot was found.
		if(quest_guide_type == (int)Const.QUEST_GUIDE_TYPE.BASE_WORLD_MAP_ATTACK_PVE_1 && CityModel.GetEmptySpaceForBuilding(id) == -1)
		{
			Hashtable msg = new Hashtable ();
			msg.Add ("content", DocmData.GetErrorDesc (20054));
			MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), msg);
			Debug.Log ("[construction abort]");
			MsgManager.Broadcast (MsgHelper.Action ("QuestGuide", "action_close"), null);
			yield break;
		}

		BaseGuideUtil pBaseGuideUtil = new BaseGuideUtil((int)quest_guide_type, (int)id, need_checkpoint_begin, checkpoint);
		if (!pBaseGuideUtil.IsInvalidGuide ())
		{
			// Valid guide: other windows are closed first. Invalid guide: the base saved during
			// preparation is restored instead.
			ResetWindow ();
		} 
		else 
		{
			CityModel.SwitchBase (switch_to_base);
		}
		// Params are cleared before the guide, id and final type are added, so stale values from
		// an earlier open are not kept.
		ClearParam ();
		AddParam ("guide_util", pBaseGuideUtil);
		AddParam ("id", id);
		AddParam ("quest_type", quest_guide_type);
	}

	/// <summary>
	/// This and the following handlers take their message and end at once, with no effect.
	/// </summary>
	public override IEnumerator action_close(Hashtable result)
	{
		yield break;
	}

	public IEnumerator action_ui_mask_layer_hide(Hashtable result)
	{
		yield break;
	}

	public IEnumerator action_fake_click_button(Hashtable result)
	{
		yield break;
	}

	public IEnumerator action_new_hand_caption_next_button(Hashtable result)
	{
		yield break;
	}

	public IEnumerator action_new_hand_caption_ok_button(Hashtable result)
	{
		yield break;
	}

	//////////////////////   指引   /////////////////////////

	private void BaseGuidePrepare()
	{
		// 纪录当前游戏基地状态，指引结束后还原之
		switch_to_base = CityModel.CurrentBase ();
		need_update_base = false;
		has_empty_space = true;
		switch (quest_guide_type) 
		{
		case (int)Const.QUEST_GUIDE_TYPE.BASE_CHAMGE_WORLD:
			// If the building is not a main-base building, the recorded base is switched back to
			// after the scene step may have left it.
			BaseGuidePrepareScene(0, 0);
			if (!BuildingModel.IsMainBaseBuilding (id)) 
			{
				CityModel.SwitchBase ((int)switch_to_base);
				need_checkpoint_begin = true;
			}
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_WORLD_MAP_ATTACK_PVE_1:
			BaseGuidePrepareScene(0, 0);
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_TECH:
			BaseGuidePrepareScene(0, 2);
			if (CityModel.CurrentBase () != Const.AREA_BUILDINGS_INNER_MAIN) 
			{
				quest_guide_type = (int)Const.QUEST_GUIDE_TYPE.BASE_TECH_UPG;
			}
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_CHANGE_UPG:
			BaseGuidePrepareScene(0, 2);
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_BUILD:
			if (CityModel.CurrentBase() == Const.AREA_BUILDINGS_INNER_MAIN) 
			{
				// Ids 0 to 5 become 10 to 15 on the inner main base, for example 2 becomes 12; any
				// other id is kept unchanged.
				switch (id) 
				{
				case 0:
					id = 10;
					break;
				case 1:
					id = 11;
					break;
				case 2:
					id = 12;
					break;
				case 3:
					id = 13;
					break;
				case 4:
					id = 14;
					break;
				case 5:
					id = 15;
					break;
				}
			}
			else 
			{
				// Ids 0 to 5 become 119 to 124 on other bases, for example 0 becomes 119.
				switch (id) 
				{
				case 0:
					id = 119;
					break;
				case 1:
					id = 120;
					break;
				case 2:
					id = 121;
					break;
				case 3:
					id = 122;
					break;
				case 4:
					id = 123;
					break;
				case 5:
					id = 124;
					break;
				}
			}
			BuildOrUpgrade ();
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_CLOSE_UPG_MAINBASE:
			BaseGuidePrepareScene(2, 2);
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_WORLD_MAP_ATTACK_PVE_2:
			BaseGuidePrepareScene(0, 0);
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_CLOSE_UPG_SWITCH_BASE:
			BaseGuidePrepareScene(2, 2);
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_UPGRADE:
			if (CityModel.CurrentBase () == Const.AREA_BUILDINGS_INNER_MAIN) {
				id = 3;
			}
			else 
			{
				id = 118;
			}
			BuildOrUpgrade ();
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_CHAMGE_WORLD_AND_CHANGE_TO_SWITCH_BASE:
			break;
		case (int)Const.QUEST_GUIDE_TYPE.BASE_CHAMGE_WORLD_AND_CHANGE_TO_SWITCH_BASE_AND_UPG:
			break;
		default:
			break;
		}
	}
	private void BaseGuidePrepareScene(int scene, int action) 
	{
		// Only scene 0 acts, and only in MainScene. Action 0 moves the player to the inner main
		// base, action 1 closes the guide when already there, and action 2 does nothing.
		if (scene == 0) 
		{
			if (SceneManager.GetCurScene () == "MainScene") 
			{
				switch (action)
				{
				// 切换为主基地
				case 0:
					if (CityModel.CurrentBase () != Const.AREA_BUILDINGS_INNER_MAIN) 
					{
						CityModel.SwitchBase (Const.AREA_BUILDINGS_INNER_MAIN);
					}
					break;
				case 1:
					if (CityModel.CurrentBase () == Const.AREA_BUILDINGS_INNER_MAIN) 
					{
						MsgManager.Broadcast (MsgHelper.Action ("QuestGuide", "action_close"), null);
						return;
					}
					break;
				case 2:
					break;
				}
			}
		} 
	}
	private void BuildOrUpgrade()
	{
		// has_empty_space becomes false only when there is no free slot and the lowest level is at
		// most 0 or equals the level found at its location. For example, a minimum of 3 and a
		// current level of 3 both give no space.
		if (CityModel.GetEmptySpaceForBuilding (id) == -1) {
			need_update_base = true;
			int nMinLv = BuildingModel.GetMinLevel (id, -1);
			int nMinLevelLocation = BuildingModel.GetMinLevelLocation (id, -1);
			int mybd = BuildingModel.GetBuildingDetailByPos (nMinLevelLocation, -1).currLevel;

			if (nMinLv == mybd || nMinLv <= 0) {
				has_empty_space = false;
			}
		}
	}
	/////////////////////////////////////////////////////

	private void ResetWindow()
	{
		MsgManager.Broadcast(MsgHelper.Action("MainScene","action_guide_begin"), null);
		WindowManager.CloseAllWindow(new List<string>(new string[] { "Main_uiwindow", "Login_uiwindow" ,"QuestGuide_uiwindow"}));
		if (!WindowManager.GetAtive ("QuestGuide")) 
		{
			// The empty Hashtable carries no quest_guide_type, so this open stops right after the
			// base open and activation steps.
			MsgManager.Broadcast(MsgHelper.Action("QuestGuide","action_open"), new Hashtable());
		}
	}
}
