using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// View for the move window. view_open shows the panel, plays its open tween, shows the current
/// city position and pre-fills both inputs with the default coordinate. Each input has a check
/// callback that clamps its value to the range 1–800.
/// </summary>
public class DesignMoveView : WindowBaseView
{
    TransContainer m_controls { get { return uit; } }
    private UIPlayTween m_play_tween;
    public override void view_init(System.Collections.Hashtable param)
    {
        m_controls.Prepare("text_content", "cordinate", "item_icon");

        // May be absent. The open and close code skips the tween when it is null.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
    }
    public override IEnumerator view_open(System.Collections.Hashtable param)
    {
        Util.SetActive(m_trans, true);
        
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }

        Coord cur_coord = (Coord)param["cur_coord"];
        Coord default_coord = (Coord)param["default_coord"];
        
        m_controls["text_content"]["cur_pos"].text = "(" + cur_coord.x + "," + cur_coord.y + ")";


        // The callbacks are set before the default values are written, so the pre-filled values
        // also pass through CheckPos.
        m_controls["cordinate"]["x_root"]["x_input"].inputCallBack = InputCheckX;
        m_controls["cordinate"]["y_root"]["y_input"].inputCallBack = InputCheckY;

        m_controls["cordinate"]["x_root"]["x_input"].input.value = default_coord.x.ToString();
        m_controls["cordinate"]["y_root"]["y_input"].input.value = default_coord.y.ToString();//默认坐标（像素）
        m_controls["item_icon"].icon = (string)param["icon"];

        yield break;
    }

    public void InputCheckX()
    {
        CheckPos(m_controls["cordinate"]["x_root"]["x_input"].text, m_controls["cordinate"]["x_root"]["x_input"].input);
    }
    public void InputCheckY()
    {
        CheckPos(m_controls["cordinate"]["y_root"]["y_input"].text, m_controls["cordinate"]["y_root"]["y_input"].input);
    }

    /// <summary>
    /// Unparseable text becomes 0 and is then raised to 1. Examples: "950" becomes 800, "abc"
    /// becomes 1, and "40" is left as typed. The input is written back only when clamped, so valid
    /// typing is not disturbed.
    /// </summary>
    public void CheckPos(string value,UIInput input)
    {
        bool changed = false;
        int x = 0;
        int.TryParse(value, out x);
        if (x < 1)
        {
            x = 1;
            changed = true;
        }
        else if(x > 800)
        {
            x = 800;
            changed = true;
        }

        if (changed)
        {
            input.value = x.ToString();
        }
    }

    public override IEnumerator view_close(System.Collections.Hashtable param)
    {
        if (m_play_tween != null)
        {
            // Plays the open tween in reverse to animate the window out.
            m_play_tween.Play(false);
        }
        yield return false;
    }
}
