/*
 * Controller for the cloud window; its open and close actions end at once and do nothing.
 */
using System.Collections;
using System.Collections.Generic;

public class CloudCtl : WindowBaseCtl
{
    public override IEnumerator action_open (Hashtable data)
    {   
        yield break;
    }
    public override IEnumerator action_close (Hashtable data)
    {
        yield break;
    }
}
