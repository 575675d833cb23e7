/*
 * Wraps one Transform and reaches the NGUI component a view wants through Widget, which takes the
 * node's own component or else the first one under it, inactive ones included. When no such
 * component exists, getters return a neutral value (empty text, zero size, white colour, alpha 1)
 * and setters do nothing. Name, parent, position, scale and activity go straight to the Transform
 * and its GameObject.
 */
using UnityEngine;

// One widget node as the views use it: its label text, sprite or icon, slider, input, colour, size and activity.
public class UITransform
{
    private Transform m_trans;

    public UITransform(Transform trans)
    {
        m_trans = trans;
    }

    /// <summary>
    /// Unlike TransContainer's string indexer, this searches on every call and caches nothing; a
    /// missing child gives null and logs no error.
    /// </summary>
    public UITransform this[string name]
    {
        get
        {
            Transform trans = Util.GetTrans(m_trans, name);
            return trans == null ? null : new UITransform(trans);
        }
    }

    public Transform transform
    {
        get { return m_trans; }
    }

    public GameObject gameObject
    {
        get { return m_trans.gameObject; }
    }

    public string name
    {
        get { return m_trans.name; }
        set { m_trans.name = value; }
    }

    public Transform parent
    {
        get { return m_trans.parent; }
        set { m_trans.parent = value; }
    }

    public int layer
    {
        get { return m_trans.gameObject.layer; }
        set { Util.SetLayer(m_trans.gameObject, value); }
    }

    public Vector3 localPosition
    {
        get { return m_trans.localPosition; }
        set { m_trans.localPosition = value; }
    }

    public Vector3 localScale
    {
        get { return m_trans.localScale; }
        set { m_trans.localScale = value; }
    }

    /// <summary>
    /// active reads activeInHierarchy, so it stays false under an inactive parent even after being
    /// set true; selfActive reads activeSelf. Both setters change only this object's own flag.
    /// </summary>
    public bool active
    {
        get { return m_trans.gameObject.activeInHierarchy; }
        set { m_trans.gameObject.SetActive(value); }
    }

    public bool selfActive
    {
        get { return m_trans.gameObject.activeSelf; }
        set { m_trans.gameObject.SetActive(value); }
    }

    public T GetComponent<T>()
    {
        // Unlike the widget properties, this looks only at the node itself, not its descendants.
        return m_trans.GetComponent<T>();
    }

    public MyUIAnimation my_animation
    {
        get { return Widget<MyUIAnimation>(); }
    }

    // The node's own widget of that kind, else the first one under it.
    private T Widget<T>() where T : Component
    {
        T widget = m_trans.GetComponent<T>();
        // The true argument lets inactive descendants match, so a hidden child widget is still
        // found.
        return widget != null ? widget : m_trans.gameObject.GetComponentInChildren<T>(true);
    }

    // An input's value, else a label's text.
    public string text
    {
        get
        {
            // The input is looked for on the node alone, not its children; without one, the text
            // comes from the nearest label, or is an empty string if there is none.
            UIInput input = m_trans.GetComponent<UIInput>();
            if (input != null)
            {
                return input.value;
            }
            UILabel label = Widget<UILabel>();
            return label == null ? string.Empty : label.text;
        }
        set
        {
            // The setter follows the getter's order: an input on the node takes the value, and no
            // label is touched.
            UIInput input = m_trans.GetComponent<UIInput>();
            if (input != null)
            {
                input.value = value;
                return;
            }
            UILabel label = Widget<UILabel>();
            if (label != null)
            {
                label.text = value;
            }
        }
    }

    public UIInput input
    {
        get { return Widget<UIInput>(); }
    }

    public string sprite
    {
        get
        {
            UISprite sp = Widget<UISprite>();
            return sp == null ? string.Empty : sp.spriteName;
        }
        set
        {
            UISprite sp = Widget<UISprite>();
            if (sp != null)
            {
                sp.spriteName = value;
            }
        }
    }

    // A texture node loads the icon of that name; a sprite node shows it.
    public string icon
    {
        get
        {
            UITexture tex = Widget<UITexture>();
            // A texture with no loaded mainTexture falls through to the sprite name, which is
            // itself empty when there is no sprite.
            if (tex != null && tex.mainTexture != null)
            {
                return tex.mainTexture.name;
            }
            return sprite;
        }
        set
        {
            // The texture component wins over a sprite whenever both exist; the sprite setter is
            // reached only when neither the node nor its descendants have a UITexture.
            UITexture tex = Widget<UITexture>();
            if (tex != null)
            {
                ResourceManager.LoadIcon(tex.transform, value);
            }
            else
            {
                sprite = value;
            }
        }
    }

    public Texture texture
    {
        get
        {
            UITexture tex = Widget<UITexture>();
            return tex == null ? null : tex.mainTexture;
        }
        set
        {
            UITexture tex = Widget<UITexture>();
            if (tex != null)
            {
                tex.mainTexture = value;
            }
        }
    }

    public float sliderValue
    {
        get
        {
            UIProgressBar bar = Widget<UIProgressBar>();
            return bar == null ? 0f : bar.value;
        }
        set
        {
            UIProgressBar bar = Widget<UIProgressBar>();
            if (bar != null)
            {
                bar.value = value;
            }
        }
    }

    public EventDelegate.Callback sliderCallBack
    {
        set
        {
            UIProgressBar bar = Widget<UIProgressBar>();
            if (bar != null)
            {
                // NGUI's EventDelegate.Set clears onChange and adds this one callback, so
                // assigning again replaces the previous handler rather than adding another.
                EventDelegate.Set(bar.onChange, value);
            }
        }
    }

    // Called when the input is submitted.
    public EventDelegate.Callback inputCallBack
    {
        set
        {
            UIInput input_field = Widget<UIInput>();
            if (input_field != null)
            {
                // Likewise replaces any submit handlers already on the input.
                EventDelegate.Set(input_field.onSubmit, value);
            }
        }
    }

    // Called when the input is left without a submit.
    public EventDelegate.Callback inputCancel
    {
        set
        {
            UIInput input_field = Widget<UIInput>();
            if (input_field != null)
            {
                EventDelegate.Set(input_field.onCancel, value);
            }
        }
    }

    public Color color
    {
        get
        {
            UIWidget widget = Widget<UIWidget>();
            return widget == null ? Color.white : widget.color;
        }
        set
        {
            UIWidget widget = Widget<UIWidget>();
            if (widget != null)
            {
                widget.color = value;
            }
        }
    }

    public float alpha
    {
        get
        {
            // Alpha goes through UIRect, so it also applies to a UIPanel, while colour and depth
            // need a UIWidget.
            UIRect rect = Widget<UIRect>();
            return rect == null ? 1f : rect.alpha;
        }
        set
        {
            UIRect rect = Widget<UIRect>();
            if (rect != null)
            {
                rect.alpha = value;
            }
        }
    }

    public int depth
    {
        get
        {
            UIWidget widget = Widget<UIWidget>();
            return widget == null ? 0 : widget.depth;
        }
        set
        {
            UIWidget widget = Widget<UIWidget>();
            if (widget != null)
            {
                widget.depth = value;
            }
        }
    }

    public Vector2 tex_size
    {
        get
        {
            UIWidget widget = Widget<UIWidget>();
            return widget == null ? Vector2.zero : widget.localSize;
        }
        set
        {
            UIWidget widget = Widget<UIWidget>();
            if (widget != null)
            {
                // Width and height are ints, so fractions are cut off: a size of (100.7, 50.2)
                // becomes 100 by 50.
                widget.width = (int)value.x;
                widget.height = (int)value.y;
            }
        }
    }

    public Vector2 lb_size
    {
        get
        {
            UILabel label = Widget<UILabel>();
            return label == null ? Vector2.zero : label.localSize;
        }
    }

    // Scales the widget's size by this factor.
    public float tex_size_float
    {
        // Reads the current size and writes it back scaled: a factor of 0.5 on 120 by 80 gives 60
        // by 40, then truncated to ints.
        set { tex_size = new Vector2(tex_size.x * value, tex_size.y * value); }
    }

    // Shrinks the widget, keeping its shape, so that neither side passes this size.
    public float limit_tex_size
    {
        set
        {
            Vector2 size = tex_size;
            float larger = Mathf.Max(size.x, size.y);
            // Only shrinks: 200 by 100 with a limit of 50 has a larger side of 200 and becomes 50
            // by 25, while 40 by 30 stays as it is. A zero-sized widget with a limit of zero or
            // more never enters, so larger is never zero in the division.
            if (larger > value)
            {
                tex_size = new Vector2(size.x * value / larger, size.y * value / larger);
            }
        }
    }

    public void MakePixelPerfect()
    {
        UIWidget widget = Widget<UIWidget>();
        if (widget != null)
        {
            widget.MakePixelPerfect();
        }
    }

    public BoxCollider boxcollider
    {
        get { return Widget<BoxCollider>(); }
    }

    public bool clickable
    {
        set
        {
            // Switches only the collider, not the object, so the widget stays visible while its
            // collider is off.
            BoxCollider collider = Widget<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = value;
            }
        }
    }

    public UIPanel panel
    {
        get { return Widget<UIPanel>(); }
    }

    public Camera sourceCamera
    {
        set
        {
            UIViewport viewport = Widget<UIViewport>();
            if (viewport != null)
            {
                viewport.sourceCamera = value;
            }
        }
    }

    public UIDraggableCamera draggableCamera
    {
        get { return Widget<UIDraggableCamera>(); }
    }
}
