// Stand-in for NGUI's UIAtlas: a texture cut into named sprites, which UISprite shows by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour {
    public UnityEngine.Texture texture;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    // The sprite of that name, or null.
    public UISpriteData GetSprite(string name) {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData sprite in spriteList) {
            if (sprite != null && sprite.name == name) return sprite;
        }
        return null;
    }
}
