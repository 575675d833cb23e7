using System.Collections.Generic;
using UnityEngine;

// Buttons of which one is chosen (tab buttons, list switches): the chosen one has the chosen colour,
// the others the normal one.
public class ButtonGroup
{
    private List<Transform> m_buttons = new List<Transform>();
    private Transform m_chosen;
    private Color m_chosen_color = Color.white;
    private Color m_normal_color = new Color(0.5f, 0.5f, 0.5f);

    public void InitGroup()
    {
        ResetButton();
    }

    public void InitGroup(Color chosen_color, Color normal_color)
    {
        m_chosen_color = chosen_color;
        m_normal_color = normal_color;
        ResetButton();
    }

    public void AddButtonInGroup(Transform button)
    {
        m_buttons.Add(button);
        Paint(button, button == m_chosen);
    }

    // Chooses this button. False when it was chosen already, unless again is asked for.
    public bool ClickOnObject(Transform button, bool again = false)
    {
        if (button == m_chosen && !again)
        {
            return false;
        }
        m_chosen = button;
        foreach (Transform one in m_buttons)
        {
            Paint(one, one == m_chosen);
        }
        return true;
    }

    public bool ClickOnObject(GameObject button, bool again = false)
    {
        return ClickOnObject(button.transform, again);
    }

    // No button is chosen.
    public void ResetButton()
    {
        m_chosen = null;
        foreach (Transform one in m_buttons)
        {
            Paint(one, false);
        }
    }

    private void Paint(Transform button, bool chosen)
    {
        UIWidget widget = button.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = chosen ? m_chosen_color : m_normal_color;
        }
    }
}
