using UnityEngine;

/// <summary>
/// The research window's four tabs, one for each category of research (RESEARCH_TYPE, the "a2" of a research's config).
/// </summary>
public enum Enum_Research_Type {
    Com1 = (int)RESEARCH_TYPE.ECONOMY,
    Skill = (int)RESEARCH_TYPE.TROOP_STRENGTHEN,
    Act = (int)RESEARCH_TYPE.TROOP_TYPE,
    Mag = (int)RESEARCH_TYPE.OTHER
}
