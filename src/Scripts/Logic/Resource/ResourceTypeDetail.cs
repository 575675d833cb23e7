/*
 * Pairs one ResourceItemBrief with its items and a tag. ResItemBrief returns a copy of that brief.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ResourceTypeDetail {
    public ResourceItemBrief resourceTypeInfo;
    public ResourceItemBrief ResItemBrief { get { return resourceTypeInfo; } }
    public List<Item> items;
    public ResourceTag Tag;
}
