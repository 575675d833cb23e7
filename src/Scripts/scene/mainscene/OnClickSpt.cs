/*
 * On click, broadcasts MainScene's "action_" plus this object's name, with its transform as
 * "button".
 */
using UnityEngine;
using System.Collections;

public class OnClickSpt : MonoBehaviour {
    void OnClick()
    {
        Hashtable tmpHashtable = new Hashtable();
        tmpHashtable.Add("button",transform);
        MsgManager.Broadcast(MsgHelper.Action("MainScene","action_"+ gameObject.name), tmpHashtable);
    }
}
