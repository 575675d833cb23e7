// Stand-in for NGUI's UISpriteData: one sprite of an atlas, its name, size and the padding around it.
using System;

[Serializable]
public class UISpriteData {
    public string name;
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;
}
