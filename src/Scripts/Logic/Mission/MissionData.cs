/*
 * QUEST_STATUS runs from UNAVAILABLE at 0 to CLAIMED at 3. Quest carries one quest's type, name,
 * star, reward, key, id, status, sort order and icon.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum QUEST_STATUS {
    UNAVAILABLE,
    ONGOING,
    FINISHED,
    CLAIMED
}

public struct Quest {
    public int type;
    public string name;
    public int star;
    public int reward;
    public string key;
    public int id;
    public int status;
    public int sort;
    public string iconName;
}
