/*
 * Describes one guide step: its text content, the building and level it concerns, resource, gem
 * and item rewards, background and book art, and the fields that drive the step's UI. Four
 * read-only properties expose some of these fields under other names.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct GuideStep {
    public int stepId;
    public string content;
    public int buildingID;
    public int buildingLevel;
    public int getResource;
    public int getGem;
    public string pic;
    public bool isRead;
    /// <summary>
    /// 奖励物品
    /// </summary>
    public string RewardItems;
    //背景
    public string BG;
    //书
    public string Book;
    public string BookBG;
    public string TitleBG;
    // a new player's guide step, as GuidUtil reads it from op_guide
    public int ui_type;
    public string click_object;
    public int isblack;
    public int captionStatus;
    public int arrow;
    public int caption;
    public string target;
    public bool check;
    public string camera;
    public string iconName;
    public string act;
    public string actParam;
    public string subClick;
    /// <summary>
    /// isClick returns ui_type, uiCameraName returns camera, dizzyGuideName returns target, and
    /// firstGuideModel returns captionStatus. All four are read-only, so writes must go to the
    /// underlying fields.
    /// </summary>
    public int isClick { get { return ui_type; } }
    public string uiCameraName { get { return camera; } }
    public string dizzyGuideName { get { return target; } }
    public int firstGuideModel { get { return captionStatus; } }
}
