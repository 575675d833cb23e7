using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keys of op_doc_data's "label" texts with STRING0 in them (DocmData.GetEscLabel) that the research window fills.
/// </summary>
public class Enum_Docm
{
    public const int DOCM_DefaultLabel = 0;     //a title and its level: STRING0 Lv.STRING1
    public const int DOCM_TitleLabel = 1;       //a level: Lv.STRING0
}
