/*
 * Resets the alliance creation form each time it opens. It clears the name and description inputs,
 * fills the language icon and description from the controller's params and hides the language
 * container. The tween plays forward on open and backward on close.
 */
using UnityEngine;
using System.Collections;

public class AllianceCreateView : WindowBaseView
{
    TransContainer m_prepare { get { return uit; } }
    // components
    private UIPlayTween m_play_tween;

    public override void view_init(Hashtable param)
    {
        base.view_init(param);

        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        // prepare components
        m_prepare.Prepare(new string[] {
            "create_alliance_name_insert",
            "create_alliance_desc_insert",
            "create_alliance_language_icon",
            "create_alliance_language_desc"
        });
    }

    public override IEnumerator view_open(Hashtable param)
    {
        Util.SetActive(m_trans, true);
        m_play_tween.Play(true);
        // Cleared on every open so text from an earlier attempt does not carry into the next
        // creation.
        m_prepare["create_alliance_name_insert"].text = string.Empty;
        m_prepare["create_alliance_desc_insert"].text = string.Empty;
        m_prepare["create_alliance_language_icon"].icon = (string)param["language_icon"];
        m_prepare["create_alliance_language_desc"].text = (string)param["language_desc"];
		m_prepare["language_container"].active = false;

        yield break;
    }

    public void SelectLanguageFinish(Hashtable param)
    {        
    }

    public override IEnumerator view_close(Hashtable param)
    {
        m_play_tween.Play(false);

        yield break;
    }

}
