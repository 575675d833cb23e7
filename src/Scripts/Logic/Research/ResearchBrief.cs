/*
 * Summarises one research for a list, with a can-research flag, a category and an order.
 */
using UnityEngine;

public struct ResearchBrief {
    public int researchId;
    public int level;
    public int status;
    public string name;
    public string iconUrl;
    public bool canResearch;
    public string desc;
    public int categoryId;
    public int logicOrder;
}
