/*
 * Opens the level-up window when a data login update arrives and the player can level up. The
 * window gets the next level and the reward list, with type 14 entries removed. Pressing close
 * sends the level-up request; on success it reopens the window while more level-ups remain, or
 * closes it.
 */
using System.Collections;
using System.Collections.Generic;

public class LevelUpCtl : WindowBaseCtl
{
    /**构造函数*/
    public LevelUpCtl()
    {
		
    }

    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_login_update"), action_handle_level_up);
	}

	public override System.Collections.IEnumerator action_open(System.Collections.Hashtable ht)
	{
		yield return StartCoroutine(base.action_open(ht));

		ClearParam();
		MusicManager.Play(Enum_Music.q_level_up.ToString(), false, 1f);
		// The level being reached, one above the current level.
		int level = UserData.GetUserLevel() + 1;
		List<Reward> reward_list = QuestModel.GetLevelUpReward();
		int i = 0;
		// i advances only when nothing is removed, so adjacent matches are not skipped: types [14,
		// 14, 3] become [3], with i staying 0 through both removals.
		while (i < reward_list.Count)
		{
			if (reward_list[i].type == 14)
			{
				reward_list.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
		AddParam("action_open", "level", level);
		AddParam("action_open", "reward_list", reward_list);
	}

	public override System.Collections.IEnumerator action_close(System.Collections.Hashtable ht)
	{
		ClearParam();
		yield break;
	}

	System.Collections.IEnumerator action_close_btn(System.Collections.Hashtable ht)
	{
		ClearParam();
		MdNetParam mdApp = QuestModel.PlayerLevelUp();
		yield return StartCoroutine(NetProtocol.SyncRequest(mdApp, true));

		int code = NetProtocol.GetErrCode(mdApp, true);
		if (code == 0)
		{
			if (!QuestModel.CanLevelUp())
			{
				MsgManager.Broadcast(MsgHelper.Action(typeof(LevelUpCtl).ToString().Replace("Ctl", string.Empty),
													  "action_close"), null);
			}
			else
			{
				MsgManager.Broadcast(MsgHelper.Action(typeof(LevelUpCtl).ToString().Replace("Ctl", string.Empty),
													  "action_open"), null);
			}
		}

		yield break;
	}

	static void action_handle_level_up(Hashtable ht)
	{
		if (QuestModel.CanLevelUp())
		{
			MsgManager.Broadcast(MsgHelper.Action(typeof(LevelUpCtl).ToString().Replace("Ctl", string.Empty),
												  "action_open"), null);
		}
	}
}
