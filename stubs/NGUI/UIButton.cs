// Stand-in for NGUI's UIButton: a click (the OnClick message, as NGUI's input sends it) runs the onClick delegates while
// the button is enabled; enabling and disabling recolour the target widget and swap the sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
    public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);
    public Color disabledColor = Color.grey;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Whether OnInit ran: it runs on Awake, or earlier when a caller needs the button set up while it is inactive.
    public bool mInitDone;

    [SerializeField] private bool mEnabled = true;
    private Color mDefaultColor = Color.white;

    public Color defaultColor
    {
        get { if (!mInitDone) OnInit(); return mDefaultColor; }
        set { if (!mInitDone) OnInit(); mDefaultColor = value; }
    }

    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set { mEnabled = value; if (mInitDone) ShowState(); }
    }

    // Takes the target widget's colour and the sprite's name as the normal state.
    public virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) mDefaultColor = w.color;
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && string.IsNullOrEmpty(normalSprite)) normalSprite = sprite.spriteName;
    }

    protected virtual void Awake() { if (!mInitDone) OnInit(); }

    protected virtual void OnEnable() { if (mInitDone) ShowState(); }

    protected virtual void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }

    private void ShowState()
    {
        bool on = isEnabled;
        UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
        if (w != null) w.color = on ? mDefaultColor : disabledColor;
        UISprite sprite = GetComponent<UISprite>();
        string name = on || string.IsNullOrEmpty(disabledSprite) ? normalSprite : disabledSprite;
        if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
    }
}
