/*
 * Holds one battle report: uid and date, result, sender and target ids, names, coordinates and
 * alliance names, icons, force totals, and a target object that carries the report's parameters.
 * Read-only m_ properties expose fields under other names. m_reportOwner is derived on each read
 * by comparing fromUid and toUid against UserData.GetUserId().
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ReportDetail {
	public long uid;
	public long date;
	public int result;
    public string name;
    public string title;
    public bool rebelged;
	public int hero;
	public int armyCount;
    public int troopCount;
	public Coord coord;
	public int level;
	public int playerLevel;
	public int remainCount;
    public string playerName;
	public string playerIcon;
    public string territoryLevel;
    public int hurtResult;
    public int status;
    public Coord playerCoord;
    public int attackerFithingForce;
    public int attackerTotalFithingForce;
    public int beneficiaryTotalFithingForce;
    public string icon;
    public string des;
    public string allianceName;
    /// <summary>
    /// 是否有侦查数据
    /// </summary>
    public int scoutInfoEnable;

    /// <summary>
    /// As a const, it is fixed at compile time and belongs to the type rather than to each report.
    /// </summary>
    public const long INVALID_UID = -1;
    /// <summary>
    /// 为了向下依赖，(target 需要为 ReportScoutParam、ReportAggressionParam)
    /// </summary>
    public object target;
    /// <summary>
    /// ReportScoutParam
    /// -1 普通侦查 0 搜索气味
    /// </summary>
    public string assistType;
    public int warType;
    public bool isRead;
    public int fromUid;
    public int fromSPos;
    public Coord fromCoord;
    public int fromSGid;
    public int fromAGid;
    public int fromFlagId;
    public string fromName;
    public string fromAName;
    public string fromFlagName;
    public int toUid;
    public int toSPos;
    public Coord toCoord;
    public int toAGid;
    public int toTileType;
    public int toTileLevel;
    public string toName;
    public string toAName;
    public string toFlag;
    public string iconType;
    public string iconName;
    public int category;
    public int m_warResultType { get { return warType; } }
    /// <summary>
    /// Returns the same object as target. A struct such as ReportScoutParam stored there is boxed,
    /// so casting it back yields a copy, and any edits must be assigned to target again.
    /// </summary>
    public object m_reportParam { get { return target; } }
    /// <summary>
    /// m_reportType returns toTileType and m_viewToward returns category, just as m_warResultType
    /// above returns warType.
    /// </summary>
    public int m_reportType { get { return toTileType; } }
    public int m_viewToward { get { return category; } }
    /// <summary>
    /// 1: the player's own report (sent or received), 0: an alliance member's
    /// </summary>
    public int m_reportOwner { get { return fromUid == UserData.GetUserId() || toUid == UserData.GetUserId() ? 1 : 0; } }
    /// <summary>
    /// m_reportUser, m_retTargetName and m_retTargetPoint are read-only and return fromName, toName
    /// and toCoord.
    /// </summary>
    public string m_reportUser { get { return fromName; } }
    public string m_retTargetName { get { return toName; } }
    public Coord m_retTargetPoint { get { return toCoord; } }
}
