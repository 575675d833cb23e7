using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Keys of op_doc_data's "label" texts with STRING0 in them (DocmData.GetEscLabel) that the hero windows fill.
/// </summary>
public enum Esc
{
    LBL_LEVEL = 1,              //Lv.STRING0
    LBL_ASSIGN_COST = 34035,    //the salary a hero takes in a post
}
