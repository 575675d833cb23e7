/*
 * Shows the player's bases as a vertical scrolling list. view_init binds the named widgets and
 * sets up a list with 133-unit rows that calls SetBaseValue to fill each row. view_open takes
 * "last_base" and "base_list" from the message, sizes the list to the base count and scrolls to
 * the current base. Closing plays the tween backward when the object has one and otherwise hides
 * the root. Each row gets its base id in its name, which the controller parses when the row is
 * clicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyBasesView : WindowBaseView
{
	TransContainer m_widget_ctl { get { return uit; } }
	private string my_bases_item = "my_bases_item";

	private InstantianObjList m_base_list
                = new InstantianObjList();

    private List<BaseBrief> m_Bs
                = new List<BaseBrief>();

    private UIPlayTween m_Playtween = null;     // 播放方对象
    private int m_eLastNo = -1;             // 要定位的OjbectList中节点位置

    private float base_item_size = 133.0f;
    private bool bsClickEnable = true;
    private Vector3 vec = new Vector3();

    public MyBasesView()
	{
		
	}


    public override void view_init(Hashtable winParam)
	{
		string[] widget_list = new string[] 
		{ 
			"close_btn", "bases_root", "bases_list", "bases_item_list" 
		};
		m_widget_ctl.Prepare( widget_list );
        m_Playtween = gameObject.GetComponent<UIPlayTween>();

        GameObject item_template = (GameObject)ResourceManager.Load(prefabPath + my_bases_item);
        m_base_list.Init(m_widget_ctl["bases_list"].transform, m_widget_ctl["bases_item_list"].transform,
            item_template, base_item_size, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        m_base_list.SetDynamic(new InstantianObjList.OnInitializeItem(SetBaseValue));
	}


    public override IEnumerator view_open(Hashtable msg)
	{
        m_widget_ctl[m_trans].active = true;
        if (null != m_Playtween)
        {
            m_Playtween.Play(true);
        }

        m_eLastNo = (int)msg["last_base"];
        m_Bs = (List<BaseBrief>)msg["base_list"];

        // This must come after m_Bs is set, because SetBaseValue indexes m_Bs by row number from 0
        // to Count - 1.
        m_base_list.SetLayerMaxIdx(m_Bs.Count, false, false);
        // The current base id is used here as the row index to scroll to.
        m_base_list.PreviewIndex(m_eLastNo);
        
        yield return false;
	}


    public override IEnumerator view_close(Hashtable msg)
    {
        if (null != m_Playtween)
        {
            m_Playtween.Play(false);
        }
        else
        {
            m_widget_ctl[m_trans].active = false;
        }
        yield return false;
    }


    IEnumerator view_close_btn(Hashtable msg)
    {
        if (null != m_Playtween)
        {
            m_Playtween.Play(false);
        }
        else
        {
            m_widget_ctl[m_trans].active = false;
        }
        yield return false;
    }

    private void SetBaseValue(Transform item, int no)
    {
        BaseBrief base_brief = m_Bs[no];

        // default
        m_widget_ctl[item]["reinforce_img"].icon = base_brief.mainIcon;
        // The name carries the base id for the controller's click handler, which reads its first
        // param.
        item.name = Util.AddParam(base_brief.basic.BaseId) + "Base";
        m_widget_ctl[item]["reinforce_name"].text = base_brief.basic.Name;
        m_widget_ctl[item]["coord_num"].text = DocmData.GetEscLabel(17, //沙贼坐标：{0}
            base_brief.basic.Pos.x.ToString() + "&" + base_brief.basic.Pos.y.ToString());
        // The corner number counts from one, so BaseId 0 shows "1".
        m_widget_ctl[item]["corner_num"].text = (base_brief.basic.BaseId+1).ToString();
        UILabel UILb = m_widget_ctl[item]["reinforce_name"].transform.GetComponent<UILabel>();
        m_widget_ctl[item]["coord_num"].transform.localPosition = UILb.transform.localPosition;
        // Puts the coordinate label 10 units past the end of the name label; a name at x = 20 with
        // width 80 puts the coordinates at x = 110.
        m_widget_ctl[item]["coord_num"].transform.localPosition += new Vector3(UILb.localSize.x + 10, 0, 0);

		// The highlight compares the base id, not the row number, with the current base.
		if(base_brief.basic.BaseId == m_eLastNo)
		{
			m_widget_ctl[item]["choose_bg"].active = true;
		}
		else
		{
			m_widget_ctl[item]["choose_bg"].active = false;
		}
        // All three corner images are hidden first, so only the ones set below are shown.
        for (int i = 0; i < 3; i++)
        {
            string corner_img = "corner_img";
            corner_img += i.ToString();
            m_widget_ctl[item][corner_img].active = false;
        }
        // A picture count outside 1 to 3 leaves every corner hidden; for example, 4 pictures show
        // none rather than the first three.
        if (base_brief.harm_liberty_pics.Count > 3 || base_brief.harm_liberty_pics.Count <= 0)
        {
            return;
        }
        // special
		for(int i = 0; i < base_brief.harm_liberty_pics.Count; i++)
		{
			string corner_img = "corner_img";
			corner_img += i.ToString();
			m_widget_ctl[item][corner_img].active = true;
			m_widget_ctl[item][corner_img].icon = base_brief.harm_liberty_pics[i];
		}
    }
}
