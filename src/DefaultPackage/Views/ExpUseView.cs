/*
 * Shows a vertically scrolling list of experience items built from one row template, filling rows
 * on demand. view_open takes item_list from the controller's parameters and sets the list length.
 * After that, SetExpItemInfo is called with each row and its index into that list. Rows for owned
 * items offer use, and rows for unowned items offer buy-and-use with the gem price.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// ♀   补充药水
public class ExpUseView : WindowBaseView
{
	TransContainer m_controls { get { return uit; } }
	// ♀ 界面开关声音
	private UIPlayTween m_tweener;

	//List
	private InstantianObjList m_instantian = new InstantianObjList ();

	//参数
	private List<Item> item_list;

	public override void view_init(Hashtable param)
	{
		//获得对象
		m_controls.Prepare(
			"hero_experience_panel",
			"hero_experience_list"
		);
		
		// ♀ 初始化声音控件
		m_tweener = m_trans.GetComponent<UIPlayTween>();

		//适用实例化列表
		float height = 120f;
		string wnd_name = "hero_add_exp_item";
		GameObject template = (GameObject)ResourceManager.Load(prefabPath + wnd_name);
		
		m_instantian.Init(
			m_controls["hero_experience_panel"].transform,
			m_controls["hero_experience_list"].transform, 
			template, height,0,1,
			InstantianObjList.ScrollDirection.Vertical);

		// Rows are filled through this callback, which reads item_list, so view_open sets that
		// list before calling SetLayerMaxIdx.
		m_instantian.SetDynamic(new InstantianObjList.OnInitializeItem(SetExpItemInfo));
	}
	
	public override IEnumerator view_open(Hashtable param)
	{
		//打开动画
		m_controls[m_trans].active = true;
		
		//播放打开声音
		if(m_tweener != null) {
			m_tweener.Play(true);
		}

		item_list = (List<Item>)param["item_list"];

		//设置list数量
		m_instantian.SetLayerMaxIdx(item_list.Count,true,false);

		yield break;
	}


	private void SetExpItemInfo(Transform trans, int ii)
	{
		Item cur_item = item_list [ii];
		//set item data
		trans.name = Util.AddParam (cur_item.item_id) + trans.name;
		m_controls [trans] ["item_name"].text = cur_item.itemName;
		m_controls [trans] ["item_desc"].text = cur_item.desc;
		m_controls [trans] ["item_item_img"].icon = cur_item.itemNameIcon;
		// A count of zero or less switches the row to buy-and-use and hides the owned count.
		if (cur_item.num > 0) {
			m_controls [trans] ["buy_use_button"].active = false;
			m_controls [trans] ["use_button"].active = true;
			m_controls [trans] ["item_num"].active = true;
			m_controls [trans] ["item_num"].text = DocmData.GetEscLabel (12004, cur_item.num.ToString());
		} else {
			m_controls [trans] ["use_button"].active = false;
			m_controls [trans] ["item_num"].active = false;
			m_controls [trans] ["buy_use_button"].active = true;
			m_controls [trans] ["gems_label"].text = cur_item.gem_count.ToString ();
		}
	}

	public override IEnumerator view_close(Hashtable param)
	{
		//播放关闭声音
		if(m_tweener != null) {
			m_tweener.Play(false);
		}
		yield break;
	}
}
