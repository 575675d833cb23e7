// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, named by spriteName.
using UnityEngine;

public class UISprite : UIBasicSprite {
    public UIAtlas atlas;
    public string spriteName;

    public override UnityEngine.Texture mainTexture {
        get { return atlas != null ? atlas.texture : null; }
    }

    // The size of the sprite with its padding, when the atlas knows the sprite.
    public override void MakePixelPerfect() {
        UISpriteData sprite = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (sprite == null) return;
        width = sprite.width + sprite.paddingLeft + sprite.paddingRight;
        height = sprite.height + sprite.paddingTop + sprite.paddingBottom;
    }

    // NGUI redraws a changed sprite here; nothing is drawn in this stand-in.
    public void Update() {
    }
}
