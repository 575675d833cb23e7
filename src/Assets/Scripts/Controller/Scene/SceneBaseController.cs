/*
 * Base for scene controllers: on init it stores its own type name with "Ctl" removed in
 * m_cur_plugin, then yields false once.
 */
using System.Collections;

/// <summary>
/// model:    后台逻辑模块
/// view:     view相关操作，如动画显示、差插值等
/// controller: 控制器通过controller把model模块
/// </summary>
public abstract class SceneBaseCtl : BaseController {
    public string m_cur_plugin;

    protected SceneBaseCtl() {
    }

    public override IEnumerator action_init(Hashtable param) {
        m_cur_plugin = this.GetType().ToString().Replace("Ctl", string.Empty);
        yield return false;
    }
}
