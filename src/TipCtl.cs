/*
 * Controls the tip window. On open it runs the base open and passes tip_detail on to the view
 * under "action_open". On close, and on the close-root action, it clears the queued parameters.
 * The close-root action also backdates TipHelper.s_last_show_time.
 */
using System.Collections;
using UnityEngine;

public class TipCtl : WindowBaseCtl
{
    #region WindowBaseCtl interface
    public override IEnumerator action_open(Hashtable hashtable)
    {
        // Hashtable.Add throws if the caller already put a "close_sound" key in this hashtable.
        hashtable.Add("close_sound", true);
        yield return StartCoroutine(base.action_open(hashtable));

        // Clearing after the base open leaves only this tip's detail queued.
        ClearParam();
        TipDetail tip_detail = (TipDetail)hashtable["tip_detail"];
        AddParam("action_open", "tip_detail", tip_detail);

    }

    public override IEnumerator action_close(Hashtable hashtable)
    {
        ClearParam();
        yield break;
    }
    #endregion

    #region private functions

    private IEnumerator action_tips_close_root(Hashtable param)
    {
        ClearParam();
        // Backdates the last show time by 1.5 s, the same span TipView waits before closing
        // itself.
        TipHelper.s_last_show_time = Time.realtimeSinceStartup - 1.5f;
        yield break;
    }
    #endregion
}
