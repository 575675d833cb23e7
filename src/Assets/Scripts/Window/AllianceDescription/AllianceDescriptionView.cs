/*
 * Shows an alliance description with an inline editor. SetContent switches to the read panel,
 * fills the label and the input from the player's alliance, and shows the edit button only to
 * players who can manage it. The edit button hides the read panel and opens the edit panel.
 * Submitting the input broadcasts its text to the description controller's save action, and
 * cancelling restores the read view. view_init must run first, since it caches the tween and input
 * and wires the callbacks the other methods rely on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AllianceDescriptionView : WindowBaseView
{
    TransContainer m_items { get { return uit; } }
    private UIPlayTween m_tween;
    private UIInput m_input;

    private bool m_bNew = false;

    public AllianceDescriptionView() : base()
	{

	}

    public override void view_init(Hashtable param)
    {
        base.view_init(param);
        // Get tween component
        m_tween = m_trans.GetComponent<UIPlayTween>();

        m_items.Prepare(new string[]{
            "alliance_desc",
            "edit_parent",
            "show_parent",
            "desc_edit_button",
            "mail_article_insert",
            "mail_article_root"
        });


        // The input component sits on the edit button's object, and its submit and cancel
        // callbacks are routed to HandleSubmit and HandleCancel.
        m_input = m_items["desc_edit_button"].transform.gameObject.GetComponent<UIInput>();
        m_items["desc_edit_button"].inputCallBack = new EventDelegate.Callback(HandleSubmit);
        m_items["desc_edit_button"].inputCancel = new EventDelegate.Callback(HandleCancel);

        m_input.defaultText = string.Empty;
    }

    public override IEnumerator view_open(Hashtable param)
    {
        Util.SetActive(m_trans, true);
        m_tween.Play(true);
        SetContent(param);
        yield break;
    }


    public override IEnumerator view_close(Hashtable param)
    {
		m_tween.Play(false);
        yield break;
	}

    void view_desc_edit_button(Hashtable param)
    {
        Transform showParent = m_items["show_parent"].transform;
        // Scaling to zero hides the read panel while it stays active; SetContent restores scale
        // one.
        showParent.localScale = Vector3.zero;
        m_items["alliance_desc"].text = string.Empty;
        m_items["edit_parent"].active = true;
    }

    void view_desc_save_button(Hashtable param)
    {
        SetContent(param);
    }

    void view_desc_cancel_button(Hashtable param)
    {
        SetContent(param);
    }

    void SetContent(Hashtable param)
    {
        Debuger.LogError("setContent");
        AllianceDetail detail = AllianceModel.GetSelfAlliance();
        bool isChampons = AllianceModel.CanManageAlliance();

        Transform showParent = m_items["show_parent"].transform;
        showParent.localScale = Vector3.one;
        m_items["show_parent"].active = true;
        m_items["edit_parent"].active = false;
        // A null or empty description shows a DocmData label in the read panel but leaves the
        // input blank, so the editor does not start with that placeholder text.
        if (string.IsNullOrEmpty(detail.m_description))
        {
            m_items["alliance_desc"].text = DocmData.GetLabel(10003);
            m_items["mail_article_insert"].text = string.Empty;
        }
        else
        {
            m_items["alliance_desc"].text = detail.m_description;
            m_items["mail_article_insert"].text = detail.m_description;
        }

        if (isChampons)
        {
            m_items["desc_edit_button"].active = true;
        }
        else
        {
            m_items["desc_edit_button"].active = false;
        }
    }

    void HandleSubmit()
    {
        Hashtable ger_data = new Hashtable();
        ger_data.Add("mail_article_insert", m_input.value);
        // An empty submission hides the article field, but the save action is still broadcast with
        // the empty string.
        if (m_input.value == string.Empty)
        {
            m_items["mail_article_insert"].active = false;
        }

        MsgManager.Broadcast(MsgHelper.Action("AllianceDescription", "action_desc_save_button"),
            ger_data);
    }

    void HandleCancel()
    {
        // SetContent reads the model directly and ignores its argument, so an empty table is
        // enough.
        SetContent(new Hashtable());
    }
}
