// Stand-in for NGUI's UIBasicSprite: the widgets that show a picture (UISprite, UITexture) and the texture they show it from.
using System;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget {
    public virtual UnityEngine.Texture mainTexture {
        get { return null; }
        set { throw new NotSupportedException(GetType().Name + " does not take a texture of its own."); }
    }
}
