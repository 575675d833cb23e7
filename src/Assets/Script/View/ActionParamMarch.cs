/*
 * Holds a march action's parameters as ActionModel.ParseActionDetail fills them from param. The
 * read-only properties are further names for the same fields: hero_exp and m_heroUniqueId return
 * fromHeroPos, while troop_size and TroopSize return troopList.
 */
using System.Collections.Generic;

/// <summary>
/// 行军行为的参数
/// </summary>
public class ActionParamMarch
{
	public int m_RefreshTime;
	public int fromPlayerId;		//带队英雄的ID
	public int fromHeroPos;			//带队英雄的经验
	public int marchForce;			//战力
	public long army_size;			//兵数
	public List<TroopSize> troopList = new List<TroopSize>();
	public List<ResearchBasic> research_list = new List<ResearchBasic>();
	public int hero_exp { get { return fromHeroPos; } }
	public List<TroopSize> troop_size { get { return troopList; } }
	public int m_toTileType;		//目标地块的类型
	/// <summary>
	/// A march counts as led by a hero only when fromPlayerId is positive.
	/// </summary>
	public bool is_hero { get { return fromPlayerId > 0; } }
	public int m_heroUuid { get { return fromPlayerId; } }
	public int m_heroUniqueId { get { return fromHeroPos; } }
	public long m_troopsSize { get { return army_size; } }
	public List<TroopSize> TroopSize { get { return troopList; } }
}
