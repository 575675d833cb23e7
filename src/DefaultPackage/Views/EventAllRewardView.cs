/*
 * Renders an event's reward list as heading rows and reward rows, built from two templates in a
 * vertical instantiated list. view_open reads status and event_detail from the parameters the
 * controller added. Status 0 lists goal rewards, and any other value lists rank rewards. Each tier
 * yields one heading row followed by one row per reward, and SetRewardItemValue fills each reward
 * row.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//♀活动盛典领奖view
public class EventAllRewardView : WindowBaseView
{
	TransContainer m_controls { get { return uit; } }
	private UIPlayTween m_tweener;
	private InstantianObjList m_instantian = new InstantianObjList ();

	public override void view_init(Hashtable param)
	{
		//基础处理
		base.view_init ( param );

		//初始化声音控件
		m_tweener = m_trans.GetComponent<UIPlayTween> ();

		//获得对象
		m_controls.Prepare(
			"no_event_notice",
			"event_reward_list",
			"create_building_title"
		);

		List<GameObject> gos = new List<GameObject> ();
		gos.Add(ResourceManager.Load(prefabPath + "event_all_reward_split_item") as GameObject);
		gos.Add(ResourceManager.Load(prefabPath + "event_all_reward_item") as GameObject);
		List<Vector3> offset = new List<Vector3> ();
		// Offsets pair by index with the templates above: index 0 is the split heading and index 1
		// the reward item, matching the template index later given to GopInstantiate.
		offset.Add (new Vector3 (41, 0, 1));
		offset.Add (new Vector3 (100, 0, 1));

		//适用实例化列表
		m_instantian.Init(m_controls["event_reward_list"].transform,
		                  m_controls["event_reward_item_list"].transform,
		                  gos, offset,
		                  InstantianObjList.ScrollDirection.Vertical);
	}

	public override IEnumerator view_open(Hashtable param)
	{
		//打开动画
		Util.SetActive(m_trans, true);

		//播放打开声音
		m_tweener.Play (true);

		//show list
		HandleRewardListDetail ((Hashtable)param);

		yield break;
	}

	private void HandleRewardListDetail(Hashtable param)
	{
		int status = (int)param ["status"];
		EventDetail detail = (EventDetail)param ["event_detail"];

		m_controls ["create_building_title"].text = DocmData.GetLabel (status == 0 ? 43054 : 43055);

		// created_trans is reused for every call. After each GopInstantiate its entries are read
		// as the rows that call just made, so index 0 is the new heading and 0 to count-1 are the
		// new rewards.
		List<Transform> created_trans = new List<Transform> ();
		m_instantian.GopInstantiate(0, ref created_trans, 0, true, true, false);
		//create_reward_title
		if (status == 0) {
			for(int ii=0,max=detail.goalRewards.Count; ii<max; ii++)
			{
				m_instantian.GopInstantiate(1, ref created_trans, 0, false, true, false);
				m_controls[created_trans[0]].text = DocmData.GetEscLabel(43056, detail.goalRewards[ii].endIndex.ToString());
				List<Reward> cur_details = detail.goalRewards[ii].Reward;
				m_instantian.GopInstantiate(cur_details.Count, ref created_trans, 1, false, true, false);
				for(int jj=0,max2=cur_details.Count; jj<max2; jj++)
				{
					SetRewardItemValue(created_trans[jj], cur_details[jj]);
				}
			}
		} else {
			for(int ii=0,max=detail.rank_rewards.Count; ii<max; ii++)
			{
				m_instantian.GopInstantiate(1, ref created_trans, 0, false, true, false);
				// A single-rank tier shows one number, while a range is passed as begin&end. For
				// example, ranks 4 to 10 give "4&10" and ranks 1 to 1 give "1".
				if(detail.rank_rewards[ii].endIndex == detail.rank_rewards[ii].beginIndex)
				{
					m_controls[created_trans[0]].text = DocmData.GetEscLabel(43057, detail.rank_rewards[ii].endIndex.ToString());
				}
				else
				{
					m_controls[created_trans[0]].text = DocmData.GetEscLabel(43058, detail.rank_rewards[ii].beginIndex+"&"+detail.rank_rewards[ii].endIndex);
				}
				List<Reward> cur_details = detail.rank_rewards[ii].Reward;
				m_instantian.GopInstantiate(cur_details.Count, ref created_trans, 1, false, true, false);
				for(int jj=0,max2=cur_details.Count; jj<max2; jj++)
				{
					SetRewardItemValue(created_trans[jj], cur_details[jj]);
				}
			}
		}
	}

	private void SetRewardItemValue(Transform cur_trans, Reward detail)
	{
		m_controls [cur_trans] ["event_title"].text = detail.title;
		m_controls [cur_trans] ["item_detail"].text = detail.desc;
		m_controls [cur_trans] ["detail_img"].icon = detail.icon;
		m_controls [cur_trans] ["event_count"].text = DocmData.GetEscLabel (59, detail.count.ToString ());
		// The alliance marker shows only for rewards whose type is 15 and is switched off for
		// every other type.
		m_controls [cur_trans] ["event_alliance"].active = (detail.type == 15);
	}

	public override IEnumerator view_close(Hashtable param)
	{
		//播放关闭声音
		m_tweener.Play (false);

		yield break;
	}
}
