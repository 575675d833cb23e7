// Stand-in for NGUI's UIWidget: a rectangle of the UI centred on its object, with a size, a depth and a colour whose a is its alpha. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect {
    public UnityEngine.Color color = UnityEngine.Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;

    public override float alpha {
        get { return color.a; }
        set { color.a = Mathf.Clamp(value, 0f, 1f); }
    }

    public Vector2 localSize {
        get { return new Vector2(width, height); }
    }

    // Sets the size to that of the picture shown, where it is known.
    public virtual void MakePixelPerfect() {
    }
}
