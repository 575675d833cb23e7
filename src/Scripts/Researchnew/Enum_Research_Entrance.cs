using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where the research window was opened from (its "status"): from the building it shows the building's detail first.
/// </summary>
public enum Enum_Research_Entrance
{
    Building = 0,
}
