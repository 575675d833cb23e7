/*
 * Plays the click sound, then walks up from the clicked transform, gathering every FormParam key
 * and value from each Form ancestor into a Hashtable that also holds the button. The walk stops at
 * the first ancestor whose name ends with the window suffix or the scene sign. The rest of that
 * name becomes the sender, and the table is broadcast to MsgHelper.Action(sender, "action_" +
 * button name). A button named "buy_btn" under the ItemChest window therefore reaches
 * ItemChestCtl.action_buy_btn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OnClickHandle : MonoBehaviour
{
    void OnClick()
    {
        MusicManager.Play(Enum_Music.a_normal_click.ToString(), false, 1f);
        HandleClick();
    }
    void HandleClick()
    {
        Hashtable res = new Hashtable();
        res.Add("button", transform);
        GameObject obj = null;
        Transform ancestor = this.transform;
        string senderName = string.Empty;
        while (ancestor != null)
        {
            Form form = ancestor.GetComponent<Form>();
            if (form != null)
            {
                List<FormParam> l_obj = new List<FormParam>();
                Util.GetAllWidget<FormParam>(ancestor, ref l_obj);
                for (int i = 0; i < l_obj.Count; i++)
                {

                    // With duplicate keys the later value wins, and nearer Forms come first, so an
                    // outer Form overrides an inner one; a key of "button" would replace the
                    // button entry.
                    if (res.Contains(l_obj[i].ParamKey()))
                    {
                        Debuger.LogError("[FormParam exist].");
                        res.Remove(l_obj[i].ParamKey());
                    }
                    Debuger.LogWarning(l_obj[i].ParamKey() + ", " + l_obj[i].ParamValue());
                    res.Add(l_obj[i].ParamKey(), l_obj[i].ParamValue());
                }
            }

            // The Form check runs before this test, so the window or scene object's own FormParams
            // are included.
            if (ancestor.name.EndsWith(WindowManager.s_name_suffix))
            {
                obj = ancestor.gameObject;
                senderName = obj.name.Replace(WindowManager.s_name_suffix, string.Empty);
                break;
            }
            else if (ancestor.name.EndsWith(SceneManager.SceneSign))
            {
                obj = ancestor.gameObject;
                senderName = obj.name.Replace(SceneManager.SceneSign, string.Empty);
                break;
            }

            ancestor = ancestor.parent;
        }
        // If no ancestor carries either suffix, nothing is broadcast.
        if (obj == null)
        {
            Debuger.LogError("uiwindow not exist!");
            return;
        }
        string action = MsgHelper.Action(senderName, "action_" + this.transform.name);
        MsgManager.Broadcast(action, res);
    }
}
