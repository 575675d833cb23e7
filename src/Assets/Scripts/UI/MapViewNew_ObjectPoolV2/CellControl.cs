/*
 * Base class for pooled map cells, with empty virtual Init and SetMapBlock hooks that subclasses
 * override.
 */
using UnityEngine;

public class CellControl : MonoBehaviour 
{
    public virtual void Init() { }
    public virtual void SetMapBlock() { }
}
