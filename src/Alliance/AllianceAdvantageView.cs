/*
 * Shows one of two prepared panels in the alliance advantage window, chosen by the is_first flag,
 * and plays the window's tween forward on open and backward on close.
 */
using UnityEngine;
using System.Collections;

public class AllianceAdvantageView : WindowBaseView
{
    TransContainer m_prepare { get { return uit; } }
    // components
    private UIPlayTween m_play_tween;

    public override void view_init(Hashtable param)
    {
        base.view_init(param);

        // view_open and view_close both use this tween, so view_init must run before them.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        // prepare components
        m_prepare.Prepare(new string[] {
            "first_join",
            "not_first_join"
        });
    }

    public override IEnumerator view_open(Hashtable param)
    {
        Util.SetActive(m_trans, true);
        m_play_tween.Play(true);

        // 设置为 初次加入联盟
        if ((bool)param["is_first"])
        {
            m_prepare["not_first_join"].active = false;
            m_prepare["first_join"].active = true;
            // For a first join, the description shows label 10117 with the free gem amount from
            // AllianceModel filled in.
            m_prepare["first_join"]["error_window_desc1"].text = DocmData.GetEscLabel(10117, AllianceModel.GetFirstJoinFreeGems().ToString());
        }
        else
        {
            m_prepare["first_join"].active = false;
            m_prepare["not_first_join"].active = true;
        }

        yield break;
    }

    public override IEnumerator view_close(Hashtable param)
    {
        m_play_tween.Play(false);

        yield break;
    }

}
