// Stand-in for NGUI's UIInput: a text field that shows its value on its label, takes focus when selected, and runs onChange and onSubmit
// (and onCancel, the game's NGUI's list for a field left without a submit).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour {
    // Says which character to take when addedChar is typed at charIndex of text; 0 refuses it.
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    // The input whose onChange or onSubmit is running.
    public static UIInput current;

    // Stand-in entry: the focused input, the one a person types into.
    public static UIInput selection {
        get { return s_selection; }
    }

    static UIInput s_selection;

    // The label that shows the value; a UILabel below the input when not given.
    public UILabel label;
    public OnValidate onValidate;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onCancel = new List<EventDelegate>();

    [SerializeField] string m_value = string.Empty;
    [SerializeField] string m_default_text;
    bool m_submitted;

    public string value {
        get { return m_value; }
        set {
            value = value ?? string.Empty;
            if (value == m_value) return;
            m_value = value;
            UpdateLabel();
            Run(onChange);
        }
    }

    // NGUI's older name for value.
    public string text {
        get { return value; }
        set { this.value = value; }
    }

    // Shown on the label while the value is empty; the label's first text when not given.
    public string defaultText {
        get {
            Init();
            return m_default_text ?? string.Empty;
        }
        set {
            m_default_text = value ?? string.Empty;
            UpdateLabel();
        }
    }

    void Awake() {
        Init();
        UpdateLabel();
    }

    // Stand-in entry: a person finishes typing (the keyboard's Done key): runs onSubmit.
    public void Submit() {
        m_submitted = true;
        Run(onSubmit);
    }

    // Stand-in entry: a person types the text at the end of the value, a character at a time, each through
    // onValidate.
    public void Insert(string text) {
        string typed = m_value;
        foreach (char c in text ?? string.Empty) {
            char taken = onValidate != null ? onValidate(typed, typed.Length, c) : c;
            if (taken != 0) typed += taken;
        }
        value = typed;
    }

    // A click on the field focuses it.
    public void OnClick() {
        if (UICamera.selectedObject != gameObject) UICamera.selectedObject = gameObject;
    }

    void OnSelect(bool isSelected) {
        if (isSelected) {
            s_selection = this;
            m_submitted = false;
        } else {
            if (s_selection == this) s_selection = null;
            if (!m_submitted) Run(onCancel);
        }
    }

    void OnDisable() {
        if (s_selection == this) s_selection = null;
    }

    void Run(List<EventDelegate> list) {
        UIInput before = current;
        current = this;
        try {
            EventDelegate.Execute(list);
        } finally {
            current = before;
        }
    }

    UILabel Label() {
        if (label == null) label = gameObject.GetComponentInChildren<UILabel>(true);
        return label;
    }

    void Init() {
        if (m_default_text != null) return;
        UILabel shown = Label();
        if (shown != null) m_default_text = shown.text;
    }

    void UpdateLabel() {
        UILabel shown = Label();
        if (shown == null) return;
        Init();
        shown.text = m_value.Length == 0 ? (m_default_text ?? string.Empty) : m_value;
    }
}
