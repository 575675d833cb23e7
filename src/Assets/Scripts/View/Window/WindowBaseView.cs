/*
 * Base for window views. OnEnable caches the transform and uit on first use. It then takes a
 * window camera, puts the window on that camera's queue layer and starts a once-per-second refresh
 * of the gem count label. Setting m_CameraType returns the held camera and takes a new one of the
 * new type, and OnDisable returns the camera. The gem refresh cancels itself once the window is
 * inactive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class WindowBaseView : BaseView {
    private int m_camera_type;
    //窗口相机对象
    public CameraQueueObj m_CameraQueueObj;
    public TransContainer uit;
    protected string prefabPath = "prefab/ui/ui_use_item/";
    //打开动画的帧数
    protected int view_open_frame_num;
    protected WindowBaseView() {
    }
    protected int m_CameraType {
        get { return m_camera_type; }
        set {
            m_camera_type = value;
            SetCamera();
        }
    }
    public override void view_init(Hashtable param) {
    }
    public override void view_uninit(Hashtable param) {

    }
    public virtual void OnEnable() {
        if (m_trans == null) {
            m_trans = transform;
            uit = new TransContainer(m_trans);
        }
        SetCamera();
        // Cancelling first keeps a re-enable from starting a second gem refresh loop.
        CancelInvoke("SetGems");
        InvokeRepeating("SetGems", 0.01f, 1f);
    }

    private void SetCamera() {
        if (m_CameraQueueObj != null) {
            //先归还上一个
            UICameraManeger.GetInstance().ReturnWindowCamera(m_CameraQueueObj);
        }
        m_CameraQueueObj = UICameraManeger.GetInstance().GetCamera(m_trans, true, m_camera_type);//重新获取
        Util.SetLayer(m_trans.gameObject, m_CameraQueueObj.m_Queue);
    }

    public virtual void OnDisable() {
        UICameraManeger.GetInstance().ReturnWindowCamera(m_CameraQueueObj);
    }

    void SetGems() {
        if (!Util.GetActive(m_trans.gameObject)) {
            CancelInvoke("SetGems");
            return;
        }
        uit["items_gem_button"].text = UserData.GetGems().ToString();
    }

    // Nothing to show at the base: each window's own view_open shows it (HeroAssignView calls this first).
    public override IEnumerator view_open(Hashtable param) {
        yield break;
    }

}
