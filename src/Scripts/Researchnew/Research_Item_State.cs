using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a research's detail offers, as ResearchModel.GetResearchDetail sets it in ResearchDetail.instantCost.
/// </summary>
public enum Research_Item_State
{
    Can_Be_Researched = 0,          //requirements met, no research under way: research in time or at once
    In_Upgrading = 1,               //this research is under way: speed it up
    Gems_Research_To_Next_lev = 3,  //requirements met, another research under way: research at once for gems
    Gems_Upgrading = 4,             //resources short, another research under way: gems for them and the time
    Cancle_Upgrade = 5,             //resources short, no research under way: gems for them
    Not_Researchable = 7,           //preconditions not met
}
