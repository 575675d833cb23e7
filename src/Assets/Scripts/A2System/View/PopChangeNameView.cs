/*
 * Runs a popup for changing a name. view_init registers the named UI elements and finds an
 * optional UIPlayTween. view_open picks between a use button and a buy button from the owned count
 * and clears the name fields. Both buttons broadcast the same change-name action with the label
 * text. view_change_base_name then tells PlayerInfo to refresh and closes the popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopChangeNameView : WindowBaseView
{
    /// <summary>
    /// Alias for the inherited uit container, indexed by element name or by transform.
    /// </summary>
    TransContainer m_ui { get { return uit; } }
    //------------------------------------------------------------------------
	private	UIPlayTween m_playTween;
	
    //------------------------------------------------------------------------
	public PopChangeNameView()
    {
	}

    //------------------------------------------------------------------------
    public override void view_init(Hashtable data)
    {
		// Every m_ui["..."] lookup below uses one of these keys.
		m_ui.Prepare
		(
			new string[]
			{
				"name_num",
				"buy_use_btn",
				"gem_price_desc",
				"user_name_input",
				"user_name_insert_label",
				"close_btn",
				"use_btn",
				"owned"
			}
		);

        // Can be null; open and close check for it before using it.
        m_playTween = m_trans.GetComponent<UIPlayTween>();
	}
	
    //------------------------------------------------------------------------
    public override IEnumerator view_open(Hashtable data)
    {
        m_ui[m_trans].active = true;
        if (m_playTween != null)
        {
            m_playTween.Play(true);
        }

        // Unboxing casts: a missing key or a non-int value throws here.
        int ownedCount = (int)data["owned"];
        int price = (int)data["price"];

        // Owned 2 shows use_btn and the escaped label built with "2"; owned 0 shows buy_use_btn
        // with the gem price.
        if (ownedCount > 0)
        {
            m_ui["buy_use_btn"].active = false;
            m_ui["use_btn"].active = true;
            m_ui["owned"].text = DocmData.GetEscLabel(11040, ownedCount.ToString());
        }
        else
        {
            m_ui["use_btn"].active = false;
            m_ui["buy_use_btn"].active = true;
            m_ui["gem_price_desc"].text = price.ToString();
        }

        // Both fields are cleared so a name typed on an earlier opening does not carry over.
        m_ui["user_name_insert_label"].text = string.Empty;
        m_ui["user_name_input"].input.value = string.Empty;
        m_ui["user_name_input"].input.onValidate = Util.OnValidate;

        yield return false;
    }

    //------------------------------------------------------------------------
    public override IEnumerator view_close(Hashtable data)
    {
        if (m_playTween != null)
        {
            // With a tween, only the reverse play runs; active is set false only when no tween
            // exists.
            m_playTween.Play(false);
        }
        else
        {
            m_ui[m_trans].active = false;
        }

        yield return false;
    }

    //------------------------------------------------------------------------
    IEnumerator view_close_btn(Hashtable data)
    {
        if (m_playTween != null)
        {
            m_playTween.Play(false);
        }
        else
        {
            m_ui[m_trans].active = false;
        }

        yield return false;
    }

    //------------------------------------------------------------------------
    IEnumerator view_buy_use_btn(Hashtable data)
    {
        // Reads the label text, not the input's value; view_use_btn sends the identical message.
        string userName = m_ui["user_name_insert_label"].text;

        Hashtable ht = new Hashtable();
        ht.Add("name", userName);
        MsgManager.Broadcast(MsgHelper.Action("PopChangeName", "action_change_base_name"), ht);

        yield return false;
    }

    //------------------------------------------------------------------------
    IEnumerator view_use_btn(Hashtable data)
    {
        string userName = m_ui["user_name_insert_label"].text;

        Hashtable ht = new Hashtable();
        ht.Add("name", userName);
        MsgManager.Broadcast(MsgHelper.Action("PopChangeName", "action_change_base_name"), ht);

        yield return false;
    }

    //------------------------------------------------------------------------
    IEnumerator view_change_base_name(Hashtable data)
    {
        // PlayerInfo is notified before the close action is sent.
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_base_button"), new Hashtable());
        MsgManager.Broadcast(MsgHelper.Action("PopChangeName", "action_close"), new Hashtable());

        yield return false;
    }
}
