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
}
