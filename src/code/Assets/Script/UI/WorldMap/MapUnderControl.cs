/*
 * A CellControl whose SetMapBlock caches its transform and activates the block's GameObject if
 * inactive.
 */
using UnityEngine;
public class MapUnderControl : CellControl
{
    Transform mtransform;

    public override void SetMapBlock()
    {
        if (mtransform == null)
        {
            mtransform = transform;
        }
        if (!mtransform.gameObject.activeSelf)
        {
            Util.SetActive(mtransform, true);
        }

    }

}
