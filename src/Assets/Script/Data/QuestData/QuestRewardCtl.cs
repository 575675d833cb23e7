/*
 * Opens the quest reward window. After the base open finishes, it makes sure the object is active,
 * reads an optional "reward_list" from the input, and stores it as the sole parameter once
 * ClearParam drops the earlier ones. Close defers to the base class, and the OK and close-button
 * handlers do nothing here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestRewardCtl : WindowBaseCtl
{
    public QuestRewardCtl()
    {
    }

    public override IEnumerator action_open(Hashtable input)
    {
        yield return StartCoroutine(base.action_open(input));

        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }

        // An empty list is the default, so a list is stored even when the input has no rewards.
        List<Reward> reward_list = new List<Reward>();

        if (input.ContainsKey("reward_list"))
        {
            reward_list = (List<Reward>)input["reward_list"];
        }

        ClearParam();
        AddParam("reward_list", reward_list);
    }

    public override IEnumerator action_close(Hashtable input)
    {
        return base.action_close(input); 
    }


    IEnumerator action_ok_btn(Hashtable param)
    {
        yield return null;
    }


    IEnumerator action_items_close_button(Hashtable param)
    {
        yield return null;
    }
}
