using UnityEngine;

/// <summary>
/// The land plot a resource type is produced on.
/// </summary>
public struct ResourceTag {
    public int ID;
}
