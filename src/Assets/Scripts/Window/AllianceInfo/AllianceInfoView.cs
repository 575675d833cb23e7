/*
 * Fills the alliance info window from the AllianceBrief in the open parameters: name, president,
 * member count, force, language text and icon, gift level and description. A player already in an
 * alliance sees neither the join nor the applied button. Otherwise one of the two is shown,
 * depending on whether the user info's AlReqCnt equals this alliance's id. The mail button is
 * hidden when the player is the president.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllianceInfoView : WindowBaseView
{
    TransContainer m_items { get { return uit; } }
    UIPlayTween m_tween;
    public AllianceInfoView() : base()
	{

	}

    public override void view_init(Hashtable param)
    {
        base.view_init(param);

        m_tween = m_trans.GetComponent<UIPlayTween>();

        m_items.Prepare(new string[]{
            "member_4_force_desc",
            "member_3_member_desc",
            "alliance_info_title",
            "member_2_chancellor_desc",
            "member_1_name_desc",
            "language_desc_img",
            "member_7_description",
            "alliance_language_desc",
            "alliance_join_button",
            "alliance_mail_button"
        });
    }

    public override IEnumerator view_open(Hashtable param)
    {
        Util.SetActive(m_trans,true);
        m_tween.Play(true);

        // The controller's action_open adds the brief under this same key.
        AllianceBrief alliance_brief = (AllianceBrief)param["alliance_brief"];

        m_items["alliance_info_title"].text = alliance_brief.allianceName;
        m_items["member_1_name_desc"].text = alliance_brief.allianceName;
        m_items["member_2_chancellor_desc"].text = alliance_brief.presidentName;
        m_items["member_3_member_desc"].text =  alliance_brief.memberNum.ToString();
        m_items["member_4_force_desc"].text = alliance_brief.totalForce.ToString();
        m_items["alliance_language_desc"].text = DocmData.GetLanguageDesc(alliance_brief.lang);
        m_items["member_5_language_desc"].active = false;
        m_items["member_5_language"].active = false;
        m_items["member_5a_gift_desc"].text = alliance_brief.giftLevel.ToString();
        m_items["language_desc_img"].icon = DataUtil.GetIconName(ICON_TYPE.LANGUAGE,alliance_brief.lang);
        m_items["member_7_description"].text = alliance_brief.desc;

        // Outside an alliance exactly one of the join and applied buttons is active; for example,
        // if AlReqCnt equals allianceId, only applied is shown.
        if (!AllianceModel.HasJoin())
        {
            bool isApplied = UserData.GetUserInfo().AlReqCnt == alliance_brief.allianceId;
            m_items["alliance_join_button"].active = !isApplied;
            m_items["applied_button"].active = isApplied;
        }
        else
        {
            m_items["alliance_join_button"].active = false;
            m_items["applied_button"].active = false;
        }

        // This compares the current user id with the president id, so a president is not offered
        // mail to themselves.
        m_items["alliance_mail_button"].active = !(UserData.GetUserId() == alliance_brief.presidentId);

        yield break;
    }

    public void SelectLanguageFinish(Hashtable param)
    {
    }


    public override IEnumerator view_close(Hashtable param)
    {
        m_tween.Play(false);

        yield break;
    }
}
