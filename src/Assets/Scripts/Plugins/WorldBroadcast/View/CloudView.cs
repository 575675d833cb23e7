using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudView : WindowBaseView
{
    TransContainer _trans_list { get { return uit; } }
    private UIPlayTween _ui_tween;
    private NeedTrans _need_trans;
    private List<string> _action_list;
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

        SetAnimationTime(false);

        m_CameraType = 70;
    }

    public override IEnumerator view_close (Hashtable data)
    {
        _ui_tween.Play (false);
        _trans_list["cloud_under"].clickable = false;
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
            if (action.StartsWith(plugin_name))
            {
                MsgManager.RemoveListener(action + ":end", ActionEnd);
                _action_list.RemoveAt(i);
                break;
            }
        }
    }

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
