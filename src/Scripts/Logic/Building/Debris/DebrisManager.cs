/*
 * Defines the states a building slot can be in and two value types for a slot: its contents and
 * its grid location. SpaceInfo embeds a SpacePosition, so copying a SpaceInfo copies its position
 * too.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Members take 0 to 4 in declaration order, so inserting a member would shift every value after
/// it.
/// </summary>
public enum SPACE_STATUS {
    LOCK,       // open/close
    EMPTY,      // empty, for building
    BUILDING,   // local
    BUILDED,    // server
    DECONSTRUCTING  // local
}

/// <summary>
/// Being a struct, a SpaceInfo read from a list is a copy; a change such as setting selected only
/// sticks once the copy is written back.
/// </summary>
public struct SpaceInfo {
    public int conId;
    public int type;
    public long timestamp;
    public int status;
    public int num;
    public int sizeX;
    public int level;
    public SpacePosition position;
    public int preTypeId;
    public int isMain;
    public Vector2 offset;
    public bool selected;
    public bool enableBtn;
    public bool isGuide;
    public int BuildType;
    public long LeftTime;
    public int RibbonLength;
    public int ExtraAnimation;
    public bool IsLoop;
    public int ExtraBubbleId;
    public Vector2 BubblePos;
    public bool HasConditionBuilding;
    public bool IsRecommended;
}

public struct SpacePosition {
    public int x;
    public int y;
    public Vector3 position;
    public int SpaceId;
    public int AreaType;
    public int lockState;
}
