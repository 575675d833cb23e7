/*
 * One production entry: a task id, reason and content text, a productivity value, and the base it
 * belongs to by index, icon and name.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ResourceProductionBreif {
    public int taskId;
    public string reason;
    public string content;
    public int productivity;
    public int baseIndex;
    public string baseIconName;
    public string baseName;
}
