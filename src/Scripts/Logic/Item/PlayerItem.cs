/*
 * Describes one item the player holds: id, count, display text, type, quality, function, price,
 * rank, and flags for whether it is new or usable.
 */
using UnityEngine;

public struct PlayerItem {
    public int itemId;
    public int count;
    public string name;
    public bool isNew;
    public int type;
    public string icon;
    public int quality;
    public string desc;
    public int function;
    public int price;
    public bool AllowUse;
    public int Rank;
}
