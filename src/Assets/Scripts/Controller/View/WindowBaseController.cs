/*
 * Base controller for windows. Init stores the type name without "Ctl" in m_cur_plugin. Open plays
 * the window-change sound unless the parameters contain a "close_sound" key, whatever its value,
 * and then waits for the end of the frame. The gem button action broadcasts an "action_open" to
 * the "Iap" plugin with an empty table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// model:    后台逻辑模块
/// view:     view相关操作，如动画显示、差插值等
/// controller: 控制器通过controller把model模块
/// </summary>
public class WindowBaseCtl : BaseController {
    public string m_cur_plugin;

    public WindowBaseCtl()
        : base() {
    }

    public override IEnumerator action_init(Hashtable param) {
        m_cur_plugin = this.GetType().ToString().Replace("Ctl", string.Empty);
        yield return false;
    }

    public override IEnumerator action_uninit(Hashtable param) {
        Debuger.LogWarning(transform.name + " action_uninit.");
        yield break;
    }

    public override IEnumerator action_open(Hashtable param) {
        if (!param.ContainsKey("close_sound"))
        {
            MusicManager.Play(Enum_Music.b_change_window.ToString(), false, 1f);
        }
        yield return new WaitForEndOfFrame();
    }

    IEnumerator action_items_gem_button(Hashtable param) {
        MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), new Hashtable());
        yield break;
    }

    public override IEnumerator action_close(Hashtable param) {
        yield return false;
    }
}
