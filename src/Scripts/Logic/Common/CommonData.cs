/*
 * Holds one reward entry: item and type ids, a count, a title, icon, quality and description, and
 * two further numbers.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct Reward {
    public int id;
    public int itemId;
    public int type;
    public int count;
    public string title;
    public string icon;
    public int quality;
    public string desc;
    public int num2;
    public int num3;
    /// <summary>
    /// amount is a read-only alias of count, so writes must go to count.
    /// </summary>
    public int amount { get { return count; } }
}
