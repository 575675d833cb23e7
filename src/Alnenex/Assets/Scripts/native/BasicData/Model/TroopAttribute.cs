using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The values of a troop's config row ("a"), as the training and the hospital details read them.
/// </summary>
public struct TroopAttribute
{
    public int attack;
    public int defend;
    public int force;
    public int speed;
    public int unitSpeed;
    public int soldier;
    public int load;
    public int food;
    public int wood;
    public int silver;
    public int excIron;
    public bool excGold;
    public int minAttack;
    public int defense;
    public int health;
    public int loadWeight;
    public int sight;
    public int moraleCost;
    public int foodCost;
    public int buildTime;
    public int magCostPower;
    public bool isUnlocked;
}
