using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero hall constants: the kinds of a hero's row in the hall's list, by the hero's state (HeroWay.STATE_*).
/// </summary>
public class HeroCrazy
{
	public class Plugin
	{
		public class HERO_ITEM_TYPE
		{
			public const int ENABLED = HeroWay.STATE_UNASSIGN_NORMAL;       //free, can take experience and be assigned
			public const int HERO_EMPLOYED = HeroWay.STATE_REVIVING;        //dead, waiting in the altar
			public const int HERO_UNEMPLOYED = HeroWay.STATE_FREE;          //free of a post; isFree while its revival runs
			public const int HERO_POS0 = HeroWay.STATE_ASSIGN_CITY;         //assigned to the first post (CATEGORY_CITY_GUARD)
			public const int HERO_POS1 = HeroWay.STATE_ASSIGN_CITY_BATTLE;
			public const int HERO_POS2 = HeroWay.STATE_ASSIGN_SIEGE;
			public const int HERO_POS3 = HeroWay.STATE_ASSIGN_SIEGE_BATTLE;
			public const int HERO_CAPTAIN = HeroWay.STATE_ASSIGN_SIEGE_BATTLE + 1; //leading a march
		}
	}
}
