/*
 * Plays a cloud cover transition around scene actions. view_init collects the UITweener on each
 * direct child of cloud_left and cloud_right and keeps the longest duration. It then shortens
 * every tween by _SPEED_RATIO. view_open broadcasts each action and waits until ActionEnd has
 * removed all of them from the shared _action_list. It then fires the call-back actions and closes
 * the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudView : WindowBaseView
{
    TransContainer _trans_list { get { return uit; } }
    private UIPlayTween _ui_tween;
    private NeedTrans _need_trans;
    private List<string> _action_list;
    /// <summary>
    /// Taken before the tweens are shortened, so open waits the full original time; a 2 s tween
    /// still makes it wait 2 s.
    /// </summary>
    private float _animation_time;
    private InstantianObjList _list = new InstantianObjList();
    private List<UITweener> _tween_list = new List<UITweener>();
    private float _SPEED_RATIO = 0.3f;

    public override void view_init(Hashtable data)
    {
        Debuger.LogWarning("CloudView view_init.");
        _trans_list.Prepare(new string[] {"cloud_left",
                            "cloud_right",
                            "cloud_under"});
        var left_trans = _trans_list["cloud_left"].transform;
        // Only direct children are searched, and children without a UITweener are skipped.
        for (int i = 0, length = left_trans.childCount; i < length; i++)
        {
            var child = left_trans.GetChild(i);
            var tw = child.GetComponent<UITweener>();
            if (tw != null)
            {
                _tween_list.Add(tw);
                if (tw.duration > _animation_time)
                    _animation_time = tw.duration;
            }
        }
        var right_trans = _trans_list["cloud_right"].transform;
        for (int i = 0, length = right_trans.childCount; i < length; i++)
        {
            var child = right_trans.GetChild(i);
            var tw = child.GetComponent<UITweener>();
            if (tw != null)
            {
                _tween_list.Add(tw);
                if (tw.duration > _animation_time)
                    _animation_time = tw.duration;
            }
        }
        _ui_tween = GetComponent<UIPlayTween>();

        _ui_tween.tweenTarget = m_trans.gameObject;

        // Multiplies each duration by 0.3, so 2 s becomes 0.6 s.
        SetAnimationTime(false);

        m_CameraType = 70;
    }

    // The clouds cover the screen, the scenes change behind them (each action of the list, waited for
    // until its plugin announces its end), then the call back runs and the clouds open again.
    public override IEnumerator view_open(Hashtable data)
    {
        Hashtable param = (Hashtable)data["action_param"];
        // Works on a copy, so removals in ActionEnd leave the caller's list intact.
        _action_list = new List<string>((List<string>)param["action_list"]);
        List<Hashtable> action_param_list = (List<Hashtable>)param["action_param_list"];
        _trans_list.root.active = true;
        _trans_list["cloud_under"].clickable = true;
        _ui_tween.Play(true);
        yield return new WaitForSeconds(_animation_time);

        // Loops over a snapshot because ActionEnd can shrink _action_list while these broadcasts
        // run.
        List<string> actions = new List<string>(_action_list);
        for (int i = 0; i < actions.Count; i++)
        {
            MsgManager.AddListener(actions[i] + ":end", ActionEnd);
            // Parameters are matched by index; when the list is null, each action gets an empty
            // Hashtable.
            MsgManager.Broadcast(actions[i], action_param_list != null ? action_param_list[i] : new Hashtable());
        }
        // Yields each frame until every action has reported its end.
        while (_action_list.Count > 0)
        {
            yield return null;
        }
        if (param.ContainsKey("call_back_action"))
        {
            foreach (DictionaryEntry call_back in (Hashtable)param["call_back_action"])
            {
                MsgManager.Broadcast((string)call_back.Key, (Hashtable)call_back.Value);
            }
        }
        MsgManager.Broadcast(MsgHelper.Action("Cloud", "action_close"), new Hashtable());
    }

    public override IEnumerator view_close (Hashtable data)
    {
        _ui_tween.Play (false);
        _trans_list["cloud_under"].clickable = false;
        // Waits 0.3 of the longest time; with 2 s, that is 0.6 s.
        yield return new WaitForSeconds(_animation_time * _SPEED_RATIO);

        Debuger.Log("CloudView active false.");
        _trans_list.root.active = false;
    }

    private void ActionEnd(Hashtable data)
    {
        var plugin_name = (string)data["plugin"];
        for (int i = 0; i < _action_list.Count; i++)
        {
            var action = _action_list[i];
            // Matches by prefix on the reported plugin name and removes only the first match; the
            // break also avoids shifted indices.
            if (action.StartsWith(plugin_name))
            {
                MsgManager.RemoveListener(action + ":end", ActionEnd);
                _action_list.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Dividing by the ratio undoes an earlier multiply.
    /// </summary>
    private void SetAnimationTime(bool add = true)
    {
        for(int i = 0, length = _tween_list.Count; i < length; i++)
        {
            if (add)
                _tween_list[i].duration = _tween_list[i].duration / _SPEED_RATIO;
            else
                _tween_list[i].duration = _tween_list[i].duration * _SPEED_RATIO;
        }
    }
}
