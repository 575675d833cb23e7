// Stand-in for NGUI's UITexture: a widget showing a whole texture, kept in mainTexture.
using UnityEngine;

public class UITexture : UIBasicSprite {
    [SerializeField] UnityEngine.Texture m_texture;

    public override UnityEngine.Texture mainTexture {
        get { return m_texture; }
        set { m_texture = value; }
    }
}
