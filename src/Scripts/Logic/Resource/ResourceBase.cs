/*
 * RESOURCE_ID numbers six resources from 0 to 5. Resource holds one resource's id, name, count and
 * icon, with two read-only aliases.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum RESOURCE_ID {
    FUEL = 0,
    OIL,
    IRON,
    CASH,
    UPANIUM,
    TITANNIUM
}

public struct Resource {
    public int resourceId;
    public string name;
    public long count;
    public string iconUrl;

    /// <summary>
    /// Nested in Resource, so it is named Resource.ResourceType; its one member is 8.
    /// </summary>
    public enum ResourceType {
        SPIRIT = 8
    }
    public long m_CurValue { get { return count; } }
    public string m_Icon { get { return iconUrl; } }
}
