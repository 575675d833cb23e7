/*
 * Shows and hides a window by playing the UIPlayTween on its transform forward on open and in
 * reverse on close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AssignNameView : WindowBaseView
{
    UIPlayTween play_tween;
    public AssignNameView()
    { 
        
    }
    public override void view_init(Hashtable userData)
    {
        play_tween=m_trans.GetComponent<UIPlayTween>();
    }
    public override IEnumerator view_open(Hashtable userData)
    {
        // Activated before the tween plays forward; view_close does not deactivate it, and a
        // missing tween means no animation.
        m_trans.gameObject.SetActive(true);
        if (play_tween != null)
        {
            play_tween.Play(true);
        }
        yield break;
    }
    public override IEnumerator view_close(Hashtable userData)
    {
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        yield break;
    }
}
