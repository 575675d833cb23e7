// Stand-in for NGUI's UILabel: a widget showing a text, which may hold NGUI's [tags] such as [url=...]links[/url].
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget {
    [SerializeField] string m_text = string.Empty;

    public string text {
        get { return m_text; }
        set { m_text = value ?? string.Empty; }
    }

    // The link under a point in the world, or null. Nothing lays glyphs out here, so the shown text is taken
    // as one line spread evenly over the label's width.
    public string GetUrlAtPosition(Vector3 worldPos) {
        var links = new List<string>();   // for each shown character, the link it belongs to, or null
        string link = null;
        for (int i = 0; i < m_text.Length; i++) {
            int close = m_text[i] == '[' ? m_text.IndexOf(']', i) : -1;
            string tag = close > i ? m_text.Substring(i + 1, close - i - 1) : null;
            if (tag != null && IsTag(tag)) {
                if (tag.StartsWith("url=")) link = tag.Substring(4);
                else if (tag == "/url") link = null;
                i = close;
                continue;
            }
            links.Add(link);
        }
        if (links.Count == 0 || width <= 0 || height <= 0) return null;
        Vector3 local = transform.InverseTransformPoint(worldPos);
        float x = local.x + width / 2f, y = local.y + height / 2f;
        if (x < 0f || x > width || y < 0f || y > height) return null;
        return links[Mathf.Clamp((int)(x / width * links.Count), 0, links.Count - 1)];
    }

    // NGUI's markup: links, colours ([ff0000], [-]) and styles ([b], [/b], ...), which are not shown.
    static bool IsTag(string tag) {
        if (tag.StartsWith("url=") || tag == "/url" || tag == "-") return true;
        if ((tag.Length == 6 || tag.Length == 8) && IsHex(tag)) return true;
        string style = tag.TrimStart('/');
        return style == "b" || style == "i" || style == "u" || style == "s" || style == "c" || style == "sub" || style == "sup";
    }

    static bool IsHex(string s) {
        foreach (char c in s) {
            if (!System.Uri.IsHexDigit(c)) return false;
        }
        return true;
    }
}
