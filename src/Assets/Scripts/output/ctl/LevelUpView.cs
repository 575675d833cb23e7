/*
 * Shows the level-up window. view_init builds a reusable item list inside the reward panel.
 * view_open fills the level label and one list item per reward from the level and reward_list
 * parameters that LevelUpCtl.action_open adds. Closing plays the tween backwards, or hides the
 * root directly when there is no tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelUpView : WindowBaseView
{
	TransContainer ref_objs { get { return uit; } }
	private UIPlayTween anima;
	private InstantianObjList objs_list = new InstantianObjList();
	private List<Reward> reward_list = new List<Reward>();

	/**构造函数*/
	public LevelUpView()
	{
	}

	public override void view_init(Hashtable ht)
	{
		ref_objs.Prepare(new string[] { "level_up_reward_panel", "level_up_reward_list" });
		anima = m_trans.GetComponent<UIPlayTween>();
	
		float ox = 150f;
		float oy = 140f;
		string item_name = "level_up_reward_list_item";
		GameObject item_prefab = (GameObject)ResourceManager.Load(prefabPath + item_name);
		objs_list.Init(ref_objs["level_up_reward_panel"].transform, ref_objs["level_up_reward_list"].transform, item_prefab, ox, oy, 5, InstantianObjList.ScrollDirection.Vertical);
	}

	public override System.Collections.IEnumerator view_open(System.Collections.Hashtable ht)
	{
		// While a guide is running, the window is not shown at all.
		if (GuideModel.IsGuideing())
			yield break;
		
		ref_objs[m_trans].active = true;
		if (anima != null)
		{
			anima.Play(true);
		}

		// Both casts throw if a key is missing or holds another type.
		int level = (int)ht["level"];
		reward_list = (List<Reward>)ht["reward_list"];

		ref_objs[m_trans]["level_label"].text = level.ToString();

		List<Transform> objs = new List<Transform>();
		// Requests reward_list.Count instances into objs; the loop below indexes objs up to the
		// same count.
		objs_list.GopInstantiate(reward_list.Count, ref objs, true, false);

		for (int i = 0; i < reward_list.Count; i++)
		{
			SetRewardItemInfo(objs[i], i);
		}

		UiUtil.SetWidgetUpDown(ref_objs["level_up_reward_panel"]["item_split"].transform, ref_objs["level_up_reward_list"].transform, 0, true);
		yield break;
	}

	public override System.Collections.IEnumerator view_close(System.Collections.Hashtable ht)
	{
		if (anima != null)
		{
			anima.Play(false);
		}
		else
		{
			ref_objs[m_trans].active = false;
		}
		ClearParam();
		yield break;
	}

	public System.Collections.IEnumerator view_close_btn(System.Collections.Hashtable ht)
	{
		yield break;
	}
	
	void SetRewardItemInfo(Transform obj, int idx)
	{
		Reward data = reward_list[idx];
		// Prefixes the instance name with a value built from the reward id.
		obj.name = Util.AddParam(data.id) + obj.name;

		ref_objs[obj]["item_img"].icon = data.icon;
		ref_objs[obj]["item_name"].text = data.title;
		ref_objs[obj]["item_num"].text = "x" + data.count;
	}
}
