/*
 * Base for scene views: the first OnEnable caches the transform and builds uit from it.
 */
using UnityEngine.UI;
public abstract class SceneBaseView : BaseView {

    public TransContainer uit;

    protected SceneBaseView() {
    }

    public virtual void OnEnable() {
        if (m_trans == null) {
            m_trans = transform;
            uit = new TransContainer(m_trans);
        }
    }
}
