/*
 * Drives the settings window: it sets up named child lookups, a two-button selector, a two-page
 * tab group and a help list in view_init, then fills them from Hashtable parameters passed to
 * view_open and the button handlers. The general page shows sound and music switches plus a
 * version label. The help page builds one list entry per help item. Each switch is driven by a
 * SetXInfo method that moves a knob with TweenPosition and later swaps its left/right sprites,
 * with m_soundInfoTurnOn / m_musicInfoTurnOn holding the state for the tween-finish callbacks. The
 * general page borrows a camera from UICameraManeger, swaps it on each SetGeneralCamera call and
 * returns it in view_close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 設定
/// </summary>
public class SettingView : WindowBaseView {
    /// <summary>
    /// Child lookups by name in this class go through this container, which is the base class's uit
    /// member.
    /// </summary>
    TransContainer m_link { get { return uit; } }
    private UIPlayTween m_rootTween;
    /// <summary>
    /// Last state requested for the sound switch; the tween-finish callback reads it to choose
    /// which switch sprite to show.
    /// </summary>
    private bool m_soundInfoTurnOn;
    private bool m_musicInfoTurnOn;
    private ButtonGroup m_buttonGroup = new ButtonGroup();
    private InstantianObjList m_detailInfoList = new InstantianObjList();
    private CameraQueueObj m_generalInfoCamera = new CameraQueueObj();
    private TabGroup m_tabGroup = new TabGroup();
    /// <summary>
    /// Starting local position of the general-info camera object; SetGeneralCamera puts the object
    /// back here each time it attaches a camera.
    /// </summary>
    private Vector3 m_generalInfoPosition = new Vector3();

    /// <summary>
    /// 初始化
    /// </summary>
    public override void view_init(Hashtable param) {
        m_rootTween = m_trans.GetComponent<UIPlayTween>();
        string[] s_arrLinkName = new string[] { "general_info_detail", "play_help_detail"
            , "general_btn", "play_help_btn"
            , "sound_info_btn", "sound_on_icon", "sound_off_icon", "sound_switch_point"
            , "music_info_btn", "music_on_icon", "music_off_icon", "music_switch_point"
            , "language_desc", "language_icon"
            , "version_desc"};

        // Registers the listed names so the lookups below can resolve them.
        m_link.Prepare(s_arrLinkName);
        m_buttonGroup.InitGroup();
        m_buttonGroup.AddButtonInGroup(m_link["general_btn"].transform);
        m_buttonGroup.AddButtonInGroup(m_link["play_help_btn"].transform);
        // The window starts with the general-settings button selected.
        m_buttonGroup.ClickOnObject(m_link["general_btn"].transform);

        // Sets up the list that view_play_help_btn later fills with entries made from the
        // help_info_item prefab, laid out vertically.
        m_detailInfoList.Init(m_link["scroll_view"]["help_list"].transform, m_link["scroll_view"]["item_list"].transform
            , ResourceManager.Load(prefabPath + "help_info_item") as GameObject
            , 80, 0, 1, InstantianObjList.ScrollDirection.Vertical);

        m_tabGroup.AddTab(m_link["general_info_detail"].transform);
        m_tabGroup.AddTab(m_link["play_help_detail"].transform);

        // Cached once so that later camera swaps cannot leave the object displaced.
        m_generalInfoPosition = m_link["general_info_root_camera"].transform.localPosition;
    }

    /// <param name="param">Parameter.
    /// boolean music_turn_on 音樂是否開啟
    /// boolean sound_turn_on 提示音是否開啟
    /// string version 版本號碼
    /// </param>
    public override IEnumerator view_open(Hashtable param) {
        m_link[m_trans].active = true;
        m_rootTween.Play(true);
        // Each open resets the selection to the general button and page, whichever page was
        // showing at close.
        m_buttonGroup.ResetButton();
        m_buttonGroup.ClickOnObject(m_link["general_btn"].transform);
        m_tabGroup.SetTab(m_link["general_info_detail"].transform);

        //設定值
        SetGeneralInfoDetail(param, true);
        SetGeneralCamera();

        yield break;
    }

    public override IEnumerator view_close(Hashtable param) {
        // Hands back the camera taken by SetGeneralCamera before hiding. Without a UIPlayTween the
        // root is simply deactivated.
        UICameraManeger.GetInstance().ReturnCamera(m_generalInfoCamera);
        if (m_rootTween != null) {
            m_rootTween.Play(false);
        } else {
            Util.SetActive(m_trans, false);
        }

        yield break;
    }

    /// <summary>
    /// 按一般設定的按鈕
    /// </summary>
    public void view_general_btn(Hashtable param) {
        // Rebuilds the general-info camera each time this page is shown.
        SetGeneralCamera();
        m_buttonGroup.ClickOnObject(m_link["general_btn"].transform);
        m_tabGroup.SetTab(m_link["general_info_detail"].transform);

        //設定值
        SetGeneralInfoDetail(param, true);
    }

    /// <summary>
    /// 按遊戲說明的按鈕
    /// </summary>
    public void view_play_help_btn(Hashtable param) {
        m_buttonGroup.ClickOnObject(m_link["play_help_btn"].transform);
        m_tabGroup.SetTab(m_link["play_help_detail"].transform);

        // param must carry a HelpInfo under "help_info"; its item count decides how many entries
        // are produced.
        HelpInfo info = (HelpInfo)param["help_info"];

        List<Transform> instantiate_item = new List<Transform>();
        // Fills instantiate_item with the entry transforms; entry i is then filled from
        // info.items[i].
        m_detailInfoList.GopInstantiate(info.items.Count, ref instantiate_item, true);

        for (int i = 0, count = instantiate_item.Count; i < count; i++) {
            SetHelpInfoItemValue(instantiate_item[i], info.items[i]);
            // Each entry after the first is anchored 10 units below the one before it, so three
            // items form the chain 0, 1, 2.
            if (i > 0) {
                UiUtil.SetWidgetUpDown(instantiate_item[i - 1], instantiate_item[i], 10f);
            }
        }
        //設定說明到版本號碼的 interval
        UiUtil.SetWidgetUpDown(m_link["scroll_view"]["item_split"].transform, m_link["scroll_view"]["item_list"].transform, 10f);
    }

    /// <summary>
    /// 聲音開關
    /// </summary>
    public void view_sound_info_btn(Hashtable param) {
        // The new state comes from param rather than from flipping m_soundInfoTurnOn. With the
        // default isEffect false, the knob slides over 0.3 s.
        bool status = (bool)param["sound_turn_on"];
        SetSoundInfo(status);
    }

    public void view_music_info_btn(Hashtable param) {
        bool status = (bool)param["music_turn_on"];
        SetMusicInfo(status);
    }

    /// <summary>
    /// 設定遊戲說明
    /// </summary>
    private void SetHelpInfoItemValue(Transform tf, HelpItem param) {
        m_link[tf]["title_label"].text = param.question;
        m_link[tf]["content_label"].text = param.answer;
        // The answer text is placed 10 units under the question.
        UiUtil.SetWidgetUpDown(m_link[tf]["title_label"].transform, m_link[tf]["content_label"].transform, 10f);

        // The collider width is fixed at 800. Its height and center come from the measured widget
        // bounds, so a longer answer gets a taller hit area.
        BoxCollider bc = tf.GetComponent<BoxCollider>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(tf);
        bc.size = new Vector3(800, b.size.y);
        bc.center = b.center;
    }

    /// <summary>
    /// 設定一般設定
    /// </summary>
    private void SetGeneralInfoDetail(Hashtable param, bool isEffect = false) {
        // param must hold bool values under both switch keys and a string under "version"; a
        // missing key or another type fails the cast.
        bool music_turn_on = (bool)param["music_turn_on"];
        bool sound_turn_on = (bool)param["sound_turn_on"];
        string version = (string)param["version"];

        SetSoundInfo(sound_turn_on, isEffect);
        SetMusicInfo(music_turn_on, isEffect);
        // The version string is formatted into label 11035.
        m_link["version_desc"].text = DocmData.GetEscLabel(11035, version);
    }

    /// <summary>
    /// 設定鏡頭
    /// </summary>
    private void SetGeneralCamera() {
        // The previous camera is returned before a new one is requested, so repeated calls hold at
        // most one camera.
        UICameraManeger.GetInstance().ReturnCamera(m_generalInfoCamera);
        m_generalInfoCamera = UICameraManeger.GetInstance().GetCamera(m_trans);
        UICameraManeger.SetUILayerDepth(m_link["general_info_root"].transform, m_link["general_info_root_camera"].transform.gameObject, m_generalInfoCamera);
        m_link["general_info_root_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
        m_link["general_info_root_camera"].transform.localPosition = m_generalInfoPosition;
    }

    /// <summary>
    /// 設定聲音的開關
    /// </summary>
    private void SetSoundInfo(bool status, bool isEffect = false) {
        m_link["sound_on_icon"].active = status;
        m_link["sound_off_desc"].active = !status;

        // With status true the knob target is 50 units right (50,0,0); with false it is (-50,0,0).
        Vector3 sound_dir = (status == true) ? Vector3.right : Vector3.left;

        m_soundInfoTurnOn = status;
        // A factor of 0 or 1 scales the 0.3 s tween: isEffect true makes it 0 s, and false keeps
        // it 0.3 s.
        float effect = (isEffect == true) ? 0f : 1;

        GameObject obj = m_link["sound_switch_point"].transform.gameObject;
        // On the animated path the button is unclickable until the tween ends.
        // SetSoundInfoBtnClick then re-enables it and updates the sprites, which stops a second
        // press during the slide.
        if (isEffect == false) {
            UiUtil.SetClickable(m_link["sound_info_btn"].transform, false);
            ((TweenPosition)TweenPosition.Begin(obj, effect * 0.3f, sound_dir * 50)).SetOnFinished(SetSoundInfoBtnClick);
        } else {
            // On the instant path the button is re-enabled and the sprites are updated right away,
            // with no callback.
            UiUtil.SetClickable(m_link["sound_info_btn"].transform, true);
            TweenPosition.Begin(obj, effect * 0.3f, sound_dir * 50);
            ChangeSoundDir(status);
        }
    }

    /// <summary>
    /// Tween-finish callback; it reads the stored field because the callback takes no arguments.
    /// </summary>
    private void SetSoundInfoBtnClick() {
        UiUtil.SetClickable(m_link["sound_info_btn"].transform, true);
        ChangeSoundDir(m_soundInfoTurnOn);
    }

    /// <summary>
    /// true shows the left sprite and hides the right one; false does the reverse.
    /// </summary>
    private void ChangeSoundDir(bool temp) {
        if (temp == true) {
            m_link["sound_switch_point"]["sound_switch_right"].active = false;
            m_link["sound_switch_point"]["sound_switch_left"].active = true;
        } else {
            m_link["sound_switch_point"]["sound_switch_right"].active = true;
            m_link["sound_switch_point"]["sound_switch_left"].active = false;
        }
    }

    /// <summary>
    /// 設定音樂的開關
    /// </summary>
    private void SetMusicInfo(bool status, bool isEffect = false) {
        // Works like SetSoundInfo, but for the music switch and its own state field and callback.
        m_link["music_on_icon"].active = status;
        m_link["music_off_desc"].active = !status;

        Vector3 music_dir = status ? Vector3.right : Vector3.left;

        m_musicInfoTurnOn = status;
        float effect = isEffect ? 0f : 1f;

        GameObject obj = m_link["music_switch_point"].transform.gameObject;
        if (isEffect == false) {
            UiUtil.SetClickable(m_link["music_info_btn"].transform, false);
            ((TweenPosition)TweenPosition.Begin(obj, effect * 0.3f, music_dir * 50)).SetOnFinished(SetMusicInfoBtnClick);

        } else {
            UiUtil.SetClickable(m_link["music_info_btn"].transform, true);
            TweenPosition.Begin(obj, effect * 0.3f, music_dir * 50);
            ChangeMusicDir(status);
        }

    }

    private void SetMusicInfoBtnClick() {
        UiUtil.SetClickable(m_link["music_info_btn"].transform, true);
        ChangeMusicDir(m_musicInfoTurnOn);
    }

    private void ChangeMusicDir(bool temp) {
        if (temp == true) {
            m_link["music_switch_point"]["music_switch_right"].active = false;
            m_link["music_switch_point"]["music_switch_left"].active = true;
        } else {
            m_link["music_switch_point"]["music_switch_right"].active = true;
            m_link["music_switch_point"]["music_switch_left"].active = false;
        }
    }
}
